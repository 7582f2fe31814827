using UnityEngine;

/// <summary>
/// This frame's mouse state, read once per frame for the other scripts.
/// </summary>
public class Mouse : MonoBehaviour {
	public static bool isMouseButtonUp;
	public static float curentMousePositionX;
	public static float curentMousePositionY;

	void Update() {
		isMouseButtonUp = Input.GetMouseButtonUp(0);
		curentMousePositionX = Input.mousePosition.x;
		curentMousePositionY = Input.mousePosition.y;
	}
}
