/*
 * Draws a battle action menu of icon buttons anchored at a screen point, and turns a click into an
 * order for the current location's player aimed at the target hex. Callers place it with Set, pick
 * the target and the button set through HexCoord and Type, switch it on through Enable, and call
 * Draw on every GUI pass. Most clicks hide the menu again. The aimed attack instead changes Type
 * to BodyParts, so the next pass shows six body-part targets labelled from the shared static
 * attackMass array.
 */
using UnityEngine;

public class ActionMenu{
	/// <summary>
	/// Anchor in GUI coordinates, with the origin at the top left. Every button rectangle is a
	/// fixed offset from this point.
	/// </summary>
	private int _x;
	private int _y;
	/// <summary>
	/// Target cell handed to Rotate, Move, Run, MoveBack and Attack. The menu reads it and never
	/// changes it.
	/// </summary>
	public Vector2i HexCoord;
	private bool enable;
	public enum MenuType{OnEnemy, OnEmptyCell, OnBackEmptyCell, OnObstacles, BodyParts, OnSelf};
	public MenuType Type;

	/// <summary>
	/// Six percentages indexed like the body-part attack codes 0 to 5. The strong and soul attacks
	/// show their integer average clamped to 5..95: values 40,60,50,30,20,10 sum to 210 and show
	/// 35%, while all zeros show 5%.
	/// </summary>
	public static int[] attackMass = new int[6];

	/// <summary>
	/// Shared instance, created when the class is first used.
	/// </summary>
	public static ActionMenu ActionMenu0 = new ActionMenu();

	public bool Enable{
		get{return enable;}
		set{enable = value;}
	}

	public void Set(int x, int y){
		_x = x;
		_y = y;
	}

	/// <summary>
	/// Converts a bottom-left-origin screen position into the top-left GUI space and shifts the
	/// anchor by 50 on both axes. For example, with a screen height of 1080, (300,200) gives _x=250
	/// and _y=1080-250=830; the fractions are truncated before the shift.
	/// </summary>
	public void Set(Vector2 position){
		_x = (int)position.x - 50;
		_y = Screen.height-((int)position.y+50);
	}

