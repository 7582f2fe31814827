/*
 * xUnit facts that play a battle through the typed command layer: each starts a game through Play,
 * picks hex cells and clicks buttons by their text, then checks the hero's cell, facing, stamina,
 * health, gold, status and inventory in the game's static state. Here and Hero look up the current
 * location and its player through Lobby.self afresh on every access. Approach moves the hero one
 * hex at a time toward the first living foe. Every fact ends by requiring Play.Errors to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests {
    static Location Here {
        get { return Lobby.self.CurrentLocation; }
    }

    static Location.VisualPlayer Hero {
        get { return Here.GetPlayer(); }
    }

    /// <summary>
    /// Walks the hero up to the nearest enemy and returns it.
    /// </summary>
    static Location.VisualPlayer Approach() {
        // At most 20 turns, each either finding a foe on a neighbouring hex or taking one step, so
        // a foe that never comes in reach fails the test with 'no enemy came near'; at least one
        // living foe must remain, since foes[0] is read.
        for (int turn = 0; turn < 20; turn++) {
            Play.MyTurn();
            var foes = Here.Players.Values.Where(v => v.Team != Hero.Team && !v.die).ToList();
            var near = foes.FirstOrDefault(f => Hero.Coord.IsHexNeighbor(f.Coord));
            if (near != null) return near;
            Vector3 goal = ConvertCoords.ConvertCatresianCoordToWorldHexCoord(new Vector2(foes[0].Coord.x, foes[0].Coord.y));
            // The offsets k/3 - 1 and k%3 - 1 cover the 3 by 3 block around the hero (k = 5 gives
            // 0, +1); the kept cells are hex neighbours that are no obstacle, hold no player and
            // lie on the map, the one nearest the first foe in world space wins, and First throws
            // if none is left.
            Vector2i step = Enumerable.Range(0, 9).Select(k => new Vector2i(Hero.Coord.x + k / 3 - 1, Hero.Coord.y + k % 3 - 1))
                .Where(c => Hero.Coord.IsHexNeighbor(c) && Here.GetTypeForAvailableCellActions(c) != ActionMenu.MenuType.OnObstacles
                    && Here.GetPlayerFromCoord(c) == null && c.x >= 0 && c.y >= 0 && c.x < Here.SizeX && c.y < Here.SizeY)
                .OrderBy(c => Vector3.Distance(ConvertCoords.ConvertCatresianCoordToWorldHexCoord(new Vector2(c.x, c.y)), goal)).First();
            Play.Hex(step);
            Play.Run("click move");
        }
        throw new Xunit.Sdk.XunitException("no enemy came near");
    }

    static void StrongHero() {
        Play.Start();
        Play.Run("click new game", "click normal");
        StartGame.Player1.Life = 10;
        StartGame.Player1.Endurance = 10;
        Play.Run("click ok");
    }

    [Fact]
    public void TheHeroMovesRunsRetreatsAndDefendsAndTheEnemiesTakeTheirTurns() {
        Play.NewGame();
        Play.MyTurn();
        Assert.Contains("Button \"Move\"", Play.Hex(new Vector2i(3, 2)));
        Assert.Contains("Button \"Run\"", Play.Show());
        Play.Run("click move");
        Play.MyTurn();
        Assert.Equal(new Vector2i(3, 2), Hero.Coord);
        // The second player must have left (2, 5) by the hero's next turn, which shows the enemies
        // acted.
        Assert.NotEqual(new Vector2i(2, 5), Here.Players.Values[1].Coord);

        float sp = StartGame.Player1.SP;
        Play.Hex(new Vector2i(3, 3));
        Play.Run("click run");
        // Running must cost at least RunSPCost less one point: with 100 SP and a cost of 20, SP
        // must end at 81 or lower.
        Assert.True(StartGame.Player1.SP <= sp - StartGame.Player1.RunSPCost + 1);
        Play.MyTurn();
        Assert.Equal(new Vector2i(3, 3), Hero.Coord);

        Assert.Contains("Button \"Retreat\"", Play.Hex(new Vector2i(3, 2)));
        Play.Run("click retreat");
        Play.MyTurn();
        Assert.Equal(new Vector2i(3, 2), Hero.Coord);
        Assert.Equal(0, Hero.Angle);

        Play.Hex(new Vector2i(4, 2));
        Play.Run("click defend");
        Assert.True(StartGame.Player1.DefensiveStance);
        Assert.Equal(60, Hero.Angle);
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void AimedStrongAndSoulAttacksShowTheirChancesAndHit() {
        StrongHero();
        Portals.FoundPortals[5] = true;
        Location.VisualPlayer foe = Approach();
        string menu = Play.Hex(foe.Coord);
        // The strong attack's chance is the integer mean of the six aimed chances, clamped to
        // 5..95: masses summing to 300 show 50%, summing to 600 give 100 and show 95%.
        Assert.Contains("Button \"Strong attack " + Mathf.Min(95, Mathf.Max(5, ActionMenu.attackMass.Sum() / 6)) + "%\"", menu);
        Assert.Contains("Button \"Soul destruction", menu);
        Play.Run("click aimed");
        string parts = Play.Show();
        string[] names = { "Left hand", "Head", "Body", "Right hand", "Right leg", "Left leg" };
        for (int j = 0; j < 6; j++) {
            Assert.Contains("Button \"" + names[j] + " " + ActionMenu.attackMass[j] + "%\"", parts);
            Assert.InRange(ActionMenu.attackMass[j], 5, 95);
        }
        float sp = StartGame.Player1.SP;
        Play.Run("click head");
        Assert.False(StartGame.Player1.YouTurn);
        // The third argument compares to one decimal place; the aimed head shot must cost 50 SP
        // and end the turn, the strong attack below 90 SP.
        Assert.Equal(sp - 50, StartGame.Player1.SP, 1);

        foe = Approach();
        sp = StartGame.Player1.SP;
        Play.Hex(foe.Coord);
        Play.Run("click strong attack");
        Assert.Equal(sp - 90, StartGame.Player1.SP, 1);

        foe = Approach();
        int hp = StartGame.Player1.HP;
        Play.Hex(foe.Coord);
        Play.Run("click soul destruction");
        // Soul destruction is paid in health, 100 HP, and must leave damage in limb slot 3.
        Assert.Equal(hp - 100, StartGame.Player1.HP);
        Assert.True(StartGame.Player1.DamagedLimbs[3] > 0);
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void APotionIsDrunkAndTheWeaponChangedFromTheBattleInventory() {
        Play.NewGame();
        // Item 28 goes into the bag first; it is the weapon that 'click scimitar' later puts in
        // the right hand.
        StartGame.Player1.SelfInventory.AddItem(new Item(VirtualItemDB.GetItem(28)));
        Play.MyTurn();
        Assert.Contains("Button \"Use item\"", Play.Hex(Hero.Coord));
        Play.Run("click use item", "click potion of life");
        Assert.Equal(500, StartGame.Player1.Effects[0]);
        Assert.Equal(2, StartGame.Player1.SelfInventory.Items.Single(i => i.ItemId == 100).Quantity);
        Assert.False(StartGame.Player1.YouTurn);

        Play.MyTurn();
        Play.Hex(Hero.Coord);
        Play.Run("click change weapon", "click scimitar");
        Assert.Equal(28, StartGame.Player1.SelfInventory.Paperdoll[Inventory.RHand].ItemId);
        Assert.False(StartGame.Player1.YouTurn);
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void AUsedUpPotionLeavesTheInventoryAfterTheBattle() {
        Play.NewGame();
        Play.WinAtOnce();
        // Two potions are taken off the stack before drinking from the inventory screen, and the
        // name must then be gone from the screen, so this drink has to use up the stack.
        StartGame.Player1.SelfInventory.Items.Find(i => i.ItemId == 100).AddQuantity(-2);
        Play.Run("click inventory", "click potion of life", "frames 2");
        Assert.True(StartGame.Player1.Effects[0] > 0);
        Assert.DoesNotContain("Potion of life", Play.Show());
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void TheLevelsFlamesLightUpOnceTheBattleIsWon() {
        Play.NewGame();
        GameObject flames = Engine.Objects.Single(o => o.name == "Flames");
        Light light = flames.GetComponent<Light>();
        Assert.False(flames.activeInHierarchy);
        List<float> ranges = new List<float>();
        // On each call the callback records the light's range while the flames are active; the
        // smallest must be 0 and the last between 8 and 11, so the light grows from nothing.
        Play.WinAtOnce(() => { if (flames.activeInHierarchy) ranges.Add(light.range); });
        Assert.Equal(0, ranges.Min());
        Assert.InRange(ranges[ranges.Count - 1], 8, 11);
        Assert.Contains("Flames at", Play.Run("objects Flames"));
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void AWinPaysGoldAndOpensTheWayHomeAndALossCostsAFifthOfATenth() {
        StrongHero();
        foreach (var v in Here.Players.Values.Where(v => v.Team == 2)) v.Player.HP = 1;
        for (int i = 0; i < 30 && Here.Players.Values.Any(v => v.Team == 2 && !v.die); i++) {
            Location.VisualPlayer foe = Approach();
            Play.Hex(foe.Coord);
            int gold = StartGame.Player1.Gold;
            Play.Run("click aimed", "click body", "wait 0.5");
            // A kill pays the gold it shows.
            if (StartGame.Player1.Gold != gold) Assert.Contains("Label \"+" + (StartGame.Player1.Gold - gold) + "\"", Play.Show());
        }
        Play.Run("wait 2");
        Assert.Equal(Player.BasicStatus.AfterBattle, StartGame.Player1.Status);
        Assert.True(StartGame.Player1.Gold > 200);
        Assert.True(StartGame.Player1.RoomIsVisited("Lvl0"));
        string after = Play.Show();
        Assert.Contains("Button \"Inventory\"", after);
        Assert.Contains("Button \"172\"", after);
        Play.Run("click 172", "frames 2");
        Assert.Equal(Player.BasicStatus.InTown, StartGame.Player1.Status);

        Play.NewGame();
        StartGame.Player1.HP = 1;
        // HP 1 and a cleared first effect slot, the slot the potion of life sets to 500 above, set
        // up the loss.
        StartGame.Player1.Effects[0] = 0;
        Play.MyTurn();
        Play.Hex(new Vector2i(3, 2));
        Play.Run("click defend");
        // Up to 100 rounds of 60 frames; whenever the turn comes back the hero defends toward the
        // cell one step up in y, until HP reaches 0.
        for (int i = 0; i < 100 && StartGame.Player1.HP > 0; i++) {
            Play.Run("wait 2");
            if (StartGame.Player1.YouTurn) Play.Run("hex " + Hero.Coord.x + " " + (Hero.Coord.y + 1), "click defend");
        }
        Assert.Equal(0, StartGame.Player1.HP);
        Play.Run("wait 4");
        Assert.Equal(190, StartGame.Player1.Gold);
        Assert.Equal(Player.BasicStatus.InTown, StartGame.Player1.Status);
        Assert.Equal("", Play.Errors);
    }
}
