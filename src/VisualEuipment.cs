using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the parts of the model named by the equipped items' VisualObjectPath and hides the others;
/// the weapon picks the animation set.
/// </summary>
public class VisualEuipment : MonoBehaviour {
	public void Set(int[] ids) {
		List<string> paths = new List<string>();
		bool twoHanded = false;
		foreach (int id in ids) {
			ItemTemplate template = VirtualItemDB.GetItem(id);
			paths.Add(template.VisualObjectPath);
			if (template.Type2 == ItemTemplate.ItemAdvansedType.TwoHandSword) twoHanded = true;
		}
		foreach (Transform part in GetComponentsInChildren<Transform>(true)) {
			if (part != transform) part.gameObject.SetActive(paths.Contains(part.name));
		}
		BattleScene battleScene = GetComponent<BattleScene>();
		battleScene.SetAnimationType(twoHanded ? BattleScene.AnimationTypes.TwoHandSword : BattleScene.AnimationTypes.OneHandSword);
		battleScene.StartAnimation();
	}
}