	/// <summary>
	/// Draws nothing while the menu is hidden. Each branch lays out its own buttons, and the
	/// full-screen catcher at the end closes the menu.
	/// </summary>
	public void Draw(){
		if(enable){
			if(Type == MenuType.OnEnemy){
				// Protect turns the player to face HexCoord. The angle comes from HexAngle, which
				// also takes the player's own x coordinate.
				if(GUI.Button(new Rect(_x-49, _y, 98,98), new GUIContent(GuiInterface.Textures[156], Localization.GetPhrase("protect")), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Rotate(Lobby.self.CurrentLocation.GetPlayer().Coord.HexAngle(HexCoord, Lobby.self.CurrentLocation.GetPlayer().Coord.x));
					enable = false;

				}
				// The aimed attack is live only when the right-hand weapon's SP cost fits within
				// current SP. Otherwise a red copy is drawn and its click result is ignored.
				// Choosing it keeps the menu open and swaps to the body-part set.
				if(StartGame.Player1.SelfInventory.GetEquppedItem(Inventory.RHand).SPCost() <= StartGame.Player1.SP){
					if(GUI.Button(new Rect(_x+49, _y, 98,98), new GUIContent(GuiInterface.Textures[157], Localization.GetPhrase("aimingattack")), "ActionButton")){
						Type = MenuType.BodyParts;
					}
				}else{
					GUI.contentColor = Color.red;
					GUI.Button(new Rect(_x+49, _y, 98,98), new GUIContent(GuiInterface.Textures[157], Localization.GetPhrase("aimingattack")), "ActionButton");
					GUI.contentColor = Color.white;
				}

				// The strong attack needs 1.8 times the weapon cost, so a cost of 10 requires at
				// least 18 SP. It sends attack code 10.
				if(StartGame.Player1.SelfInventory.GetEquppedItem(Inventory.RHand).SPCost()*1.8f <= StartGame.Player1.SP){
					if(GUI.Button(new Rect(_x+120, _y+98, 98,98), new GUIContent(GuiInterface.Textures[158], Localization.GetPhrase("strongattack")+ " "+Mathf.Min(95, Mathf.Max(5, (attackMass[0]+attackMass[1]+attackMass[2]+attackMass[3]+attackMass[4]+attackMass[5])/6))+"%"), "ActionButton")){
						Lobby.self.CurrentLocation.GetPlayer().Attack(HexCoord, 10);
					}
				}else{
					GUI.contentColor = Color.red;
					GUI.Button(new Rect(_x+120, _y+98, 98,98), new GUIContent(GuiInterface.Textures[158], Localization.GetPhrase("strongattack")), "ActionButton");
					GUI.contentColor = Color.white;
				}
				
				// Soul destruction appears only once portal 5 is found or Portals.Lvl is above
				// zero. It needs twice the weapon cost in both SP and HP, and sends code 11.
				if(Portals.FoundPortals[5] || Portals.Lvl>0){
					if(StartGame.Player1.SelfInventory.GetEquppedItem(Inventory.RHand).SPCost()*2 <= StartGame.Player1.SP && StartGame.Player1.SelfInventory.GetEquppedItem(Inventory.RHand).SPCost()*2 <= StartGame.Player1.HP){
						if(GUI.Button(new Rect(_x+120, _y+196, 98,98), new GUIContent(GuiInterface.Textures[158], Localization.GetPhrase("souldestruction")+ " "+Mathf.Min(95, Mathf.Max(5, (attackMass[0]+attackMass[1]+attackMass[2]+attackMass[3]+attackMass[4]+attackMass[5])/6))+"%"), "ActionButton")){
							Lobby.self.CurrentLocation.GetPlayer().Attack(HexCoord, 11);
						}
					}else{
						GUI.contentColor = Color.red;
						GUI.Button(new Rect(_x+120, _y+196, 98,98), new GUIContent(GuiInterface.Textures[158], Localization.GetPhrase("souldestruction")), "ActionButton");
						GUI.contentColor = Color.white;
					}
				}
				
			}else if(Type == MenuType.BodyParts){
				// Codes 0 to 5 go to left hand, head, body, right hand, right leg and left leg in
				// turn. The same index picks each label's percentage from attackMass.
				if(GUI.Button(new Rect(_x-120, _y+98, 98, 98), new GUIContent(GuiInterface.Textures[90], Localization.GetPhrase("lhand")+ " "+attackMass[0]+"%"), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Attack(HexCoord, 0);
					enable = false;
				}
				if(GUI.Button(new Rect(_x-49, _y, 98, 98), new GUIContent(GuiInterface.Textures[91], Localization.GetPhrase("head")+ " "+attackMass[1]+"%"), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Attack(HexCoord, 1);
					enable = false;
				}
				if(GUI.Button(new Rect(_x+49, _y, 98, 98), new GUIContent(GuiInterface.Textures[92], Localization.GetPhrase("body")+ " "+attackMass[2]+"%"), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Attack(HexCoord, 2);
					enable = false;
				}
				if(GUI.Button(new Rect(_x+120, _y+98, 98, 98), new GUIContent(GuiInterface.Textures[94], Localization.GetPhrase("rhand")+ " "+attackMass[3]+"%"), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Attack(HexCoord, 3);
					enable = false;
				}
				if(GUI.Button(new Rect(_x+120, _y+196, 98,98), new GUIContent(GuiInterface.Textures[159], Localization.GetPhrase("rleg")+ " "+attackMass[4]+"%"), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Attack(HexCoord, 4);
					enable = false;
				}
				if(GUI.Button(new Rect(_x-120, _y+196, 98,98), new GUIContent(GuiInterface.Textures[93], Localization.GetPhrase("lleg")+ " "+attackMass[5]+"%"), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Attack(HexCoord, 5);
					enable = false;
				}
			}else if(Type == MenuType.OnEmptyCell){
				// On an empty cell the menu offers protect, move and run. Run follows the rule in
				// the comment below.
				if(GUI.Button(new Rect(_x-49, _y, 98,98), new GUIContent(GuiInterface.Textures[156], Localization.GetPhrase("protect")), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Rotate(Lobby.self.CurrentLocation.GetPlayer().Coord.HexAngle(HexCoord, Lobby.self.CurrentLocation.GetPlayer().Coord.x));
					enable = false;
				}
				if(GUI.Button(new Rect(_x+49, _y, 98,98), new GUIContent(GuiInterface.Textures[54], Localization.GetPhrase("move")), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Move(HexCoord);
					enable = false;
				}
				// Running is refused when either leg is injured, as well as when stamina is short.
				if(StartGame.Player1.RunSPCost <= StartGame.Player1.SP && StartGame.Player1.DamagedLimbs[Player.LeftLeg]<=0 && StartGame.Player1.DamagedLimbs[Player.RightLeg]<=0){
					if(GUI.Button(new Rect(_x+120, _y+98, 98,98), new GUIContent(GuiInterface.Textures[155], Localization.GetPhrase("run")), "ActionButton")){
						Lobby.self.CurrentLocation.GetPlayer().Run(HexCoord);
						enable = false;
					}
				}else{
					GUI.contentColor = Color.red;
					GUI.Button(new Rect(_x+120, _y+98, 98,98), new GUIContent(GuiInterface.Textures[155], Localization.GetPhrase("run")), "ActionButton");
					GUI.contentColor = Color.white;

				}
			}else if(Type == MenuType.OnBackEmptyCell){

				// A cell behind the player offers the same three actions plus a retreat button in
				// the lower right, which calls MoveBack.
				if(GUI.Button(new Rect(_x-49, _y, 98,98), new GUIContent(GuiInterface.Textures[156], Localization.GetPhrase("protect")), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Rotate(Lobby.self.CurrentLocation.GetPlayer().Coord.HexAngle(HexCoord, Lobby.self.CurrentLocation.GetPlayer().Coord.x));
					enable = false;
				}
				if(GUI.Button(new Rect(_x+49, _y, 98,98), new GUIContent(GuiInterface.Textures[54], Localization.GetPhrase("move")), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Move(HexCoord);
					enable = false;
				}
				if(StartGame.Player1.RunSPCost <= StartGame.Player1.SP && StartGame.Player1.DamagedLimbs[Player.LeftLeg]<=0 && StartGame.Player1.DamagedLimbs[Player.RightLeg]<=0){
					if(GUI.Button(new Rect(_x+120, _y+98, 98,98), new GUIContent(GuiInterface.Textures[155], Localization.GetPhrase("run")), "ActionButton")){
						Lobby.self.CurrentLocation.GetPlayer().Run(HexCoord);
						enable = false;
					}
				}else{
					GUI.contentColor = Color.red;
					GUI.Button(new Rect(_x+120, _y+98, 98,98), new GUIContent(GuiInterface.Textures[155], Localization.GetPhrase("run")), "ActionButton");
					GUI.contentColor = Color.white;
				}

				if(GUI.Button(new Rect(_x+120, _y+196, 98,98), new GUIContent(GuiInterface.Textures[170], Localization.GetPhrase("retreat")), "ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().MoveBack(HexCoord);
					enable = false;
				}
			}else if(Type == MenuType.OnSelf){
				// Both self actions reset ShopInterface with a different second argument and then
				// switch the GUI to the BattleInventory tab.
				if(GUI.Button(new Rect(_x-49, _y, 98,98), new GUIContent(GuiInterface.Textures[177], Localization.GetPhrase("useitem")), "ActionButton")){
					ShopInterface.Reset(1, 4);
					GuiInterface.CurrentTab = "BattleInventory";
					enable = false;

				}
				if(GUI.Button(new Rect(_x+49, _y, 98,98), new GUIContent(GuiInterface.Textures[178], Localization.GetPhrase("changeweapon")), "ActionButton")){
					ShopInterface.Reset(1, 5);
					GuiInterface.CurrentTab = "BattleInventory";
					enable = false;
				}


			}else{
				// Any other Type, such as OnObstacles, gets only a protect button, placed at the
				// anchor itself rather than offset left.
				if(GUI.Button(new Rect(_x, _y, 98,98), new GUIContent(GuiInterface.Textures[156], Localization.GetPhrase("protect")),"ActionButton")){
					Lobby.self.CurrentLocation.GetPlayer().Rotate(Lobby.self.CurrentLocation.GetPlayer().Coord.HexAngle(HexCoord, Lobby.self.CurrentLocation.GetPlayer().Coord.x));
					enable = false;
				}
			}
			
			// This invisible full-screen button is drawn after the action buttons, so a click that
			// one of them has already taken does not reach it. Any other click hides the menu.
			if(GUI.Button(new Rect(0,0, Screen.width, Screen.height),string.Empty, "label")){
				enable = false;
			}
			

		}
	}


}
