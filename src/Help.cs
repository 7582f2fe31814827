using UnityEngine;

/// <summary>
/// Help pages: "perks" lists the player's perks to buy, any other page shows its phrase.
/// </summary>
public class Help {
	public static void Draw(string page, int x, int y) {
		if (page == "perks") {
			StartGame.Player1.SelfPerks.Draw(x, y);
		} else {
			GUI.Label(new Rect(x, y, 443, 600), Localization.GetPhrase(page), "HelpText");
		}
	}
}
