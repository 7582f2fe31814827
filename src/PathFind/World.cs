using UnityEngine;

namespace PathFind {
/// <summary>
/// The grid PathFinder searches: one layer of Right x Top cells, each free or blocked.
/// </summary>
public class World {
	private bool[,] blocked;

	public World(Vector2i size) {
		blocked = new bool[size.x, size.y];
	}

	public int Right {
		get { return blocked.GetLength(0); }
	}

	public int Top {
		get { return blocked.GetLength(1); }
	}

	public int Back {
		get { return 1; }
	}

	public void MarkPosition(Vector2i position, bool isBlocked) {
		blocked[position.x, position.y] = isBlocked;
	}

	/// <summary>
	/// Cells off the grid are never free.
	/// </summary>
	public bool PositionIsFree(Point3D position) {
		return position.X >= 0 && position.X < Right && position.Y >= 0 && position.Y < Top && position.Z == 0 &&
			!blocked[position.X, position.Y];
	}
}
}
