/*
 * Draws a two-tab leaderboard with Unity IMGUI, so Draw must be called on every GUI pass. Tab 0
 * lists names with their ratings and tab 1 lists names with the levels computed in the
 * constructor. CurrentTab is the only state that changes between frames, and clicks on the
 * inactive tab switch it. Each name array runs parallel to its number array, so _elos and _exp
 * must be at least as long as _names and _names2.
 */
using UnityEngine;

public class LadderList
{
	int CurrentTab;

	int[] _elos = new int[0];
	string[] _names = new string[0];

	int[] _exp = new int[0];
	string[] _names2 = new string[0];

	public LadderList()
	{
	}

	/// <summary>
	/// The arrays are stored by reference, so the loop below overwrites the caller's exp array in
	/// place.
	/// </summary>
	public LadderList(int[] elos, string[] names, int[] exp, string[] names2)
	{
		_elos = elos;
		_names = names;

		_exp = exp;
		_names2 = names2;

		for(int i = 0; i < _exp.Length; i++) {
			// This turns raw experience into a level by scaling by 0.05 and raising to 0.64. For
			// example, 2000 becomes 100, then about 19.05, which truncates to 19.
			_exp[i] = (int)System.Math.Max(0d, System.Math.Pow(_exp[i] * 0.05f, 0.64f));
		}
	}

	public void Draw()
	{
		// On the inactive tab, an invisible label-styled button catches the click. The styled tab
		// drawn after it is only visual, and its return value is ignored.
		if(CurrentTab != 0) { // PvP
			if(GUI.Button(new Rect(40, 55+8, 172, 37), "", "label")) {
				CurrentTab = 0;
			}

			GUI.Button(new Rect(40, 55+4, 269, 46), "PvP " + Localization.GetPhrase("rating").ToLower(), "BigTabButton");
		}
		
		if(CurrentTab != 1) { // LVL
			if(GUI.Button(new Rect(308, 55+8, 172, 37), "", "label")) {
				CurrentTab = 1;
			}

			GUI.Button(new Rect(211, 55+4, 269, 46), Localization.GetPhrase("lvl"), "BigTabButton");
		}

		switch(CurrentTab) {
			case 0:
				GUI.Button(new Rect(40, 55, 269, 46), "PvP " + Localization.GetPhrase("rating").ToLower(), "BigTabButtonActive");
				// Texture 141 covers the inactive tab's click area. The tab 1 case draws the same
				// texture flipped horizontally by giving the texture coordinates a width of -1.
				GUI.DrawTexture(new Rect(308, 55+8, 172, 37), GuiInterface.Textures[141]);
				break;
			case 1:
				GUI.Button(new Rect(211, 55, 269, 46), Localization.GetPhrase("lvl"), "BigTabButtonActive");
				GUI.DrawTextureWithTexCoords(new Rect(40, 55+8, 172, 37), GuiInterface.Textures[141], new Rect(0, 0, -1, 1));
				break;
		}

		Drawing.DrawTexture(40, 100, GuiInterface.Textures[144]);
		if(CurrentTab == 0) {
			GUI.Label(new Rect(40, 100, 443, 50), "PvP " + Localization.GetPhrase("rating").ToUpper(), "CreateCharText");
		} else {
			GUI.Label(new Rect(40, 100, 443, 50), Localization.GetPhrase("lvl").ToUpper(), "CreateCharText");
		}

		GUI.DrawTexture(new Rect(40, 145, 443, 5), GuiInterface.Textures[5]);

		if(CurrentTab == 0) {
			for(int i = 0; i < _names.Length; i++) {
				// Rows are drawn bottom-up, so the last entry sits at the top (y 128) ranked 1.
				// With 3 names, i = 0 lands at y 186 and is ranked 3.
				GUI.Label(new Rect(40, 130 + (_names.Length - i - 1) * 29 - 2, 50, 50), (_names.Length - i).ToString() + ".", "CreateCharText4");
				GUI.Label(new Rect(40+60, 130 + (_names.Length - i - 1) * 29 - 2, 443, 50), _names[i], "CreateCharText2");
				GUI.Label(new Rect(40+310, 130 + (_names.Length - i - 1) * 29 - 2, 100, 50), _elos[i].ToString(), "CreateCharText4");
			}
		} else {
			for(int i = 0; i < _names2.Length; i++) {
				GUI.Label(new Rect(40, 130 + (_names2.Length - i - 1) * 29 - 2, 50, 50), (_names2.Length - i).ToString() + ".", "CreateCharText4");
				GUI.Label(new Rect(40+60, 130 + (_names2.Length - i - 1) * 29 - 2, 443, 50), _names2[i], "CreateCharText2");
				GUI.Label(new Rect(40+310, 130 + (_names2.Length - i - 1) * 29 - 2, 100, 50), _exp[i].ToString(), "CreateCharText4");
			}
		}
	}
}
