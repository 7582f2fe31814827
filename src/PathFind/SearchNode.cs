namespace PathFind {
/// <summary>
/// A step of a found path: next is the step it was reached from, nextListElem links MinHeap's list.
/// </summary>
public class SearchNode {
	public Point3D position;
	public int cost;
	public int pathCost;
	public SearchNode next;
	public SearchNode nextListElem;

	public SearchNode(Point3D position, int cost, int pathCost, SearchNode next) {
		this.position = position;
		this.cost = cost;
		this.pathCost = pathCost;
		this.next = next;
	}
}
}
