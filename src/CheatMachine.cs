using UnityEngine;

/// <summary>
/// Developer console: the BackQuote key opens and closes it, and it shows log 2.
/// </summary>
public class CheatMachine {
	private static bool open;

	public static void Update() {
		if (Input.GetKeyDown(KeyCode.BackQuote)) open = !open;
	}

	public static void OnGUI() {
		if (open) GUI.Box(new Rect(0, Screen.height / 2, Screen.width, Screen.height / 2), ChatStrings.logString[2].Text);
	}
}
