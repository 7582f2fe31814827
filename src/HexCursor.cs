/*
 * Moves a marker onto the hex cell under the mouse and drives the shared action menu. Unless the
 * player is on a location, on turn and outside the battle inventory tab, it parks itself and
 * closes the menu. While the menu is open, it only keeps the menu pinned above the chosen cell.
 * Otherwise it raycasts from the mouse, snaps the hit to a cell, sets the menu's cell and type,
 * and turns blue on or next to the player's cell, opening the menu there on mouse release.
 */
using UnityEngine;

public class HexCursor : MonoBehaviour {
	public Camera Camera0;
	public static HexCursor Self;
	Transform thisTransform;
	Vector3 tempVector;
	
	void Start () {
		thisTransform=transform;
		Self=this;
	}
	
	void Update () {
		if (StartGame.Player1.Status!=Player.BasicStatus.OnLocation || !StartGame.Player1.YouTurn || GuiInterface.CurrentTab=="BattleInventory"){
			thisTransform.position=Vector3.one*-10;
            ActionMenu.ActionMenu0.Enable=false;
			return;
		}
		if (ActionMenu.ActionMenu0.Enable){
			// Height above the cell goes from 3 at currentCameraPos 0 to 0.8 at 1.
			ActionMenu.ActionMenu0.Set(Camera0.WorldToScreenPoint(tempVector+Vector3.up*Mathf.Lerp(3f,0.8f,MouseMove.currentCameraPos)));
			
			if (Mouse.isMouseButtonUp){
				
			}
		} else {
			RaycastHit Hit;
			Ray TRay=Camera0.ScreenPointToRay(new Vector3(Input.mousePosition.x,Input.mousePosition.y,-10f));
			Physics.Raycast(TRay, out Hit, 10000);
			if (Hit.transform){					
				bool leadingToGrid=ConvertCoords.LeadingToHexGrid(Hit.point, Lobby.self.CurrentLocation.SizeX, Lobby.self.CurrentLocation.SizeY, out tempVector);
				Vector2i cellCoord=(Vector2i)ConvertCoords.ConvertWorldHexCoordToCatresianCoord(new Vector2(Hit.point.x, Hit.point.z));

				// Cell centres come back with y 0; this lifts the marker just above that.
				tempVector.y=0.02f;
                ActionMenu.ActionMenu0.HexCoord=cellCoord;
				if (leadingToGrid){
					ActionMenu.ActionMenu0.Type=Lobby.self.CurrentLocation.GetTypeForAvailableCellActions(cellCoord);
				}
				else {
					ActionMenu.ActionMenu0.Type=ActionMenu.MenuType.OnObstacles;
				}
				if (Lobby.self.CurrentLocation.GetPlayer()!=null){
					if (cellCoord.IsHexNeighbor(Lobby.self.CurrentLocation.GetPlayer().Coord) || cellCoord== Lobby.self.CurrentLocation.GetPlayer().Coord){
						renderer.material.color=new Color(0,0,1,1);
						if (Mouse.isMouseButtonUp){
							ActionMenu.ActionMenu0.Set(Camera0.WorldToScreenPoint(tempVector+Vector3.up*Mathf.Lerp(3f,0.8f,MouseMove.currentCameraPos)));
                            ActionMenu.ActionMenu0.Enable=true;
							if (ActionMenu.ActionMenu0.Type== ActionMenu.MenuType.OnEnemy){
								Location.VisualPlayer tempOther=Lobby.self.CurrentLocation.GetVisualPlayerFromCoord(ActionMenu.ActionMenu0.HexCoord);
								if (tempOther!=null)
									for (int j=0; j<6;j++)
										ActionMenu.attackMass[j]=Mathf.Max(5,Mathf.Min(95,StartGame.Player1.Attack-tempOther.Player.GetDefence(j, Mathf.Abs(tempOther.Angle-Lobby.self.CurrentLocation.Players[0].Coord.HexAngle(ActionMenu.ActionMenu0.HexCoord, Lobby.self.CurrentLocation.Players[0].Coord.x)))));
							}
						} 
					} else renderer.material.color=new Color(1,0,0,1);
				}
				thisTransform.position=tempVector;
			}
		}
	}
}
