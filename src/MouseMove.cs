using UnityEngine;

/// <summary>
/// On a location the mouse wheel moves the camera between far (0) and near (1).
/// </summary>
public class MouseMove : MonoBehaviour {
	public static float currentCameraPos;

	void Update() {
		if (StartGame.Player1.Status == Player.BasicStatus.OnLocation || StartGame.Player1.Status == Player.BasicStatus.AfterBattle) {
			currentCameraPos = Mathf.Clamp01(currentCameraPos + Input.GetAxis("Mouse ScrollWheel"));
		}
	}
}
