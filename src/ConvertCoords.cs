/*
 * Maps grid cells to world positions on a staggered column layout, converts world points back to
 * cells, and snaps world points to cell centres with a bounds check.
 */
using UnityEngine;

public class ConvertCoords {
	static public Vector3 ConvertCatresianCoordToWorldHexCoord(Vector2 coord){
			// Example: cell (3,2) gives x 7.5, z 6-0.75=5.25.
			return new Vector3(coord.x*2.5f,0,coord.y*3f+ (coord.x%2==1?-0.75f:0.75f));
	}
	static public bool LeadingToHexGrid(Vector3 coord, int sizex, int sizey, out Vector3 v){
			Vector3 temp=ConvertWorldHexCoordToCatresianCoord(new Vector2(coord.x, coord.z));
			v=ConvertCatresianCoordToWorldHexCoord(temp);
			// v is set even when this returns false.
			if (temp.x<0 || temp.x>=sizex || temp.y<0 || temp.y>=sizey ) return false; else return true;
	}
	static public Vector2 ConvertWorldHexCoordToCatresianCoord(Vector2 coord){
		return new Vector2(Mathf.RoundToInt(coord.x/2.5f), Mathf.RoundToInt((coord.y-((Mathf.Round(coord.x/2.5f)%2).Equals(1)?-0.75f:0.75f))/3f));
	}
}
