/*
 * Draws the immediate-mode trade panel and applies the player's buy, sell, repair, upgrade, equip
 * and potion choices. Draw runs on every GUI pass with a screen type: 0 pairs buy and sell tabs, 2
 * pairs repair and upgrade tabs, and any other value pins deal mode 2 to list the player's own
 * items. All methods share static state: the screen type, the deal tab, the item-category tab, the
 * page index and the filtered items list. Tab clicks and finished transactions rebuild that list
 * through FilterItems, directly or via UpdateInfo. Draw pages through the list five rows at a time
 * in DrawEquipmentElements, which handles row clicks and uses EquipmentTooltipText and DrawArrow
 * to compare each item with the one equipped in its slot.
 */
using System;
using UnityEngine;

public class ShopInterface
{
    /// <summary>
    /// Page name passed to Help.Draw; the help panel is drawn only while this is non-empty.
    /// </summary>
    private static string helpPage = string.Empty;
    /// <summary>
    /// Sets both tabs and returns to the first page. Nulling items makes the next Draw create a new
    /// list and refill it through UpdateInfo, so the new tabs take effect on that frame.
    /// </summary>
    public static void Reset(int dealType = 0, int type = 0)
    {
        typeTabCurrentIndex = type;
        dealTypeTabCurrentIndex = dealType;
        ListIndex = 0;
        ShopInterface.items = null;
    }

    /// <summary>
    /// Rebuilds items from one inventory, keeping only entries of the given category that fit the
    /// current deal tab and screen. With clear false it appends to the existing list instead, which
    /// the second pass below relies on.
    /// </summary>
    private static void FilterItems(ItemTemplate.ItemBasicType type, bool clear = true, bool equipped = false)
    {
        // With clear true, items must already exist; every caller that passes clear true goes
        // through this Clear.
        if (clear) ShopInterface.items.Clear();

        // Deal tab 0 (buy) lists the shop's stock. Tabs 1 to 3 (sell, own items or repair,
        // upgrade) list the player's inventory.
        Inventory shopInv;
        if (dealTypeTabCurrentIndex == 0)
        {
            shopInv = Shop.Self.GetInventory();
        }
        else
        {
            shopInv = StartGame.Player1.SelfInventory;
        }

        // On the repair or upgrade side, the first pass collects equipped items only. The
        // recursive call at the end then appends the unequipped ones, so equipped items always
        // come first.
        if (dealTypeTabCurrentIndex == 2 || dealTypeTabCurrentIndex == 3)
        {
            if (clear) equipped = true;
        }

        for (int i = 0; i < shopInv.Items.Count; ++i)
        {
            // None matches every item, and WeaponAndShield matches either weapon or shield. Any
            // other category must equal Type1 exactly.
            if (type == ItemTemplate.ItemBasicType.None ||
                (type == ItemTemplate.ItemBasicType.WeaponAndShield && ((shopInv.Items[i].Type1 == ItemTemplate.ItemBasicType.Weapon) ||
                shopInv.Items[i].Type1 == ItemTemplate.ItemBasicType.Shield)) || shopInv.Items[i].Type1 == type)
            {
                // For the player's inventory, an item is kept only when its equipped state matches
                // the pass. With equipped false, as on the sell tab, equipped items are never
                // offered.
                if (dealTypeTabCurrentIndex > 0)
                {
                    if ((!shopInv.CheckItemIsEquipped(shopInv.Items[i]) && !equipped) || (shopInv.CheckItemIsEquipped(shopInv.Items[i]) && equipped))
                    {
                        // Off screen 2 every item passes. On screen 2 the repair tab keeps only
                        // items whose CurrentDurability is below Durability. The upgrade tab keeps
                        // non-consumable items whose Upgrade is under the cap: 10, raised to 15
                        // once Portals.FoundPortals[6] is set or Portals.Lvl is above 0. For
                        // example, an item at Upgrade 10 leaves the list unless the cap is 15.
                        if (_type != 2 || (_type == 2 && shopInv.Items[i].Durability > shopInv.Items[i].CurrentDurability && dealTypeTabCurrentIndex != 3 || _type == 2 && dealTypeTabCurrentIndex == 3 && (shopInv.Items[i].Upgrade < (10 + (Portals.FoundPortals[6] || Portals.Lvl > 0 ? 5 : 0)) && shopInv.Items[i].Type1 != ItemTemplate.ItemBasicType.UsedItem)))
                            ShopInterface.items.Add(shopInv.Items[i]);
                    }
                }
                else
                {
                    // The shop's stock is listed without any equipped or durability check.
                    ShopInterface.items.Add(shopInv.Items[i]);
                }
            }
        }
        // This second pass has clear false, so it cannot recurse again, and its equipped false
        // picks up the items the first pass skipped.
        if (dealTypeTabCurrentIndex == 2 || dealTypeTabCurrentIndex == 3)
        {
            if (clear)
                FilterItems(type, false, false);
        }
    }

