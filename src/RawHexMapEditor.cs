/*
 * Edit-mode tool that spawns a hex cell object under this object for each non-obstacle cell of a
 * grid. The grid is either read from a text mask in Resources/MapMasks or left blank at Sizex by
 * Sizey. Ticking LoadMap or CreateMap in the inspector runs the work on the next Update, which
 * then clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MyUtils;

[ExecuteInEditMode]
public class RawHexMapEditor : MonoBehaviour {
	public bool StartProcessing;
	public bool LoadMap;
	public string SavePath;
	public int Sizex;
	public int Sizey;
	public bool CreateMap;

	GameObject Hex;

	int[] size;
	int[] map;
	List<Vector2i> Obstacles = new List<Vector2i>();

	void Start() {
		Hex = Resources.Load("Enveroment/HexNewSpecial") as GameObject;
	}

	private int Convert2ShortToInt(short one, short two) {
		return (two << 16) | one;
	}

	/// <summary>
	/// Reverses a value whose low 16 bits hold a cell type and high 16 bits an angle: type 101 at
	/// angle -60 is stored as -3932059 and splits back into 101 and -60.
	/// </summary>
	private short[] ConvertIntTo2Short(int number) {
		return new short[]{(short)(number), (short)(number >> 16)};
	}

	/// <summary>
	/// Walks the "grid" record with j varying fastest; zero cells become obstacles, and map and
	/// size are kept for DrawField.
	/// </summary>
	public List<Vector2i> FillObstaclesListTextAssets(string name) {
		List<Vector2i> obst = new List<Vector2i>();
		string mapText = ((TextAsset)Resources.Load("MapMasks/" + name)).text;
		PushString ps = new PushString(mapText);

		map = ps.GetInts("grid");
		size = ps.GetInts("size");
		int n = 0;
		for(int i = 0; i < size[0]; i++) {
			for(int j = 0; j < size[1]; j++) {
				if(map[n] == 0) obst.Add(new Vector2i(i, j));
				n++;
			}
		}
		return obst;
	}

	private void Load() {
		try {
			Clear();
			map = new int[0];
			Obstacles = FillObstaclesListTextAssets(SavePath);
			DrawField();
		}
		catch {}
	}

	private void Create() {
		try {
			Clear();
			Obstacles.Clear();
			map = new int[0];
			size = new int[]{Sizex, Sizey};
			DrawField();
		}
		catch {}
	}

	private void DrawField() {
		int n = 0;
		for(int i = 0; i < size[0]; i++) {
			for(int j = 0; j < size[1]; j++) {
				if(!Obstacles.Contains(new Vector2i(i, j))) {
					GameObject hex = Instantiate(Hex) as GameObject;
					hex.transform.position = ConvertCoords.ConvertCatresianCoordToWorldHexCoord(new Vector2(i, j)) + Vector3.up * 0.1f;
					hex.transform.eulerAngles = new Vector3(90, 0, 0);
					hex.transform.parent = gameObject.transform;
					hex.GetComponent<SpecialHexCellParams>().HexCoord = new Vector2i(i, j);
					// n also counts obstacle cells, so it stays aligned with map. A value of 6, or
					// no entry, keeps the prefab's defaults.
					if((n < map.Length) && (map[n] != 6)) {
						var temp = ConvertIntTo2Short(map[n]);
						hex.GetComponent<SpecialHexCellParams>().Type = (SpecialHexCellParams.CellType)(temp[0]);
						hex.GetComponent<SpecialHexCellParams>().Angle = (SpecialHexCellParams.CellAngle)(temp[1]);
						hex.GetComponent<SpecialHexCellParams>().Update();
					}

					// SpecialHexCellParams.Update reads HexCoord back from this name through
					// PushString.
					hex.name = "[i:" + i + "][j:" + j + "]";
				}
				n++;
			}
		}
	}

	private void Clear() {
		Transform[] objects = gameObject.GetComponentsInChildren<Transform>();
		// Index 0 is this object's own Transform, so only its children are destroyed;
		// DestroyImmediate is used because Destroy does not work in edit mode.
		for (int i = 1; i < objects.Length; i++) {
			DestroyImmediate(objects[i].gameObject);
		}
	}

	void Update() {
		if(LoadMap) {
			Load();
			LoadMap = false;
		}

		if(CreateMap) {
			Create();
			CreateMap = false;
		}
	}
}
