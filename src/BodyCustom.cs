using UnityEngine;

/// <summary>
/// The body's constitution: Scales holds one factor per bone of Bones, applied (baked) on the next
/// Update after StartBake is set.
/// </summary>
public class BodyCustom : MonoBehaviour {
	static string[] Bones = new string[] {"Bn_Head01", "BRoot_SpA01", "Bn_SpC01", "Bn_L_Arm_A01", "Bn_R_Arm_A01", "Bn_L_Thigh01", "Bn_R_Thigh01"};

	public float[] Scales = new float[] {1, 1, 1, 1, 1, 1, 1};
	public bool StartBake;

	public void Set(float[] scales) {
		Scales = scales;
		StartBake = true;
	}

	public void UnBake() {
		Bake(new float[] {1, 1, 1, 1, 1, 1, 1});
	}

	void Update() {
		if (StartBake) {
			StartBake = false;
			Bake(Scales);
		}
	}

	void Bake(float[] scales) {
		foreach (Transform bone in GetComponentsInChildren<Transform>(true)) {
			int i = System.Array.IndexOf(Bones, bone.name);
			if (i >= 0 && i < scales.Length) bone.localScale = Vector3.one * scales[i];
		}
	}
}
