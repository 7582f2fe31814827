/*
 * Runs a best-first search over a hex grid, ordering open SearchNodes by path length plus squared
 * distance to the goal. FindPath swaps its endpoints, so the search grows from the requested end
 * and the returned node sits at the requested start. Each node is built with the node it was
 * reached from.
 */
using UnityEngine;

namespace PathFind {
public static class PathFinder {
	private class Surr {
		public Point3D Point;
		public int Cost;

		public Surr(int x, int y, int z) {
			this.Point = new Point3D(x, y, z);
			// Every non-zero offset costs 1, so pathCost counts steps.
			this.Cost = x * x + y * y + z * z;
			if(this.Cost > 0) this.Cost = 1;
		}
	};

	/// <summary>
	/// Offsets for odd X columns; surrounding1 serves even columns, whose diagonal neighbours lie
	/// one row up instead of down. From (4,5) the even-column steps reach (4,4), (3,5), (5,6),
	/// (3,6), (5,5) and (4,6).
	/// </summary>
	private static Surr[] surrounding0 = {
		new Surr(0, -1, 0), new Surr(-1, 0, 0), new Surr(-1, -1, 0), new Surr(1, -1, 0), new Surr(1, 0, 0), new Surr(0, 1, 0)
	};

	private static Surr[] surrounding1 = {
		new Surr(0, -1, 0), new Surr(-1, 0, 0), new Surr(1, 1, 0), new Surr(-1, 1, 0), new Surr(1, 0, 0), new Surr(0, 1, 0)
	};

	public static SearchNode FindPath(World world, Point3D start, Point3D end) {
		return FindPathReversed(world, end, start);
	}

	private static SearchNode FindPathReversed(World world, Point3D start, Point3D end) {
		var startNode = new SearchNode(start, 0, 0, null);

		var openList = new MinHeap();
		openList.Add(startNode);

		int width = world.Right;
		int height = world.Top;
		int breadth = world.Back;

		// One flag per cell, indexed x + (y + z*height)*width. Cells are marked when queued rather
		// than when expanded, so no cell is queued twice.
		var closedList = new bool[width * height * breadth];
		closedList[start.X + (start.Y + start.Z * height) * width] = true;

		while(openList.HasNext()) {
			var i = openList.ExtractFirst();

			// Stops on a hex neighbour of the goal, one of the six cells the search steps by. The
			// goal node is then added with one extra step, whether or not it is free.
			if(new Vector2i(i.position.X, i.position.Y).IsHexNeighbor(new Vector2i(end.X, end.Y))) {
				return new SearchNode(end, i.cost + 1, i.pathCost + 1, i);
			}

			if(i.position.X % 2 == 0) {
				for(int k = 0; k < surrounding1.Length; k++) {
					var s = surrounding1[k];

					var wrappedPoint = new Point3D(i.position, s.Point);
					var wrappedPointIndex = wrappedPoint.X + (wrappedPoint.Y + wrappedPoint.Z * height) * width;

					// && short-circuits, so closedList is read only for positions that
					// PositionIsFree accepts.
					if(world.PositionIsFree(wrappedPoint) && !closedList[wrappedPointIndex]) {
						closedList[wrappedPointIndex] = true;

						var g = (i.pathCost + s.Cost);
						var f = g + wrappedPoint.GetDistanceSquared(end);

						var node = new SearchNode(wrappedPoint, f, g, i);
						openList.Add(node);
					}
				}
			}
			else {
				foreach(var s in surrounding0) {
					var wrappedPoint = new Point3D(i.position, s.Point);
					var wrappedPointIndex = wrappedPoint.X + (wrappedPoint.Y + wrappedPoint.Z * height) * width;

					if(world.PositionIsFree(wrappedPoint) && !closedList[wrappedPointIndex]) {
						closedList[wrappedPointIndex] = true;

						var g = (i.pathCost + s.Cost);
						var f = g + wrappedPoint.GetDistanceSquared(end);

						var node = new SearchNode(wrappedPoint, f, g, i);
						openList.Add(node);
					}
				}
			}
		}
		// Returns null when no reachable cell lies next to the goal.
		return null;
	}
}
}
