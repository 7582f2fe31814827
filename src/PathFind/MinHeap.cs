/*
 * A cost-sorted singly linked list serving as the path search's priority queue. Callers must check
 * HasNext before ExtractFirst, which reads through the head.
 */
using UnityEngine;

namespace PathFind {
public class MinHeap {
	private SearchNode listHead;

	public MinHeap(){}

	public bool HasNext() {
		return listHead != null;
	}

	public void Add(SearchNode item) {
		if(listHead == null) {
			listHead = item;
		} else {
			if(item.cost <= listHead.cost) {
				item.nextListElem = listHead;
				listHead = item;
			} else {
				var tmp = listHead;
				// Stops before the first node costing at least as much, so an item goes ahead of
				// nodes with equal cost.
				while(tmp.nextListElem != null && tmp.nextListElem.cost < item.cost) {
					tmp = tmp.nextListElem;
				}
				item.nextListElem = tmp.nextListElem;
				tmp.nextListElem = item;
			}
		}
	}

	public SearchNode ExtractFirst() {
		var result = listHead;
		listHead = listHead.nextListElem;
		return result;
	}
}
}
