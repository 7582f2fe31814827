/*
 * Draws the title screen with three save slots. An empty slot offers a new game, and a filled one
 * offers continue or delete. StartGame.Slot is set before CreateChar or Load is called, so those
 * calls act on the chosen slot. Layout offsets shrink with screen height so the menu moves up on
 * screens shorter than 1080 pixels.
 */
using UnityEngine;

public class MainScreen
{
	public MainScreen()
	{
	}

	public static void Draw()
	{
		// These offsets grow as the screen gets shorter. At a height of 720, diff is 200 - 133 =
		// 67 and diff2 is 500 - 333 = 167, which puts the first slot button at y 310 instead of
		// 477.
		int diff = 200 - (int)(200f * (Screen.height / 1080f));
		int diff2 = 500 - (int)(500f * (Screen.height / 1080f));

		Drawing.DrawTexture(Screen.width / 2 - 960, 0 - diff, GuiInterface.Textures[63]);

		// The banner shrinks only on screens narrower than 1504 pixels. At a width of 1280, the
		// scale is about 0.85, and the banner stays centred.
		float scale = Screen.width < 1504 ? Screen.width / 1504f : 1f;

		GUI.DrawTexture(new Rect(Screen.width / 2 - 752 * scale, 153 - diff, 1487 * scale, 172 * scale), GuiInterface.Textures[78]);

		// An empty name means the slot holds no character. Slots are stacked 80 pixels apart, and
		// the three blocks differ only in index and key.
		if(string.IsNullOrEmpty(StartGame.Names[0])) {
			if(GUI.Button(new Rect(Screen.width / 2 - 165, 707 - diff2 - 230, 331, 56), "<color=#dab876>" + Localization.GetPhrase("newgame") + "</color>")) {
				StartGame.Slot = 0;
				GuiInterface.CreateChar();
			}
		} else {
			if(GUI.Button(new Rect(Screen.width / 2 - 165, 707 - diff2 - 230, 331, 56), "<color=#dab876>" + Localization.GetPhrase("continue").ToUpper() + StartGame.Names[0] + "</color>")) {
				StartGame.Slot = 0;
				// The status is set before Load is called.
				StartGame.Player1.Status = Player.BasicStatus.InTown;
				StartGame.Player1.Load();
			}
			// The delete button sits 20 pixels to the right of the 331-pixel slot button.
			if(GUI.Button(new Rect(Screen.width / 2 + 165 + 20, 707 - diff2 - 230, 100, 56), "<color=#dab876>Del.</color>", "MiniButton")) {
				// The deletion runs only when OK is pressed. It removes the slot's PlayerPrefs key
				// and then refreshes Names, so the next frame shows the slot as empty.
				DialogBox.AddDialogBox("<size=18>" + Localization.GetPhrase("delDialog") + "</size>", "OK", () => {
					PlayerPrefs.DeleteKey("slot0");
					StartGame.Self.UpdateNames();
				}, Localization.GetPhrase("cancel"), null, 5);
			}
		}

		if(string.IsNullOrEmpty(StartGame.Names[1])) {
			if(GUI.Button(new Rect(Screen.width / 2 - 165, 707 - diff2 - 230 + 80, 331, 56), "<color=#dab876>" + Localization.GetPhrase("newgame") + "</color>")) {
				StartGame.Slot = 1;
				GuiInterface.CreateChar();
			}
		} else {
			if(GUI.Button(new Rect(Screen.width / 2 - 165, 707 - diff2 - 230 + 80, 331, 56), "<color=#dab876>" + Localization.GetPhrase("continue").ToUpper() + StartGame.Names[1] + "</color>")) {
				StartGame.Slot = 1;
				StartGame.Player1.Status = Player.BasicStatus.InTown;
				StartGame.Player1.Load();
			}
			if(GUI.Button(new Rect(Screen.width / 2 + 165 + 20, 707 - diff2 - 230 + 80, 100, 56), "<color=#dab876>Del.</color>", "MiniButton")) {
				DialogBox.AddDialogBox("<size=18>" + Localization.GetPhrase("delDialog") + "</size>", "OK", () => {
					PlayerPrefs.DeleteKey("slot1");
					StartGame.Self.UpdateNames();
				}, Localization.GetPhrase("cancel"), null, 5);
			}
		}

		if(string.IsNullOrEmpty(StartGame.Names[2])) {
			if(GUI.Button(new Rect(Screen.width / 2 - 165, 707 - diff2 - 230 + 80 + 80, 331, 56), "<color=#dab876>" + Localization.GetPhrase("newgame") + "</color>")) {
				StartGame.Slot = 2;
				GuiInterface.CreateChar();
			}
		} else {
			if(GUI.Button(new Rect(Screen.width / 2 - 165, 707 - diff2 - 230 + 80 + 80, 331, 56), "<color=#dab876>" + Localization.GetPhrase("continue").ToUpper() + StartGame.Names[2] + "</color>")) {
				StartGame.Slot = 2;
				StartGame.Player1.Status = Player.BasicStatus.InTown;
				StartGame.Player1.Load();
			}
			if(GUI.Button(new Rect(Screen.width / 2 + 165 + 20, 707 - diff2 - 230 + 80 + 80, 100, 56), "<color=#dab876>Del.</color>", "MiniButton")) {
				DialogBox.AddDialogBox("<size=18>" + Localization.GetPhrase("delDialog") + "</size>", "OK", () => {
					PlayerPrefs.DeleteKey("slot2");
					StartGame.Self.UpdateNames();
				}, Localization.GetPhrase("cancel"), null, 5);
			}
		}

		GUI.Label(new Rect(5, 5, 110, 30), "v1.0.0.140415");
	}

	static System.Action OKc;
	static System.Action Cancelc;
	static System.Action LoginCan;
}
