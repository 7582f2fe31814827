using UnityEngine;

/// <summary>
/// A hex cell of the map grid: x is the column, y the row within the column.
/// </summary>
public struct Vector2i {
	public int x;
	public int y;

	public static readonly Vector2i Zero = new Vector2i(0, 0);

	public Vector2i(int x, int y) {
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Facing from this cell to target in degrees: 0 is +z, 60 towards +x, one of -120, -60, 0,
	/// 60, 120, 180. x is the column of this cell, whose parity places the half-row offset of
	/// ConvertCoords; the target's column is x plus the column difference.
	/// </summary>
	public int HexAngle(Vector2i target, int x) {
		int toX = x + target.x - this.x;
		float dx = (target.x - this.x) * 2.5f;
		float dz = (target.y - this.y) * 3f + RowOffset(toX) - RowOffset(x);
		int angle = Mathf.RoundToInt(Mathf.Atan2(dx, dz) * Mathf.Rad2Deg / 60f) * 60;
		return angle <= -180 ? angle + 360 : angle;
	}

	public static int HexAngle(Vector2i from, Vector2i to, int x) {
		return from.HexAngle(to, x);
	}

	static float RowOffset(int column) {
		return column % 2 == 1 ? -0.75f : 0.75f;
	}

	/// <summary>
	/// The six neighbours of PathFinder: even columns reach the next row of the columns beside,
	/// odd columns the previous one.
	/// </summary>
	public bool IsHexNeighbor(Vector2i other) {
		int dx = other.x - x;
		int dy = other.y - y;
		if (dx == 0) return dy == 1 || dy == -1;
		if (dx != 1 && dx != -1) return false;
		return dy == 0 || dy == (x % 2 == 0 ? 1 : -1);
	}

	public static bool operator ==(Vector2i a, Vector2i b) {
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Vector2i a, Vector2i b) {
		return !(a == b);
	}

	public static Vector2i operator -(Vector2i a, Vector2i b) {
		return new Vector2i(a.x - b.x, a.y - b.y);
	}

	public static explicit operator Vector2i(Vector2 v) {
		return new Vector2i(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y));
	}

	public override bool Equals(object obj) {
		return obj is Vector2i && this == (Vector2i)obj;
	}

	public override int GetHashCode() {
		return x * 397 ^ y;
	}
}
