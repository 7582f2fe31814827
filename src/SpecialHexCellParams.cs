/*
 * Holds one editor hex cell's type and rotation, tinting its material by type and turning it to
 * match. RawHexMapEditor sets these and calls Update, which also runs every frame in edit mode.
 */
using UnityEngine;
using System;
using MyUtils;

[ExecuteInEditMode]

public class SpecialHexCellParams : MonoBehaviour {
	public enum CellType {
		PlayersSpawn1 = 1,
		Empty = 2,
		None = 3,
		PlayersSpawn2 = 4,
		PlayersSpawn3 = 5,
		PlayersSpawn4 = 6,
		Home = 7,

		Enemy1 = 101,
		Enemy2 = 102,
		Enemy3 = 103,
		Twins = 104,
		Average1 = 105,
		Average2 = 106,
		AverageBoss = 107,
		Speed1 = 108,
		SpeedBoss = 109,
		Sadness1 = 110,
		Vit1 = 111,
		VitBoss = 112,
		Nobility1 = 113,
		NobilityBoss = 114,
	}

	public enum CellAngle {
		Angle0 = 0, 
		Angle60 = 60,
		Angle120 = 120, 
		AngleMunus60 = -60,
		AngleMunus120 = -120,
		Angle180 = 180
	}

	public Vector2i HexCoord;
	public CellAngle Angle;
	public CellType Type = CellType.Empty;

	void Start() {
	}
	
	public void Update() {
		PushString data = new PushString(name);
		// Rebuilds HexCoord from the object's "[i:..][j:..]" name; a name without those keys gives
		// 0.
		HexCoord = new Vector2i(data.GetInt("i"), data.GetInt("j"));

		if(Type == CellType.Empty) {
			renderer.material.color = Color.white;
		} else if(Type == CellType.None) {
			renderer.material.color = Color.black;
		} else if(Type == CellType.PlayersSpawn1 || Type == CellType.PlayersSpawn2 || Type == CellType.PlayersSpawn3 || Type == CellType.PlayersSpawn4) {
			renderer.material.color = Color.green;
		} else if(Type == CellType.Home) {
			renderer.material.color = Color.blue;
		} else if((int)Type >= 100) {
			renderer.material.color = Color.red;
		}

		// The angle enum's value is the Y rotation in degrees, and X at 90 lays the hex flat.
		transform.eulerAngles = new Vector3(90, (int)Angle, 0);
	}
}
