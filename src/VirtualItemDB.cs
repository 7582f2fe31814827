using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item templates by id, read from Resources/Items.txt, one item a line in ItemTemplate's keys.
/// </summary>
public class VirtualItemDB {
	private static SortedDictionary<int, ItemTemplate> items = new SortedDictionary<int, ItemTemplate>();

	public static void LoadItemDB() {
		items.Clear();
		// Id -2 is an empty slot: bare hands or no armour.
		items.Add(-2, new ItemTemplate("none", -2, ItemTemplate.ItemBodypart.None, 0, 0, -1, ItemTemplate.ItemBasicType.None));
		TextAsset text = Resources.Load("Items") as TextAsset;
		foreach (string line in text.text.Split('\n')) {
			if (line.Trim().Length > 0) {
				ItemTemplate template = new ItemTemplate(new MyUtils.PushString(line.Trim()));
				items[template.ItemID] = template;
			}
		}
	}

	public static ItemTemplate GetItem(int id) {
		return items[id];
	}

	public static IEnumerable<ItemTemplate> GetItems() {
		return items.Values;
	}
}
