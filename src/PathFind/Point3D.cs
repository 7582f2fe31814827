namespace PathFind {
public class Point3D {
	public int X;
	public int Y;
	public int Z;

	public Point3D(int x, int y, int z) {
		X = x;
		Y = y;
		Z = z;
	}

	/// <summary>
	/// The sum of a point and an offset.
	/// </summary>
	public Point3D(Point3D point, Point3D offset) : this(point.X + offset.X, point.Y + offset.Y, point.Z + offset.Z) {
	}

	public int GetDistanceSquared(Point3D point) {
		int dx = X - point.X;
		int dy = Y - point.Y;
		int dz = Z - point.Z;
		return dx * dx + dy * dy + dz * dz;
	}
}
}
