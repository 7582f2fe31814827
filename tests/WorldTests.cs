/*
 * Plays through maps with Play.NewGame and Play.WinAtOnce: travel between maps, portal rewards,
 * the speed toggle, the chaos portal cycle and the map editor's grid. Button "171" leads on to the
 * next map and "172" leads home.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class WorldTests {
    [Fact]
    public void TheDoorLeadsToTheNextMapWhosePortalPaysOnceAndHomeLeadsToTown() {
        Play.NewGame();
        Play.WinAtOnce();
        // The first map pays nothing, so gold is still the starting 200.
        Assert.Equal(200, StartGame.Player1.Gold);
        Play.Run("click 171", "wait 1");
        Assert.Equal("lvl4", CurrentScene.Self.name);
        Assert.Equal(Player.BasicStatus.OnLocation, StartGame.Player1.Status);
        Assert.Equal(new[] { "Enemy2", "Enemy3" }, Lobby.self.CurrentLocation.Players.Values.Skip(1).Select(v => v.Player.Name));
        Play.WinAtOnce();
        // The portal map pays 1000, taking gold from 200 to 1200, and marks portal 0 found.
        Assert.Equal(1200, StartGame.Player1.Gold);
        Assert.True(Portals.FoundPortals[0]);
        string found = Play.Show();
        Assert.Contains("You have found the first portal!", found);
        Assert.Contains("Label \"+1000\"", found);
        Play.Run("click ok", "click 172", "frames 2");
        Assert.Equal(Player.BasicStatus.InTown, StartGame.Player1.Status);
        // Going home removes every cloned battle object.
        Assert.Equal(0, Engine.Objects.Count(o => o.name.Contains("Clone")));
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void SpeedDoublesOnALocationOnlyAndTurnsBack() {
        Play.NewGame();
        Play.Run("click speed x 2");
        Assert.Equal(2f, Time.timeScale);
        Play.Run("click speed x 1");
        Assert.Equal(1f, Time.timeScale);
        Play.Run("click speed x 2");
        Play.WinAtOnce();
        // Winning resets double speed to 1, and the toggle is gone once off the location.
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("Speed x", Play.Show());
    }

    [Fact]
    public void ChaosSpawnsRandomEnemiesAndTheSeventhPortalRaisesThePortalLevel() {
        Play.NewGame("chaos");
        string[] foes = Lobby.self.CurrentLocation.Players.Values.Skip(1).Select(v => v.Player.Name).ToArray();
        Assert.NotEmpty(foes);
        Assert.All(foes, name => Assert.Equal("Chaos", name));
        // Every chaos enemy is named "Chaos" and holds item 1 in slot 1.
        Assert.All(Lobby.self.CurrentLocation.Players.Values.Skip(1), v => Assert.Equal(1, v.Player.SelfInventory.GetEquppedItem(1).ItemId));

        Play.WinAtOnce();
        Play.Run("click 172", "frames 2");
        // Portals 0 to 5 are set directly, so the one found on lvl27 is the seventh. The portal
        // level then rises to 1, every portal is cleared, and the slot reads "Chaos +1".
        for (int i = 0; i < 6; i++) Portals.FoundPortals[i] = true;
        Play.Run("click play", "click vitality", "wait 1", "click 171", "wait 1");
        Assert.Equal("lvl27", CurrentScene.Self.name);
        Assert.Contains("NobilityBoss", Lobby.self.CurrentLocation.Players.Values.Select(v => v.Player.Name));
        Play.WinAtOnce();
        Assert.Contains("All seven portals are found!", Play.Show());
        Play.Run("click ok", "frames 2");
        Assert.Equal(1, Portals.Lvl);
        Assert.DoesNotContain(true, Portals.FoundPortals);
        Assert.Equal(Player.BasicStatus.None, StartGame.Player1.Status);
        Assert.Contains("Button \"CONTINUE (Chaos +1)\"", Play.Show());
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void TheMapEditorColoursALoadedMapAndMakesABlankGrid() {
        Play.Start();
        Play.Run("mapeditor load Lvl0");
        string cells = Play.Run("objects [i:");
        // Positions follow x = 2.5 i and z = 3 j + 0.75, with odd columns 1.5 lower. So [i:3][j:1]
        // lies at (7.5, 2.25), the hero's start hex.
        Assert.Equal(56, Regex.Matches(cells, "\\[i:").Count);
        Assert.Contains("[i:3][j:1] at (7.5, 0.1, 2.25) hex (3, 1) colour green", cells);
        Assert.Contains("[i:2][j:5] at (5, 0.1, 15.75) hex (2, 5) colour red", cells);
        Assert.Contains("[i:0][j:0] at (0, 0.1, 0.75) hex (0, 0) colour white", cells);
        Assert.Contains("[i:0][j:3] at (0, 0.1, 9.75) hex (0, 3) colour black", cells);

        Play.Run("mapeditor create 5 4");
        cells = Play.Run("objects [i:");
        // A blank 5 by 4 grid gives 20 white cells, the last indexed [i:4][j:3].
        Assert.Equal(20, Regex.Matches(cells, "colour white").Count);
        Assert.Contains("[i:4][j:3]", cells);
        Assert.Equal("", Play.Errors);
    }
}
