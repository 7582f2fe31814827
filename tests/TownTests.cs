/*
 * Tests the town screens in a game brought home by Play.Town with a chosen amount of gold. Some
 * steps set statics or items directly to reach a state quickly, and Drawn checks the text the
 * engine drew.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TownTests {
    /// <summary>
    /// True if any text the engine drew matches exactly, such as the red next-cost labels.
    /// </summary>
    static bool Drawn(string text) {
        return Engine.Drawn.Any(d => d.Text == text);
    }

    [Fact]
    public void AnAttributeIsRaisedForGoldUntilGoldRunsOutOrTheCap() {
        Play.Town(600);
        // Raising Life from 600 gold leaves 50, so it cost 550. The next cost, 605, is drawn in
        // red, and a second click with only 50 gold changes nothing.
        Play.Run("clickat 393 191");
        Assert.Equal(1, StartGame.Player1.Life);
        Assert.Equal(50, StartGame.Player1.Gold);
        Assert.True(Drawn("<color=red>605</color>"));
        Play.Run("clickat 393 191");
        Assert.Equal(1, StartGame.Player1.Life);

        StartGame.Player1.Life = 10;
        StartGame.Player1.Gold = 100000;
        // With Life at 10 and ample gold the click neither raises it nor takes gold, so 10 is the
        // cap. The click one row lower raises Endurance instead.
        Play.Run("frames 1", "clickat 393 191");
        Assert.Equal(10, StartGame.Player1.Life);
        Assert.Equal(100000, StartGame.Player1.Gold);
        Play.Run("clickat 393 231");
        Assert.Equal(1, StartGame.Player1.Endurance);
    }

    [Fact]
    public void APerkIsBoughtThroughItsDialogAndTheNextCostsMore() {
        Play.Town(2000);
        Play.Run("click perks", "click strong hand");
        Assert.Contains("Learn the perk STRONG HAND for 1350 gold?", Play.Show());
        Play.Run("click yes");
        Assert.True(StartGame.Player1.SelfPerks.StrongHand);
        // 2000 less the 1350 asked leaves 650, and the next perk is drawn in red at 1890.
        Assert.Equal(650, StartGame.Player1.Gold);
        Assert.True(Drawn("<color=red>1890</color>"));
    }

    [Fact]
    public void InventoryEquipsAndUnequipsAndATwoHandedSwordFreesTheOtherHand() {
        Play.Town();
        Inventory inventory = StartGame.Player1.SelfInventory;
        Item shield = new Item(VirtualItemDB.GetItem(34));
        inventory.AddItem(shield);
        inventory.EquipItem(shield);
        inventory.AddItem(new Item(VirtualItemDB.GetItem(32)));
        // The first click on the equipped short sword takes it off and the second puts it back.
        // The greatsword then fills both hands and unequips the shield.
        Play.Run("click inventory", "click short sword");
        Assert.Null(inventory.Paperdoll[Inventory.RHand]);
        Play.Run("click short sword");
        Assert.Equal(1, inventory.Paperdoll[Inventory.RHand].ItemId);
        Play.Run("click greatsword");
        Assert.Equal(32, inventory.Paperdoll[Inventory.RHand].ItemId);
        Assert.Equal(32, inventory.Paperdoll[Inventory.LHand].ItemId);
        Assert.False(inventory.CheckItemIsEquipped(shield));
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void TheShopSellsWhatGoldAllowsAndBuysBackAtThreeTenths() {
        Play.Town(150);
        Play.Run("click shop", "click short sword");
        Assert.Contains("Short sword for 100 gold?", Play.Show());
        Play.Run("click yes");
        // 150 less 100 leaves 50 gold and four items, so the armour that follows is refused.
        Assert.Equal(50, StartGame.Player1.Gold);
        Assert.Equal(4, StartGame.Player1.SelfInventory.Items.Count);
        Play.Run("click leather armour");
        Assert.Contains("Not enough gold.", Play.Show());
        Play.Run("click ok", "click sell", "click short sword");
        Assert.Contains("Short sword for 30 gold?", Play.Show());
        Play.Run("click yes");
        // Selling pays 30 for the 100-gold sword, three tenths, bringing gold to 80 and the items
        // back to three.
        Assert.Equal(80, StartGame.Player1.Gold);
        Assert.Equal(3, StartGame.Player1.SelfInventory.Items.Count);
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void TheForgeRepairsForTheCostAndUpgradesUpToTheCap() {
        Play.Town(1000);
        Item sword = StartGame.Player1.SelfInventory.Paperdoll[Inventory.RHand];
        sword.AddDurability(-40);
        Play.Run("click forge", "click short sword");
        // After losing 40 durability, the repair costs 63, taking gold from 1000 to 937 and
        // durability back to 80.
        Assert.Contains("Short sword for 63 gold?", Play.Show());
        Play.Run("click yes");
        Assert.Equal(80, sword.CurrentDurability);
        Assert.Equal(937, StartGame.Player1.Gold);

        for (int i = 0; i < 9; i++) sword.UpgradeUp();
        int cost = sword.UpgradeCost;
        // Nine direct upgrades reach +9, so the bought one reaches 10. It restores full
        // durability, and the sword leaves the upgrade list.
        Play.Run("click upgrade", "click short sword +9", "click yes");
        Assert.Equal(10, sword.Upgrade);
        Assert.Equal(937 - cost, StartGame.Player1.Gold);
        Assert.Equal(sword.Durability, sword.CurrentDurability);
        Assert.DoesNotContain("Short sword", Play.Show());
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void PlayOffersTheEntryAndTheFoundPortals() {
        Play.Town();
        Portals.FoundPortals[1] = true;
        Portals.FoundPortals[4] = true;
        Play.Run("click play");
        string choice = Play.Show();
        // Only the entrance and the portals marked found are offered, so with entries 1 and 4 set,
        // "Outbreak" is absent.
        Assert.Contains("Button \"Entrance\"", choice);
        Assert.Contains("Button \"Madness\"", choice);
        Assert.DoesNotContain("Outbreak", choice);
        Play.Run("click twins", "wait 1");
        Assert.Equal("lvl6", CurrentScene.Self.name);
        // A found portal's map has been cleared: no enemies, and the way home is open.
        Assert.Equal(Player.BasicStatus.AfterBattle, StartGame.Player1.Status);
        Assert.Single(Lobby.self.CurrentLocation.Players);
        Assert.Contains("Button \"172\"", Play.Show());
        Play.Run("click 172", "click play", "click entrance", "wait 1");
        Assert.Equal("Lvl0", CurrentScene.Self.name);
        Assert.Equal(new[] { "Player1", "Enemy1" }, Lobby.self.CurrentLocation.Players.Values.Select(v => v.Player.Name));
        Assert.Equal("", Play.Errors);
    }
}
