/*
 * Covers the main screen and its save slots. Each test passes a new temporary prefs file to
 * Play.Start, plays a little, then starts again on the same file to see what the slot kept.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StartTests {
    [Fact]
    public void MainScreenShowsThreeSlotsAndANewGameStartsTheFirstBattleAndIsSaved() {
        string prefs = Play.TempFile();
        Play.Start(prefs);
        string main = Play.Show();
        // A fresh prefs file shows three empty slots, each with its own "New game" button.
        Assert.Equal(3, Regex.Matches(main, "Button \"New game\"").Count);
        Assert.Contains("Label \"v1.0.0.140415\"", main);
        Assert.Contains("Button \"MENU\"", main);

        Play.Run("click new game", "click normal");
        Assert.Contains("Welcome, hero!", Play.Show());
        // A normal hero starts with 200 gold, item 1 in the right hand and item 5 on the body.
        Assert.Equal(200, StartGame.Player1.Gold);
        Assert.Equal(1, StartGame.Player1.SelfInventory.Paperdoll[Inventory.RHand].ItemId);
        Assert.Equal(5, StartGame.Player1.SelfInventory.Paperdoll[Inventory.Body].ItemId);
        Play.Run("click ok", "wait 3");
        Assert.Equal(Player.BasicStatus.OnLocation, StartGame.Player1.Status);
        Assert.Contains("Button \"Speed x 2\"", Play.Show());
        string fighters = Play.Run("objects Clone");
        // The hero stands at hex (3,1), which is world position (7.5, 0, 2.25), and faces exactly
        // one "1_mob" object.
        Assert.Contains("Player(Clone) at (7.5, 0, 2.25) hex (3, 1)", fighters);
        Assert.Single(Regex.Matches(fighters, "1_mob"));
        Assert.Equal("", Play.Errors);

        // Restarting on the same file offers to continue, so starting the game already saved it.
        Play.Start(prefs);
        Assert.Contains("Button \"CONTINUE (Normal)\"", Play.Show());
    }

    [Fact]
    public void AChaosGameStartsWithMoreGoldAndIsSavedAsChaos() {
        string prefs = Play.TempFile();
        Play.Start(prefs);
        Play.Run("click new game", "click chaos", "click ok", "wait 2");
        // Chaos starts with 500 gold against 200 for normal, and the slot's label names the mode.
        Assert.Equal(500, StartGame.Player1.Gold);
        Assert.True(Portals.Chaos);
        Assert.Equal("", Play.Errors);
        Play.Start(prefs);
        Assert.Contains("Button \"CONTINUE (Chaos)\"", Play.Show());
    }

    [Fact]
    public void ContinueOpensTheTownWithTheSavedHero() {
        string prefs = Play.TempFile();
        Play.Start(prefs);
        Play.Run("click new game", "click normal", "click ok", "wait 1");
        // These edits are made after the battle starts. The test expects them, and the found
        // portal, to return when the slot is continued after a restart.
        StartGame.Player1.Strength = 3;
        StartGame.Player1.Gold = 1234;
        Portals.FoundPortals[2] = true;
        Play.Run("wait 1");

        Play.Start(prefs);
        Play.Run("click continue", "frames 2");
        Assert.Equal(Player.BasicStatus.InTown, StartGame.Player1.Status);
        Assert.Equal("Player1", StartGame.Player1.Name);
        Assert.Equal(3, StartGame.Player1.Strength);
        Assert.True(Portals.FoundPortals[2]);
        Assert.Equal(new[] { 1, 100, 5 }, StartGame.Player1.SelfInventory.Items.ConvertAll(i => i.ItemId));
        Assert.Equal(1, StartGame.Player1.SelfInventory.Paperdoll[Inventory.RHand].ItemId);
        string town = Play.Show();
        // Gold is drawn with a thousands separator, so 1234 shows as "1,234".
        Assert.Contains("Label \"1,234\"", town);
        Assert.Contains("Label \"LEVEL: 4\"", town);
        Assert.Contains("Button \"Play\"", town);
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void DeletingASlotAsksFirstAndCancelKeepsIt() {
        string prefs = Play.TempFile();
        Play.Start(prefs);
        Play.Run("click new game", "click normal", "click ok", "wait 1");
        Play.Start(prefs);
        Play.Run("click del.");
        Assert.Contains("Delete this save?", Play.Show());
        Play.Run("click cancel");
        Assert.Contains("CONTINUE", Play.Show());
        // Only a confirmed delete clears the slot: all three slots read "New game" again and the
        // stored slot0 string is empty.
        Play.Run("click del.", "click ok");
        string main = Play.Show();
        Assert.DoesNotContain("CONTINUE", main);
        Assert.Equal(3, Regex.Matches(main, "Button \"New game\"").Count);
        Assert.Equal("", PlayerPrefs.GetString("slot0"));
    }
}