    /// <summary>
    /// Re-runs FilterItems for whichever category tab is active. Transactions call it so that sold,
    /// repaired or maxed-out items leave the list.
    /// </summary>
    public static void UpdateInfo()
    {
        // Before the list exists there is nothing to refresh. Draw creates the list and calls this
        // itself.
        if (ShopInterface.items != null)
        {
            if (ShopInterface.typeTabCurrentIndex == 5)
                FilterItems(ItemTemplate.ItemBasicType.WeaponAndShield);
            if (ShopInterface.typeTabCurrentIndex == 1)
                FilterItems(ItemTemplate.ItemBasicType.Weapon);
            if (ShopInterface.typeTabCurrentIndex == 2)
                FilterItems(ItemTemplate.ItemBasicType.Armor);
            if (ShopInterface.typeTabCurrentIndex == 3)
                FilterItems(ItemTemplate.ItemBasicType.Shield);
            if (ShopInterface.typeTabCurrentIndex == 4)
                FilterItems(ItemTemplate.ItemBasicType.UsedItem);
            if (ShopInterface.typeTabCurrentIndex == 0)
                FilterItems(ItemTemplate.ItemBasicType.None);
        }
    }

    /// <summary>
    /// Category tab: 0 all, 1 weapons, 2 armor, 3 shields, 4 consumables, and in UpdateInfo 5
    /// weapons together with shields.
    /// </summary>
    private static int typeTabCurrentIndex = 0;
    /// <summary>
    /// Deal tab: 0 buy from the shop, 1 sell, 2 the player's items (repair on screen 2), 3 upgrade.
    /// </summary>
    private static int dealTypeTabCurrentIndex = 0;
    /// <summary>
    /// Zero-based page of five rows. Draw clamps it every frame after the arrow clicks.
    /// </summary>
    public static int ListIndex = 0;
    /// <summary>
    /// The filtered list that the rows index into. Null means it must be rebuilt on the next Draw.
    /// </summary>
    private static System.Collections.Generic.List<Item> items = null;
    /// <summary>
    /// Must run inside OnGUI, since it only issues GUI calls. It draws the deal tabs for the screen
    /// type and the category tabs, then the page counter, arrows and close button, clamps the page
    /// and finally draws the item rows.
    /// </summary>
    public static void Draw(int type = 0)
    {
        // Stored so that FilterItems, the row clicks and the tooltip can tell which screen they
        // serve.
        _type = type;
        
        // Screens
        
        if (type == 0)
        {
            // Only the inactive deal tab can be clicked. Its hit area is an invisible label-styled
            // button placed over the lower part of the tab. The visible tab button drawn next has
            // an empty handler.
            if (dealTypeTabCurrentIndex != 0)
            {
                if (GUI.Button(new Rect(0 + 40, 0 + 63, 172, 37), string.Empty, "label"))
                { 
                    dealTypeTabCurrentIndex = 0;
                    typeTabCurrentIndex = 0;
                    FilterItems(ItemTemplate.ItemBasicType.None);
                }
                
                if (GUI.Button(new Rect(0 + 40, 0 + 59, 269, 46), Localization.GetPhrase("buy"), "BigTabButton"))
                {
                    
                }
            }
            if (dealTypeTabCurrentIndex != 1)
            {
                if (GUI.Button(new Rect(0 + 308, 0 + 63, 172, 37), string.Empty, "label"))
                {
                    dealTypeTabCurrentIndex = 1;
                    typeTabCurrentIndex = 0;
                    FilterItems(ItemTemplate.ItemBasicType.None);
                }
                
                if (GUI.Button(new Rect(0 + 211, 0 + 59, 269, 46), Localization.GetPhrase("sell"), "BigTabButton"))
                {
                    
                }
            }
        }
        else if (type == 2)
        {
            if (dealTypeTabCurrentIndex != 2)
            {
                if (GUI.Button(new Rect(0 + 40, 0 + 63, 172, 37), string.Empty, "label"))
                {
                    dealTypeTabCurrentIndex = 2;
                    typeTabCurrentIndex = 0;
                    FilterItems(ItemTemplate.ItemBasicType.None);
                }
                
                if (GUI.Button(new Rect(0 + 40, 0 + 59, 269, 46), Localization.GetPhrase("repair"), "BigTabButton"))
                {
                
                }
            }
            if (dealTypeTabCurrentIndex != 3)
            {
                if (GUI.Button(new Rect(0 + 308, 0 + 63, 172, 37), string.Empty, "label"))
                {
                    dealTypeTabCurrentIndex = 3;
                    typeTabCurrentIndex = 0;
                    FilterItems(ItemTemplate.ItemBasicType.None);
                }
                
                if (GUI.Button(new Rect(0 + 211, 0 + 59, 269, 46), Localization.GetPhrase("upgrade"), "BigTabButton"))
                {
                    
                }
            }
        }
        else
        {
            // This screen lists the player's own items in deal mode 2, so the following check is
            // never entered.
            dealTypeTabCurrentIndex = 2;
            if (dealTypeTabCurrentIndex != 2)
            {
                if (GUI.Button(new Rect(0 + 338, 0 + 66, 119, 34), "Инвентарь", "LobbyTinyButton"))
                {
                    dealTypeTabCurrentIndex = 2;
                    typeTabCurrentIndex = 0;
                    FilterItems(ItemTemplate.ItemBasicType.Weapon);
                }
            }
        }

        // The active deal tab is drawn 4 pixels higher (y 55 instead of 59) in the active style. A
        // shade texture is laid over the other tab's slot.
        if (type == 0)
        {
            switch (dealTypeTabCurrentIndex)
            {
                case 0:
                    GUI.Button(new Rect(0 + 40, 0 + 55, 269, 46), Localization.GetPhrase("buy"), "BigTabButtonActive");
                    GUI.DrawTexture(new Rect(0 + 308, 0 + 63, 172, 37), GuiInterface.Textures[141]);
                    break;
                case 1:
                    GUI.Button(new Rect(0 + 211, 0 + 55, 269, 46), Localization.GetPhrase("sell"), "BigTabButtonActive");
                    // The width of -1 in the texture coordinates mirrors the shade horizontally,
                    // so one texture covers both the left and the right slot.
                    GUI.DrawTextureWithTexCoords(new Rect(0 + 40, 0 + 63, 172, 37), GuiInterface.Textures[141], new Rect(0, 0, -1, 1));
                    break;
            }
        }
        else if (type == 2)
        {
            switch (dealTypeTabCurrentIndex)
            {
                case 2:
                    GUI.Button(new Rect(0 + 40, 0 + 55, 269, 46), Localization.GetPhrase("repair"), "BigTabButtonActive");
                    GUI.DrawTexture(new Rect(0 + 308, 0 + 63, 172, 37), GuiInterface.Textures[141]);
                    break;
                case 3:
                    GUI.Button(new Rect(0 + 211, 0 + 55, 269, 46), Localization.GetPhrase("upgrade"), "BigTabButtonActive");
                    GUI.DrawTextureWithTexCoords(new Rect(0 + 40, 0 + 63, 172, 37), GuiInterface.Textures[141], new Rect(0, 0, -1, 1));
                    break;
            }
        }
        
        // Type tabs
        if (StartGame.Player1.Status != Player.BasicStatus.OnLocation)
        {
            // The column of category tabs is drawn only while the player is not on a location.
            // Tabs are 128 pixels tall and stacked from y 100: all, weapons, armor, shields,
            // consumables. Clicking one refilters straight away.
            if (typeTabCurrentIndex != 1)
            {
                if (GUI.Button(new Rect(0 + 478, 0 + 228, 48, 128), GuiInterface.Textures[134], "ItemTypeTab(Inactive)"))
                {
                    typeTabCurrentIndex = 1;
                    FilterItems(ItemTemplate.ItemBasicType.Weapon);
                }
            }

            if (typeTabCurrentIndex != 2)
            {
                if (GUI.Button(new Rect(0 + 478, 0 + 356, 48, 128), GuiInterface.Textures[136], "ItemTypeTab(Inactive)"))
                {
                    typeTabCurrentIndex = 2;
                    FilterItems(ItemTemplate.ItemBasicType.Armor);
                }
            }

            if (typeTabCurrentIndex != 3)
            {
                if (GUI.Button(new Rect(0 + 478, 0 + 484, 48, 128), GuiInterface.Textures[133], "ItemTypeTab(Inactive)"))
                {
                    typeTabCurrentIndex = 3;
                    FilterItems(ItemTemplate.ItemBasicType.Shield);
                }                
            }

            // Screen 2 shows a blank, inert button in the consumables slot, so that category
            // cannot be chosen for repair or upgrade.
            if (_type != 2)
            {
                if (typeTabCurrentIndex != 4)
                {
                    if (GUI.Button(new Rect(0 + 478, 0 + 612, 48, 128), GuiInterface.Textures[135], "ItemTypeTab(Inactive)"))
                    {
                        typeTabCurrentIndex = 4;
                        FilterItems(ItemTemplate.ItemBasicType.UsedItem);
                    }
                }
            }
            else
            {
                GUI.Button(new Rect(0 + 478, 0 + 612, 48, 128), string.Empty, "ItemTypeTab(Inactive)");
            }

            if (typeTabCurrentIndex != 0)
            {
                if (GUI.Button(new Rect(0 + 478, 0 + 100, 48, 128), GuiInterface.Textures[162], "ItemTypeTab(Inactive)"))
                {
                    typeTabCurrentIndex = 0;
                    FilterItems(ItemTemplate.ItemBasicType.None);
                }
            }
        }
        
        // The list background comes before the active tab and the rows so they are drawn over it.
        Drawing.DrawTexture(40, 100, GuiInterface.Textures[129]);
        
        if (StartGame.Player1.Status != Player.BasicStatus.OnLocation)
        {
            Drawing.DrawTexture(482, 100, GuiInterface.Textures[130]);
            // The active category tab is drawn at x 480, 2 pixels right of the inactive ones, on
            // top of the tab-column texture.
            switch (typeTabCurrentIndex)
            {
                case 1:
                    GUI.Button(new Rect(0 + 480, 0 + 228, 48, 128), GuiInterface.Textures[134], "ItemTypeTab(Active)");
                    break;
                case 2:
                    GUI.Button(new Rect(0 + 480, 0 + 356, 48, 128), GuiInterface.Textures[136], "ItemTypeTab(Active)");
                    break;
                case 3:
                    GUI.Button(new Rect(0 + 480, 0 + 484, 48, 128), GuiInterface.Textures[133], "ItemTypeTab(Active)");
                    break;
                case 4:
                    GUI.Button(new Rect(0 + 480, 0 + 612, 48, 128), GuiInterface.Textures[135], "ItemTypeTab(Active)");
                    break;
                case 0:
                    GUI.Button(new Rect(0 + 480, 0 + 100, 48, 128), GuiInterface.Textures[162], "ItemTypeTab(Active)");
                    break;
            }
        }

        // This lazy build is how a Reset takes effect: the list is created empty, then filled for
        // the current tabs.
        if (ShopInterface.items == null)
        {
            items = new System.Collections.Generic.List<Item>();
            UpdateInfo();
        }        
        // Shows the current page over the page count, rounded up. For example, 12 items give 12/5
        // = 2 plus 1 for the remainder of 2, shown as "1/3" on the first page.
        GUI.Label(new Rect(0 + 40, 0 + 112, 443, 50), "<color=#dab876>" + (ListIndex + 1) + "/" + (items.Count / 5 + (items.Count % 5 > 0 ? 1 : 0)) + "</color>", "ItemText");
        // The left and right halves of the header act as previous and next page. Their results are
        // not bounded here; the clamp after the close button corrects them.
        if (items.Count > 5)
        {
            Drawing.DrawTexture(221, 100, GuiInterface.Textures[142]);
            Drawing.DrawTexture(281, 100, GuiInterface.Textures[143]);
            if (GUI.Button(new Rect(0 + 40, 0 + 100, 211, 50), string.Empty, "ItemText"))
            {
                ListIndex--;
            }
            if (GUI.Button(new Rect(0 + 271, 0 + 100, 171, 50), string.Empty, "ItemText"))
            {
                ListIndex++;
            }
        }

        // The close button appears only on a location or after a battle. Emptying
        // GuiInterface.CurrentTab closes the panel.
        if (StartGame.Player1.Status == Player.BasicStatus.OnLocation || StartGame.Player1.Status == Player.BasicStatus.AfterBattle)
        {
            if (GUI.Button(new Rect(443, 110, 26, 24), "X", "QuestionButton"))
            {
                GuiInterface.CurrentTab = string.Empty;
            }
        }
        if (ShopInterface.helpPage != string.Empty)
        {
            Help.Draw(ShopInterface.helpPage, 523, 100);
        }

        // If the page has no rows left, for example after a sale or a next click past the end,
        // step back one page. Then clamp to 0, which also covers an empty list and a previous
        // click on the first page.
        if (ShopInterface.items.Count - 5 * ShopInterface.ListIndex <= 0) ShopInterface.ListIndex--;
        if (ShopInterface.ListIndex < 0) ShopInterface.ListIndex = 0;

        DrawEquipmentElements();
    }

