using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queue of modal dialogs; only the first one is drawn, and while any is queued the rest of the GUI
/// is disabled. A size unit is 96 px, and the dialog is centred on the screen.
/// </summary>
public class DialogBox {
	private static Queue<DialogBox> boxes = new Queue<DialogBox>();

	private string text;
	private string button1;
	private Action action1;
	private string button2;
	private Action action2;
	private int sizeX;
	private int sizeY;
	private Action<int, int, int, int> draw;

	/// <summary>
	/// draw(x, y, sizeX, sizeY) adds the dialog's own controls; a null button is not shown.
	/// </summary>
	public static void AddDialogBox(string text, string button1, Action action1 = null, string button2 = null, Action action2 = null,
		int sizeX = 4, int sizeY = 2, Action<int, int, int, int> draw = null) {
		boxes.Enqueue(new DialogBox {text = text, button1 = button1, action1 = action1, button2 = button2, action2 = action2,
			sizeX = sizeX, sizeY = sizeY, draw = draw});
	}

	/// <summary>
	/// True when no dialog is queued.
	/// </summary>
	public static bool Check() {
		return boxes.Count == 0;
	}

	public static void Dequeue() {
		if (boxes.Count > 0) boxes.Dequeue();
	}

	public static void DrawPeekBox() {
		if (boxes.Count == 0) return;
		DialogBox box = boxes.Peek();
		GUI.enabled = true;
		int width = box.sizeX * 96;
		int height = box.sizeY * 96;
		int x = (Screen.width - width) / 2;
		int y = (Screen.height - height) / 2;
		GUI.Box(new Rect(x, y, width, height), string.Empty);
		if (!string.IsNullOrEmpty(box.text)) {
			GUI.Label(new Rect(x + 20, y + 20, width - 40, height - 100), box.text, "DialogText");
		}
		if (box.draw != null) {
			box.draw(x, y, box.sizeX, box.sizeY);
		}
		// Each button takes the dialog off the queue before its action runs, so the action may
		// queue the next dialog.
		if (box.button1 != null && GUI.Button(new Rect(x + width / 2 - (box.button2 == null ? 118 : 246), y + height - 70, 236, 60), box.button1)) {
			Dequeue();
			if (box.action1 != null) box.action1();
		}
		if (box.button2 != null && GUI.Button(new Rect(x + width / 2 + 10, y + height - 70, 236, 60), box.button2)) {
			Dequeue();
			if (box.action2 != null) box.action2();
		}
	}
}
