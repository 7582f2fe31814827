using UnityEngine;

public class Drawing {
	/// <summary>
	/// Draws a texture at its own size with its top left corner at (x, y).
	/// </summary>
	public static void DrawTexture(float x, float y, Texture texture) {
		GUI.DrawTexture(new Rect(x, y, texture.width, texture.height), texture);
	}
}
