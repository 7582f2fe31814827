/*
 * Tracks which of seven portal maps the player has found, using parallel static arrays for map
 * names, Russian and English display names and gold rewards. AddPortalIfThere pays a portal's
 * reward on its first visit and shows the message for the new count. The seventh portal raises
 * Lvl, sets Chaos and clears the flags, and confirming its dialog stops the location, saves and
 * replaces the player.
 */
using System;
using UnityEngine;

public class Portals {
	public static string[] PortalsList = new string[] {
		"lvl4", "lvl6", "lvl20", "lvl12", "lvl17", "lvl24", "lvl27"
	};

	public static bool[] FoundPortals = new bool[7];

	static string[] portalNamesRu = new string[] {
		"Начало", "Близнецы", "Печаль", "Порядок", "Безумие", "Живучесть", "Благородство"
	};

	static string[] portalNamesEn = new string[] {
		"Outbreak", "Twins", "Sadness", "Order", "Madness", "Vitality", "Nobility"
	};

	public static int[] Gold = new int[] {
		1000, 3000, 6000, 10000, 15000, 21000, 28000
	};

	public static int Lvl = 0;
	public static bool Chaos = false;

	public static bool Stranger = false;
	public static int StrengerNextAppearance = 0;

	public static string GetName(int i) {
		// Any language other than "ru" gets the English name.
		if(Localization.Language == "ru") return portalNamesRu[i];
		return portalNamesEn[i];
	}

	public static string GetRoomName(string mapName) {
		for(int i = 0; i < PortalsList.Length; i++) {
			if(PortalsList[i] == mapName.ToLower()) return GetName(i);
		}
		return string.Empty;
	}

	public static int[] GetFoundPortals() {
		int[] res = new int[FoundPortals.Length];
		for(int i = 0; i < FoundPortals.Length; i++) {
			if(FoundPortals[i]) res[i] = 1;
		}
		return res;
	}

	/// <summary>
	/// Replaces the array with one the length of info; only entries equal to 1 count as found.
	/// </summary>
	public static void SetFoundPortals(int[] info) {
		FoundPortals = new bool[info.Length];
		for(int i = 0; i < FoundPortals.Length; i++) {
			if(info[i] == 1) FoundPortals[i] = true;
		}
	}

	private static int GetPortalsNumber() {
		int res = 0;
		for(int i = 0; i < PortalsList.Length; i++) {
			if(FoundPortals[i]) res++;
		}
		return res;
	}

	public static void AddPortalIfThere(string mapName) {
		for(int i = 0; i < PortalsList.Length; i++) {
			if(PortalsList[i] == mapName.ToLower()) {
				if(!FoundPortals[i]) {
					StartGame.Player1.Gold += Gold[i];
					// Shop experience is a thousandth of the reward, for example 3 for the 3000 of
					// lvl6.
					StartGame.Player1.ShopExp += Gold[i] * 0.001f;
					DamageNumbers.AddNumber(0, 0, "+" + Gold[i], Color.white, 2);
					FoundPortals[i] = true;
					// Stranger is set only when lvl6 is the second portal found.
					if(i == 1 && GetPortalsNumber() == 2) Stranger = true;
					if(GetPortalsNumber() == 7) {
						Lvl++;
						Chaos = true;
						ClearPortals();
						DialogBox.AddDialogBox("<size=18>" + Localization.GetPhrase("msg7") + "</size>", "OK", delegate {
							Lobby.self.CurrentLocation.Stop();
							StartGame.Player1.Save();
							StartGame.Player1 = new Player();
							StartGame.Self.UpdateNames();
							StartGame.Player1.Status = Player.BasicStatus.None;
						}, null);
					}
					else {
						// Picks the message by count, for example "msg3" after the third portal.
						DialogBox.AddDialogBox("<size=18>" + Localization.GetPhrase("msg" + GetPortalsNumber()) + "</size>", "OK", null, null);
					}
				}
				return;
			}
		}
	}

	public static void ClearPortals() {
		for(int i = 0; i < FoundPortals.Length; i++) {
			FoundPortals[i] = false;
		}
	}

	public static bool PortalIsFound(string mapName) {
		for(int i = 0; i < PortalsList.Length; i++) {
			if(PortalsList[i] == mapName.ToLower() && FoundPortals[i]) return true;
		}
		return false;
	}
}