    /// <summary>
    /// Draws the current page's rows, acts on a clicked row, and draws each row's icon, preview,
    /// name and tooltip.
    /// </summary>
    private static void DrawEquipmentElements()
    {
        int start = 0;
        int end = 0;

        // This picks the index range for the current page. A partial last page uses Count % 5:
        // with 12 items on page 2, the remainder is 2, so rows 10 and 11 are drawn. Any full page
        // takes 5 rows, and a page with no items leaves end at 0.
        if (ShopInterface.items.Count - 5 * ShopInterface.ListIndex < 5 && ShopInterface.items.Count - 5 * ShopInterface.ListIndex > 0)
        {
            start = ShopInterface.ListIndex * 5;
            end = ShopInterface.ListIndex * 5 + ShopInterface.items.Count % 5;
        }
        else if (ShopInterface.items.Count - 5 * ShopInterface.ListIndex >= 5)
        {
            start = ShopInterface.ListIndex * 5;
            end = ShopInterface.ListIndex * 5 + 5;
        }
        
        // An end of 0 means there is nothing to draw on this page.
        if (end > 0)
            for (int i = start; i < end; ++i)
            {
                // Each row is 120 pixels tall from y 140. The row number is the index minus the
                // page offset, so the first item of every page sits at the top.
                if (GUI.Button(new Rect(40, 140 + 120 * (i - 5 * ShopInterface.ListIndex) + 1, 443, 120), string.Empty, "SpecialTapButton"))
                {
                    // Buying needs enough gold at click time. The dialog shows name and price, and
                    // confirming adds a new Item built from the shop item's template, so the shop
                    // stock itself stays unchanged.
                    if (dealTypeTabCurrentIndex == 0)
                    {
                        // The index is copied because the lambda runs later, when the dialog is
                        // confirmed, and the loop variable i is shared by every iteration.
                        int temp = i;

                        if (StartGame.Player1.Gold >= ShopInterface.items[i].Price)
                            DialogBox.AddDialogBox(string.Format("<size=18>" + Localization.GetPhrase("buyDialog") + "</size>", ShopInterface.items[i].Name, ShopInterface.items[i].Price), Localization.GetPhrase("yes").ToUpper(),
                                () =>
                                {
                                    StartGame.Player1.SelfInventory.AddItem(new Item(ShopInterface.items[temp].Template));
                                    StartGame.Player1.Gold -= ShopInterface.items[temp].Price;                                    
                                }, Localization.GetPhrase("no").ToUpper(), null);
                        else
                            DialogBox.AddDialogBox("<size=18>" + Localization.GetPhrase("notEnoughMoney") + "</size>", "OK", null);
                    }
                    // Selling pays Price times Shop.Self.SellK, rounded. For example, a price of
                    // 150 with SellK 0.5 pays 75. The dialog shows Mathf.Round of that product,
                    // and the payment uses Mathf.RoundToInt.
                    if (dealTypeTabCurrentIndex == 1)
                    {
                        int temp = i;
                        DialogBox.AddDialogBox(string.Format("<size=18>" + Localization.GetPhrase("sellDialog") + "</size>", ShopInterface.items[i].Name, Mathf.Round(ShopInterface.items[i].Price * Shop.Self.SellK)), Localization.GetPhrase("yes").ToUpper(),
                            () =>
                            {                                
                                StartGame.Player1.SelfInventory.RemoveItem(ShopInterface.items[temp]);
                                StartGame.Player1.Gold += Mathf.RoundToInt(ShopInterface.items[temp].Price * Shop.Self.SellK);
                                // The sold item leaves the player's inventory, so refiltering
                                // drops it from the list.
                                UpdateInfo();
                            }, Localization.GetPhrase("no").ToUpper(), null);
                    }
                    // Deal tab 2 does one of two things. On the inventory screen (type 1) a click
                    // equips or uses an item; on screen 2 it repairs.
                    if (dealTypeTabCurrentIndex == 2)
                    {
                        if (_type == 1)
                        {
                            if (StartGame.Player1.Status == Player.BasicStatus.OnLocation || StartGame.Player1.Status == Player.BasicStatus.AfterBattle)
                            {
                                // Items with an ItemId of 100 or more are used up on click: each
                                // is removed and its ItemId is passed to DrinkPotion. This happens
                                // only on a location or after a battle.
                                if (ShopInterface.items[i].ItemId >= 100)
                                {
                                    StartGame.Player1.SelfInventory.RemoveItem(ShopInterface.items[i]);
                                    Lobby.self.CurrentLocation.GetPlayer().DrinkPotion(ShopInterface.items[i].ItemId);
                                    // Refilter on the next frame so a used-up potion leaves the list; the rows
                                    // below still read this pass's list.
                                    new UnityTimer.Timer(UpdateInfo, 0f);
                                }
                                else
                                {
                                    // Other items toggle between equipped and unequipped.
                                    if (StartGame.Player1.SelfInventory.CheckItemIsEquipped(ShopInterface.items[i]))
                                    {
                                        StartGame.Player1.SelfInventory.ItemRemove(ShopInterface.items[i]);
                                    }
                                    else
                                    {
                                        StartGame.Player1.SelfInventory.EquipItem(ShopInterface.items[i]);
                                    }

                                    // ChangeWeapon is called on the location's player object after
                                    // the toggle.
                                    Lobby.self.CurrentLocation.GetPlayer().ChangeWeapon();
                                }

                                // On a location the panel closes after the action; after a battle
                                // it stays open.
                                if (StartGame.Player1.Status == Player.BasicStatus.OnLocation)
                                {
                                    GuiInterface.CurrentTab = string.Empty;
                                }
                            }
                            else
                            {
                                if (StartGame.Player1.SelfInventory.CheckItemIsEquipped(ShopInterface.items[i]))
                                {
                                    StartGame.Player1.SelfInventory.ItemRemove(ShopInterface.items[i]);
                                }
                                else
                                {
                                    StartGame.Player1.SelfInventory.EquipItem(ShopInterface.items[i]);
                                }
                            }

                            // The lobby doll is refreshed from the equipped item ids after any use
                            // or toggle on this screen.
                            Lobby.self.Doll.Set(StartGame.Player1.SelfInventory.GetEquppedIDMass());
                        }
                        // Repair applies only on screen 2 and only to an item whose
                        // CurrentDurabilityFactor is below 1. It costs RepairCost, checked at
                        // click time.
                        if (_type == 2 && items[i].CurrentDurabilityFactor() < 1)
                        {
                            if (StartGame.Player1.Gold >= items[i].RepairCost)
                            {
                                int temp = i;
                                DialogBox.AddDialogBox(string.Format("<size=18>" + Localization.GetPhrase("repairDialog") + "</size>", ShopInterface.items[i].Name, ShopInterface.items[i].RepairCost), Localization.GetPhrase("yes").ToUpper(),
                                    () =>
                                    {
                                        StartGame.Player1.Gold -= ShopInterface.items[temp].RepairCost;

                                        // The repair adds 10000 durability. UpdateInfo then
                                        // refilters so the repair list reflects the new
                                        // durability.
                                        ShopInterface.items[temp].AddDurability(10000);
                                        UpdateInfo();
                                    }, Localization.GetPhrase("no").ToUpper(), null);
                            }
                            else
                                DialogBox.AddDialogBox("<size=18>" + Localization.GetPhrase("notEnoughMoney") + "</size>", "OK", null);
                        }
                    }

                    // An upgrade costs UpgradeCost. Confirming raises the level through UpgradeUp
                    // and adds 10000 durability. The refilter removes items that have reached the
                    // upgrade cap.
                    if (dealTypeTabCurrentIndex == 3)
                    {
                        if (StartGame.Player1.Gold >= ShopInterface.items[i].UpgradeCost)
                        {
                            int temp = i;
                            DialogBox.AddDialogBox(string.Format("<size=18>" + Localization.GetPhrase("upgradeDialog") + "</size>", ShopInterface.items[i].Name, ShopInterface.items[i].UpgradeCost), Localization.GetPhrase("yes").ToUpper(),
                                () =>
                                {
                                    StartGame.Player1.Gold -= ShopInterface.items[temp].UpgradeCost;
                                    
                                    ShopInterface.items[temp].UpgradeUp();
                                    ShopInterface.items[temp].AddDurability(10000);
                                    UpdateInfo();
                                }, Localization.GetPhrase("no").ToUpper(), null);
                        }
                        else
                            DialogBox.AddDialogBox("<size=18>" + Localization.GetPhrase("notEnoughMoney") + "</size>", "OK", null);
                    }
                }

                // The slot icon is chosen by converting the item's Bodypart into an index of
                // GuiInterface.ItemTypeTextures.
                Drawing.DrawTexture(365, 140 + 120 * (i - 5 * ShopInterface.ListIndex) + 5 + 20, GuiInterface.ItemTypeTextures[ItemTemplate.ItemBodypart.UnConverter(ShopInterface.items[i].Bodypart)]);

                string path = ShopInterface.items[i].VisualObjectPath;

                // A final R or L is dropped from paths longer than one character, so paths that
                // differ only in that letter share one preview texture.
                if (path.Length > 1)
                {
                    if (path[path.Length - 1] == 'R' || path[path.Length - 1] == 'L')
                    {
                        path = path.Substring(0, path.Length - 1);
                    }
                }
                
                GUI.Label(new Rect(55, 140 + 120 * (i - 5 * ShopInterface.ListIndex) + 5, 110, 110), GuiInterface.GetItemPrewievTexture(path));

                // On the player-item tabs, equipped rows get a marker texture over the preview's
                // top-left corner.
                if (dealTypeTabCurrentIndex == 2 || dealTypeTabCurrentIndex == 3)
                {
                    if (StartGame.Player1.SelfInventory.CheckItemIsEquipped(ShopInterface.items[i]))
                    {                        
                        GUI.Label(new Rect(50, 140 + 120 * (i - 5 * ShopInterface.ListIndex) + 5, 42, 43), GuiInterface.Textures[163]);
                    }
                }

                GUI.Label(new Rect(170, 140 + 120 * (i - 5 * ShopInterface.ListIndex) + 5, 310, 120), "<size=15><color=#dab876>" + ShopInterface.items[i].Name + "</color></size>", "ItemText");
                // The tooltip origin sits 70 pixels left of the row and 85 pixels below its top.
                // EquipmentTooltipText adds its own fixed offsets to this.
                EquipmentTooltipText(-70, 140 + 120 * (i - 5 * ShopInterface.ListIndex) + 15 - 100, ShopInterface.items[i]);
            }
    }

