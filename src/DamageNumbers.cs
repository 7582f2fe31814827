using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating texts that rise for two seconds: on the screen, where (0, 0) is the top centre, or above
/// an object. type names the label's style.
/// </summary>
public class DamageNumbers {
	private class Number {
		public Vector2 Position;
		public bool OnObject;
		public Transform Target;
		public string Text;
		public Color Color;
		public int Type;
		public float Born;
	}

	private static List<Number> numbers = new List<Number>();

	public static void AddNumber(float x, float y, string text, Color color, int type) {
		numbers.Add(new Number {Position = new Vector2(x, y), Text = text, Color = color, Type = type, Born = Time.time});
	}

	public static void AddNumber(Transform target, string text, Color color, int type) {
		numbers.Add(new Number {OnObject = true, Target = target, Text = text, Color = color, Type = type, Born = Time.time});
	}

	public static void Draw() {
		// A number lives two seconds, or until the object it follows is gone.
		numbers.RemoveAll(n => Time.time - n.Born > 2f || n.OnObject && n.Target == null);
		foreach (Number n in numbers) {
			Vector2 position = new Vector2(Screen.width / 2 + n.Position.x, n.Position.y + 40);
			if (n.OnObject) {
				Vector3 screen = Camera.main.WorldToScreenPoint(n.Target.position + Vector3.up * 2f);
				position = new Vector2(screen.x, Screen.height - screen.y);
			}
			position.y -= (Time.time - n.Born) * 20f;
			GUI.color = n.Color;
			GUI.Label(new Rect(position.x - 100, position.y, 200, 30), n.Text, "DamageNumber" + n.Type);
			GUI.color = Color.white;
		}
	}
}