    /// <summary>
    /// Screen type from the last Draw call: 0 buy and sell, 2 repair and upgrade, other values the
    /// player's items.
    /// </summary>
    private static int _type;
    /// <summary>
    /// Draws one comparison arrow between the equipped item's stat and this item's stat, and
    /// nothing when they are equal. If the equipped value is larger it uses texture 140, and if
    /// smaller texture 139. With revers set, as for costs and weight, the two textures swap and are
    /// drawn flipped vertically.
    /// </summary>
    private static void DrawArrow(int x, int y, int equppedItemParam, int currentItemParam, bool revers)
    {
        if (equppedItemParam > currentItemParam)
        {
            if (!revers)
                Drawing.DrawTexture(x, y, GuiInterface.Textures[140]);
            else
            {
                // A negative height with y moved down by 12 draws the 12-pixel texture upside down
                // in the same spot.
                GUI.DrawTexture(new Rect(x, y + 12, 19, -12), GuiInterface.Textures[139]);
            }
        }
        else if (equppedItemParam < currentItemParam)
        {
            if (!revers)
                Drawing.DrawTexture(x, y, GuiInterface.Textures[139]);
            else
            {
                GUI.DrawTexture(new Rect(x, y + 12, 19, -12), GuiInterface.Textures[140]);
            }
        }
    }
    /// <summary>
    /// Draws the stat lines for the item's category, its price for the active deal, then weight,
    /// durability and quantity. Where it can, each value is compared with the item equipped in the
    /// same body slot.
    /// </summary>
    private static void EquipmentTooltipText(int x, int y, Item item)
    {
        if (item.Type1 == ItemTemplate.ItemBasicType.UsedItem)
        {
            // Consumables show their description instead of stat lines.
            GUI.Label(new Rect(0 + x + 250 - 10, 0 + y + 175 - 18 - 18 - 18 - 18 , 200, 70), "<size=14><color=#386db4>" + item.Description + "</color></size>", "LeftText");
        }

        if (item.Type1 == ItemTemplate.ItemBasicType.Weapon)
        {
            // Stat rows are 18 pixels apart. Labels are left-aligned at x plus 240, and values are
            // right-aligned in a 585-wide box starting at x minus 190.
            GUI.Label(new Rect(0 + x + 250 - 10, 0 + y + 175 - 18 - 18 - 18 - 18 , 200, 30), "<size=14><color=#386db4>" + Localization.GetPhrase("dmg")+":</color></size>", "LeftText");
            GUI.Label(new Rect(0 + x - 190, 0 + y + 175 - 18 - 18 - 18 - 18, 585, 30), "<size=15>"+item.DamageToString()+"</size>", "RightText");
            // Average damage and speed are cast to int before comparing, so fractions are ignored.
            // For example, speeds 1.2 and 1.8 both become 1 and show no arrow.
            DrawArrow(0 + x + 250 - 10 + 155, 0 + y + 116, (int)(StartGame.Player1.SelfInventory.GetEquppedItemBySlots(item.Bodypart).AverageDamage()), (int)item.AverageDamage(), false);

            GUI.Label(new Rect(0 + x + 250 - 10, 0 + y + 175 - 18 - 18 - 18, 200, 30), "<size=14><color=#386db4>" + Localization.GetPhrase("spcost")+":</color></size>", "LeftText");
            GUI.Label(new Rect(0 + x - 190, 0 + y + 175 - 18 - 18 - 18, 585, 30), "<size=15>" + item.SPCost() + "</size>", "RightText");
            // SP cost passes revers true, so a lower cost than the equipped item's gets the
            // swapped arrow.
            DrawArrow(0 + x + 250 - 10 + 155, 0 + y + 116 + 18, StartGame.Player1.SelfInventory.GetEquppedItemBySlots(item.Bodypart).SPCost(), item.SPCost(), true);

            GUI.Label(new Rect(0 + x + 250 - 10, 0 + y + 175 - 18 - 18, 200, 30), "<size=14><color=#386db4>" + Localization.GetPhrase("attack")+":</color></size>", "LeftText");
            // A positive attack gets a "+" prefix; zero and negative values print as they are.
            GUI.Label(new Rect(0 + x - 190, 0 + y + 175 - 18 - 18, 585, 30), "<size=15>" + (item.Attack() > 0 ? "+" : string.Empty) + item.Attack() + "</size>", "RightText");
            DrawArrow(0 + x + 250 - 10 + 155, 0 + y + 116 + 18 + 18, StartGame.Player1.SelfInventory.GetEquppedItemBySlots(item.Bodypart).Attack(), item.Attack(), false);

            GUI.Label(new Rect(0 + x + 250 - 10, 0 + y + 175 - 18, 200, 30), "<size=14><color=#386db4>" + Localization.GetPhrase("speed")+":</color></size>", "LeftText");
            // Speed prints with up to two decimals.
            GUI.Label(new Rect(0 + x - 190, 0 + y + 175 - 18, 585, 30), "<size=15>" + item.Speed.ToString("0.##") + "</size>", "RightText");
            DrawArrow(0 + x + 250 - 10 + 155, 0 + y + 116 + 18 + 18 + 18, (int)StartGame.Player1.SelfInventory.GetEquppedItemBySlots(item.Bodypart).Speed, (int)item.Speed, false);
        }
        if (item.Type1 == ItemTemplate.ItemBasicType.Armor)
        {
            GUI.Label(new Rect(0 + x + 250 - 10, 0 + y + 175 - 18 - 18 - 18 - 18, 200, 30), "<size=14><color=#386db4>" + Localization.GetPhrase("dmgabsorb")+":</color></size>", "LeftText");
            GUI.Label(new Rect(0 + x - 190, 0 + y + 175 - 18 - 18 - 18 - 18, 585, 30), "<size=15>" + item.DamageAbsorption + "</size>", "RightText");
            DrawArrow(0 + x + 250 - 10 + 155, 0 + y + 116, StartGame.Player1.SelfInventory.GetEquppedItemBySlots(item.Bodypart).DamageAbsorption, item.DamageAbsorption, false);
        }
        if (item.Type1 == ItemTemplate.ItemBasicType.Shield)
        {
            GUI.Label(new Rect(0 + x + 250 - 10, 0 + y + 175 - 18 - 18 - 18 - 18, 200, 30), "<size=14><color=#386db4>" + Localization.GetPhrase("defence")+":</color></size>", "LeftText");
            GUI.Label(new Rect(0 + x - 190, 0 + y + 175 - 18 - 18 - 18 - 18, 585, 30), "<size=15>" + item.Defence() + "</size>", "RightText");
            DrawArrow(0 + x + 250 - 10 + 155, 0 + y + 116, StartGame.Player1.SelfInventory.GetEquppedItemBySlots(item.Bodypart).Defence(), item.Defence(), false);
        }
        
        // On the buy tab the price turns red when it exceeds the player's gold.
        if (dealTypeTabCurrentIndex == 0)
        {
            if (item.Price <= StartGame.Player1.Gold)
                GUI.Label(new Rect(0 + x - 30 - 20, 0 + y + 70 + 30 + 30, 585, 30), "<color=#dab876><size=20>" + item.Price + " g</size></color>", "RightText");
            else
                GUI.Label(new Rect(0 + x - 30 - 20, 0 + y + 70 + 30 + 30, 585, 30), "<color=red><size=20>" + item.Price + " g</size></color>", "RightText");
        }
        // The sell tab shows the same rounded sale price as the sell dialog.
        if (dealTypeTabCurrentIndex == 1)
        {
            GUI.Label(new Rect(0 + x - 30 - 20, 0 + y + 70 + 30 + 30, 585, 30), "<color=#dab876><size=20>" + Mathf.Round(item.Price * Shop.Self.SellK) + " g</size></color>", "RightText");
        }
        // The repair cost appears only under the same rule as a repair click: screen 2 and
        // durability factor below 1.
        if (dealTypeTabCurrentIndex == 2 && _type == 2 && item.CurrentDurabilityFactor() < 1)
        {
            if (item.RepairCost <= StartGame.Player1.Gold)
                GUI.Label(new Rect(0 + x - 30 - 20, 0 + y + 70 + 30 + 30, 585, 30), "<color=#dab876><size=20>" + item.RepairCost + " g</size></color>", "RightText");
            else
                GUI.Label(new Rect(0 + x - 30 - 20, 0 + y + 70 + 30 + 30, 585, 30), "<color=red><size=20>" + item.RepairCost + " g</size></color>", "RightText");
        }
        // The upgrade cost appears on screen 2's upgrade tab, turning red when the player cannot
        // afford it.
        if (dealTypeTabCurrentIndex == 3 && _type == 2)
        {
            if (item.UpgradeCost <= StartGame.Player1.Gold)
                GUI.Label(new Rect(0 + x - 30 - 20, 0 + y + 70 + 30 + 30, 585, 30), "<color=#dab876><size=20>" + item.UpgradeCost + " g</size></color>", "RightText");
            else
                GUI.Label(new Rect(0 + x - 30 - 20, 0 + y + 70 + 30 + 30, 585, 30), "<color=red><size=20>" + item.UpgradeCost + " g</size></color>", "RightText");
        }

        // Weight is shown for every item. The weight arrow is skipped for consumables and is
        // reversed, so a lighter item gets the swapped arrow.
        GUI.Label(new Rect(0 + x - 30 - 20 - 10, 0 + y + 175 - 18 - 18 - 18 - 18, 585, 30), "<size=13>" + Localization.GetPhrase("weight")+": " + item.Weight.ToString() + "</size>", "RightText");
        if (item.Type1 != ItemTemplate.ItemBasicType.UsedItem) DrawArrow(0 + x + 250 - 10 + 155 + 135, 0 + y + 116, StartGame.Player1.SelfInventory.GetEquppedItemBySlots(item.Bodypart).Weight, item.Weight, true);
        // Durability is shown only for items with a positive Durability. The current value turns
        // red when BadDurabilityFactor is below 1.
        if (item.Durability > 0)
        {
            DrawArrow(0 + x + 250 - 10 + 155 + 135, 0 + y + 116 + 18 + 18 + 18 + 18, StartGame.Player1.SelfInventory.GetEquppedItemBySlots(item.Bodypart).Durability, item.Durability, false);
            if (item.BadDurabilityFactor() >= 1)
                GUI.Label(new Rect(0 + x - 30 - 20 -5, 0 + y + 70 + 180 - 75, 585, 30), "<size=13>" + Localization.GetPhrase("durability")+": " + item.CurrentDurability + "/" + item.Durability + "</size>", "RightText");
            else
                GUI.Label(new Rect(0 + x - 30 - 20 - 5, 0 + y + 70 + 180 - 75, 585, 30), "<size=13>" + Localization.GetPhrase("durability")+": <color=red>" + item.CurrentDurability + "</color>/" + item.Durability + "</size>", "RightText");
        }
        // Quantity appears for items with an ItemId of 100 or more when more than one is held. It
        // uses the same rectangle as the durability line.
        if (item.ItemId >= 100 && item.Quantity > 1)
        {
            GUI.Label(new Rect(0 + x - 30 - 20 - 5, 0 + y + 70 + 180 - 75, 585, 30), "<size=13>" + Localization.GetPhrase("quantity")+": " + item.Quantity + "</size>", "RightText");
        }
    }
}
