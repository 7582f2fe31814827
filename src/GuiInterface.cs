/*
 * Draws the game's immediate-mode interface each frame and routes input based on
 * StartGame.Player1.Status. OnGUI picks the screen for that status: main screen, lobby tabs,
 * location and battle GUI, or character creation. It then draws the menu button, speed toggle,
 * damage numbers, tooltip and dialog peek box on every pass. Update handles dressing-room
 * visibility, scroll-wheel list paging, Escape and per-frame location updates. Menus are dialog
 * boxes whose draw lambdas run on each GUI pass; a button dequeues its own box before queuing the
 * next, which is how Menu and Options hand control back and forth.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuiInterface : MonoBehaviour {

	/// <summary>
	/// Chooses which lobby panel DrawLobby shows; an empty string shows none, and OnGUI also checks
	/// for "BattleInventory" while on a location.
	/// </summary>
	public static string CurrentTab = "Character";

	/// <summary>
	/// Raw scroll-wheel axis, refreshed in Update each frame.
	/// </summary>
	public static float MouseWell;
	public static Texture2D[] Textures;
	public static Vector2 filter;
	/// <summary>
	/// Countdown in seconds that limits scroll-driven changes of ShopInterface.ListIndex to one
	/// step per 0.05 s.
	/// </summary>
	private float weelDelay;
	
	public GUIStyle Style;
	public GUIStyle StyleItems;
	public GUIStyle StyleLeft;
	public GUIStyle StyleCenterWhite20;
	
	public GUISkin Skin;
	public GUISkin SkinWithoutThumb;
	public GUISkin LoginGUI;

	public static Dictionary<string, Texture2D> ItemTypeTextures = new Dictionary<string, Texture2D>();
	public static Dictionary<string, Texture2D> ItemPrewievTextures = new Dictionary<string, Texture2D>();

	/// <summary>
	/// Built lazily in OnGUI the first time the status is CreateChar while Lobby.self exists, then
	/// reused on later passes.
	/// </summary>
	private static CreateChar Create = null;

	public static LadderList Ladder = new LadderList();

	private void Menu()
	{
		// Layout uses x + 48*sizex - 48*3/2; with integer math 48*3/2 is 72, so for sizex 4 the
		// buttons start at x + 192 - 72 = x + 120.
		DialogBox.AddDialogBox(string.Empty, null, null, null, null, 4, 3, 
		(int x, int y, int sizex, int sizey) =>
		{
			GUI.Label(new Rect(x + 48*sizex-48*3/2, y + 110 - 50 - 60, 236, 60), "<size=20>" + Localization.GetPhrase("menu").ToUpper() + "</size>", "CreateCharText");

			
			if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 110 - 60, 236, 60), Localization.GetPhrase("options")))
			{
				DialogBox.Dequeue();
				Options();
			}

			if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 110, 236, 60), Localization.GetPhrase("fullscreen")))
			{
				DialogBox.Dequeue();
				// Flips fullscreen while keeping the monitor's current resolution.
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, !Screen.fullScreen);
			}

			// Leaving is offered only in town.
			if (StartGame.Player1.Status == Player.BasicStatus.InTown)
			{
				if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 110 + 60, 236, 60), Localization.GetPhrase("leave")))
				{
					DialogBox.Dequeue();
					// Saves before Player1 is replaced, so the old player's state is written out;
					// status None then makes OnGUI draw the main screen.
					StartGame.Player1.Save();
					StartGame.Player1 = new Player();
					StartGame.Self.UpdateNames();
					StartGame.Player1.Status = Player.BasicStatus.None;
				}
			}

			if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 170 + 60, 236, 60), Localization.GetPhrase("returntogame")))
			{
				DialogBox.Dequeue();
			}
		});
	}


	public static void CreateChar()
	{
		// The normal and chaos branches differ only in Portals.Chaos. Both name the player, give
		// equipment, save, and queue a start message whose OK loads "Lvl0".
		DialogBox.AddDialogBox(string.Empty, null, null, null, null, 4, 3, 
		(int x, int y, int sizex, int sizey) =>
		{
			GUI.Label(new Rect(x + 48*sizex-48*3/2, y + 110 - 50 - 60, 236, 60), "<size=20>" + Localization.GetPhrase("gamemode").ToUpper() + "</size>", "CreateCharText");
			
			if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 110 - 60, 236, 60), Localization.GetPhrase("normal")))
			{
				// The mode dialog is removed before the start message is queued, so the message
				// replaces it.
				DialogBox.Dequeue();
				StartGame.Player1.Name = "Player1";
				Portals.Chaos = false;
				StartGame.Player1.GiveEquip();
				StartGame.Player1.Save();
				
				DialogBox.AddDialogBox("<size=18>" + Localization.GetPhrase("startmessage") + "</size>", "OK", 
				() =>
				{
					Lobby.self.CurrentLocation.Load("Lvl0");
				}, null, null, 4, 2);
			}
			if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 110, 236, 60), Localization.GetPhrase("chaos")))
			{
				DialogBox.Dequeue();
				StartGame.Player1.Name = "Player1";
				Portals.Chaos = true;
				StartGame.Player1.GiveEquip();
				StartGame.Player1.Save();
				
				DialogBox.AddDialogBox("<size=18>" + Localization.GetPhrase("startmessage") + "</size>", "OK", 
				() =>
				{
					Lobby.self.CurrentLocation.Load("Lvl0");
				}, null, null, 4, 2);
			}
			if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 170 + 60, 236, 60), Localization.GetPhrase("cancel")))
			{
				DialogBox.Dequeue();
			}
		});
	}

	private void Options()
	{
		// Volume and language edits apply live. OK writes them to PlayerPrefs; Cancel reloads the
		// stored values. Both then return to Menu.
		DialogBox.AddDialogBox(string.Empty, null, null, null, null, 4, 5, 
		(int x, int y, int sizex, int sizey) =>
		{
			GUI.Label(new Rect(x + 48*sizex-48*3/2, y + 110 - 30 - 60, 236, 60), "<size=20>" + Localization.GetPhrase("options").ToUpper() + "</size>", "CreateCharText");
			
			GUI.Label(new Rect(x + 48*sizex-48*3/2, y + 110 - 30 - 20, 236, 60), "<size=18>" + Localization.GetPhrase("sound") + "</size>", "LeftText");
			// Shows the volume as a rounded percentage; for example, 0.3 displays as "30".
			GUI.Label(new Rect(x + 48*sizex-48*3/2 +50, y + 110 - 30 - 20, 236, 60), (StartGame.SoundVolume*100f).ToString("0"), "CreateCharTextField");
			
			Drawing.DrawTexture(x + 48*sizex-40+50, y + 110 - 5 - 20, Textures[142]);
			// Steps are 0.05, clamped to the range 0 to 1; from 0.03, minus gives 0 rather than
			// -0.02.
			if (GUI.Button(new Rect(x + 48*sizex-40+50-50, y + 110 - 5 - 20, 75, 46), string.Empty, "label")) StartGame.SoundVolume = Mathf.Max(0f, StartGame.SoundVolume - 0.05f);
			Drawing.DrawTexture(x + 48*sizex+40-20+50, y + 110 - 5 - 20, Textures[143]);
			if (GUI.Button(new Rect(x + 48*sizex+40-20+50, y + 110 - 5 - 20, 75, 46), string.Empty, "label")) StartGame.SoundVolume = Mathf.Min(1f, StartGame.SoundVolume + 0.05f);

			GUI.Label(new Rect(x + 48*sizex-48*3/2, y + 110 + 30 - 20, 236, 60), "<size=18>" + Localization.GetPhrase("music") + "</size>", "LeftText");
			GUI.Label(new Rect(x + 48*sizex-48*3/2 +50, y + 110 + 30 - 20, 236, 60), (StartGame.MusicVolume*100f).ToString("0"), "CreateCharTextField");
			
			Drawing.DrawTexture(x + 48*sizex-40+50, y + 110 - 5 + 60 - 20, Textures[142]);
			if (GUI.Button(new Rect(x + 48*sizex-40+50-50, y + 110 - 5 + 60 - 20, 75, 46), string.Empty, "label")) StartGame.MusicVolume = Mathf.Max(0f, StartGame.MusicVolume - 0.05f);
			Drawing.DrawTexture(x + 48*sizex+40-20+50, y + 110 - 5 + 60 - 20, Textures[143]);
			if (GUI.Button(new Rect(x + 48*sizex+40-20+50, y + 110 - 5 + 60 - 20, 75, 46), string.Empty, "label")) StartGame.MusicVolume = Mathf.Min(1f, StartGame.MusicVolume + 0.05f);
			
			// The button names the other language and loads it immediately.
			if (Localization.Language == "en")
			{
				if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 110 + 30 - 20 + 60, 236, 60), "<size=18>Русский язык</size>", "LeftText"))
				{ Localization.Load("ru"); }
			}
			else
			{
				if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 110 + 30 - 20 + 60, 236, 60), "<size=18>English language</size>", "LeftText"))
				{ Localization.Load("en"); }
			}

			// The ragdoll switch appears only outside a location. The non-short-circuit |
			// evaluates both comparisons but gives the same result as ||.
			if (StartGame.Player1.Status == Player.BasicStatus.InTown | StartGame.Player1.Status == Player.BasicStatus.None)
			{
				if (BattleScene.Ragdoll)
				{
					if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 110 + 30 + 60 - 20 + 60, 236, 60), "<size=18>Ragdoll off</size>", "LeftText"))
					{
						BattleScene.Ragdoll = false;
					}
				}
				else
				{
					if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 110 + 30 + 60 - 20 + 60, 236, 60), "<size=18>Ragdoll on</size>", "LeftText"))
					{
						BattleScene.Ragdoll = true;
					}
				}
			}

			if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 170 + 60 + 30 + 60 + 30, 236, 60), "OK"))
			{
				PlayerPrefs.SetFloat("SoundVolume", StartGame.SoundVolume);
				PlayerPrefs.SetFloat("MusicVolume", StartGame.MusicVolume);
				PlayerPrefs.SetString("Language", Localization.Language);
				PlayerPrefs.SetInt("Ragdoll", BattleScene.Ragdoll ? 1 : 0);
				
				DialogBox.Dequeue();
				Menu();
			}
			if (GUI.Button(new Rect(x + 48*sizex-48*3/2, y + 170 + 60 + 60 + 30 + 60 + 30, 236, 60), Localization.GetPhrase("cancel")))
			{
				// These defaults (sound 1, music 0.3, ragdoll on) apply when nothing has been
				// saved yet.
				StartGame.SoundVolume = PlayerPrefs.GetFloat("SoundVolume", 1f);
				StartGame.MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.3f);
				BattleScene.Ragdoll = PlayerPrefs.GetInt("Ragdoll", 1) == 1;
				// Reloads the language only when the current one differs from the stored one,
				// avoiding a needless Load.
				if (Localization.Language !=  PlayerPrefs.GetString("Language", "en"))
				{
					Localization.Load(PlayerPrefs.GetString("Language", Application.systemLanguage == SystemLanguage.Russian ? "ru" : "en"));
				}
				
				DialogBox.Dequeue();
				Menu();
			}
		});
	}

	
	/// <summary>
	/// Draws the gold counter, four tab buttons and a central play button. Clicking the active tab
	/// clears CurrentTab, which closes the panel. Inventory and Shop reset ShopInterface with (0,0)
	/// and the forge with (2,0) before switching. The matching panel is drawn last.
	/// </summary>
	private void DrawLobby()
	{
		Drawing.DrawTexture(Screen.width/2 - 80, 48, Textures[128]);

		Drawing.DrawTexture(Screen.width/2 - 80 -7, 48 -10, Textures[147]);
		// "#,##0" adds group separators, so 12345 shows as "12,345" under the current culture.
		GUI.Label(new Rect(Screen.width/2 - 80 +43, 48 -11, 100, 30), "<size=14>" + StartGame.Player1.Gold.ToString("#,##0") + "</size>", "CreateCharText");

		if (CurrentTab != "Character") { if (GUI.Button(new Rect(Screen.width/2 - 296 - 80, 0, 148, 35), Localization.GetPhrase("character"), "LobbyMediumButton")) CurrentTab = "Character"; }
		else { if (GUI.Button(new Rect(Screen.width/2 - 296 - 80, 0, 148, 35), Localization.GetPhrase("character"), "LobbyMediumButtonActive")) CurrentTab = string.Empty; }
			
		if (CurrentTab != "Inventory") { if (GUI.Button(new Rect(Screen.width/2 - 148 - 80, 0, 148, 35), Localization.GetPhrase("inventory"), "LobbyMediumButton")) { ShopInterface.Reset(0,0); CurrentTab = "Inventory"; } }
		else { if (GUI.Button(new Rect(Screen.width/2 - 148 - 80, 0, 148, 35), Localization.GetPhrase("inventory"), "LobbyMediumButtonActive")) CurrentTab = string.Empty; }
		
		if (CurrentTab != "Shop") { if (GUI.Button(new Rect(Screen.width/2 + 80, 0, 148, 35), Localization.GetPhrase("shop"), "LobbyMediumButton")) { ShopInterface.Reset(0,0); CurrentTab = "Shop"; } }
		else { if (GUI.Button(new Rect(Screen.width/2 + 80, 0, 148, 35), Localization.GetPhrase("shop"), "LobbyMediumButtonActive")) CurrentTab = string.Empty; }
		
		if (CurrentTab != "Repair") { if (GUI.Button(new Rect(Screen.width/2 + 148 + 80, 0, 148, 35), Localization.GetPhrase("forge"), "LobbyMediumButton")) { ShopInterface.Reset(2,0); CurrentTab = "Repair"; }}
		else { if (GUI.Button(new Rect(Screen.width/2 + 148 + 80, 0, 148, 35), Localization.GetPhrase("forge"), "LobbyMediumButtonActive")) CurrentTab = string.Empty; }
		
		if (GUI.Button(new Rect(Screen.width/2 - 105, -11, 210, 55), Localization.GetPhrase("play"), "LobbyCentralButton")){ SelectGameMode(); }
			
		if (CurrentTab == "Shop") ShopInterface.Draw(0);
		if (CurrentTab == "Inventory") ShopInterface.Draw(1);
		if (CurrentTab == "Repair") ShopInterface.Draw(2);
		if (CurrentTab == "Character") CharacterSetup.Self.Draw();
		if (CurrentTab == "Reference") Help.Draw("main", 40, 100);
		if (CurrentTab == "Ladder") Ladder.Draw();
	}



	/// <summary>
	/// Offers the entry level plus each found portal. Indices 0 to 2 stack in the left column under
	/// the entry button, and later ones fill the right column from the top. For example, i=1 sits
	/// at y+190 on the left and i=4 at y+120 on the right.
	/// </summary>
	private void SelectGameMode()
	{
		DialogBox.AddDialogBox(string.Empty, Localization.GetPhrase("cancel"), null, null, null, 6, 4, 
		(int x, int y, int sizex, int sizey) =>
		{
			GUI.Label(new Rect(x + 48*sizex-118, y - 10, 236, 60), "<color=#d5b372><size=20>" + Localization.GetPhrase("selectentrypoint") + "</size></color>");

			if (GUI.Button(new Rect(x + 48*sizex-118*2, y+50, 236, 60), Localization.GetPhrase("entry")))
			{
				DialogBox.Dequeue();
				Lobby.self.CurrentLocation.Load("Lvl0");
			}

			// Only portals whose FoundPortals flag is true get a button; the flag's index also
			// picks the name and the PortalsList entry.
			for (int i=0; i<Portals.FoundPortals.Length; i++)
			{
				if (Portals.FoundPortals[i])
				{
					if (i < 3)
					{
						if (GUI.Button(new Rect(x + 48*sizex-118*2, y+50+70*(i+1), 236, 60), Portals.GetName(i)))
						{
							DialogBox.Dequeue();
							Lobby.self.CurrentLocation.Load(Portals.PortalsList[i]);
						}
					}
					else
					{
						if (GUI.Button(new Rect(x + 48*sizex, y+50+70*(i-3), 236, 60), Portals.GetName(i)))
						{
							DialogBox.Dequeue();
							Lobby.self.CurrentLocation.Load(Portals.PortalsList[i]);
						}
					}
				}
			}
		});
	}

	private void SoloGameMode()
	{
		DialogBox.AddDialogBox("<color=#d5b372><size=20>PvE</size></color>", null, null, null, null, 4, 5, 
		(int x, int y, int sizex, int sizey) =>
		{
			if (GUI.Button(new Rect(x + 48*sizex-118, y + 110, 236, 60), Localization.GetPhrase("lvl") + " 1"))
			{
				DialogBox.Dequeue();
			}
			if (GUI.Button(new Rect(x + 48*sizex-118, y + 170, 236, 60), Localization.GetPhrase("lvl") + " 1 " + Localization.GetPhrase("coop") + " 2"))
			{
				DialogBox.Dequeue();
			}
			if (GUI.Button(new Rect(x + 48*sizex-118, y + 170 + 60, 236, 60), Localization.GetPhrase("lvl") + " 2"))
			{
				DialogBox.Dequeue();
			}
			if (GUI.Button(new Rect(x + 48*sizex-118, y + 170 + 60 + 60, 236, 60), Localization.GetPhrase("lvl") + " 2 " + Localization.GetPhrase("coop") + " 2"))
			{
				DialogBox.Dequeue();
			}
			if (GUI.Button(new Rect(x + 48*sizex-118, y + 170 + 60 + 40 + 60 + 60, 236, 60), Localization.GetPhrase("back")))
			{
				DialogBox.Dequeue();
				SelectGameMode();
			}
		});
	}

	void OnGUI()
	{
		// Controls drawn after this respond only while DialogBox.Check returns true; Update gates
		// Escape on the same check.
		GUI.enabled = DialogBox.Check();

		if (StartGame.Player1.Status == Player.BasicStatus.None)
		{
			// The login skin is used only for the main screen, then the default skin is restored.
			GUI.skin = LoginGUI;
			MainScreen.Draw();
			GUI.skin = Skin;
		}
		GUI.skin = Skin;

		if (StartGame.Player1.Status == Player.BasicStatus.InTown || StartGame.Player1.Status == Player.BasicStatus.MiniLobby)
		{
			DrawLobby();
		}
		GUI.skin = Skin;

		if (StartGame.Player1.Status == Player.BasicStatus.OnLocation || StartGame.Player1.Status == Player.BasicStatus.AfterBattle)
		{
			Lobby.self.CurrentLocation.DrawGUI();
			ActionMenu.ActionMenu0.Draw();
			
			if (CurrentTab == "BattleInventory")
			{
				// Battle inventory is usable only on the player's turn or after battle; otherwise
				// the tab is cleared, so it stays closed until reopened.
				if (StartGame.Player1.YouTurn || StartGame.Player1.Status == Player.BasicStatus.AfterBattle)
				{
					ShopInterface.Draw(1);
				}
				else
				{
					CurrentTab = string.Empty;
				}
			}
		}

		if (StartGame.Player1.Status == Player.BasicStatus.CreateChar)
		{
			// Creation waits until Lobby.self exists.
			if (Create == null && Lobby.self != null)
			{
				Create = new CreateChar();
			}
			if (Create != null)
			{
				Create.Draw();
			}
		}

		if (GUI.Button(new Rect(Screen.width - 20 - 119, Screen.height - 34 - 20, 119, 34), Localization.GetPhrase("menu").ToUpper(), "LobbyTinyButton"))
		{
			Menu();
		}

		if (StartGame.Player1.Status == Player.BasicStatus.OnLocation)
		{
			// Toggles the game speed between 1 and 2, but only on a location. Every other status
			// forces timeScale back to 1 each frame, so double speed never carries into the lobby.
			if (Time.timeScale == 1f)
			{
				if (GUI.Button(new Rect(Screen.width - 20 - 119 - 20 - 119, Screen.height - 34 - 20, 119, 34), Localization.GetPhrase("speed") + " x 2", "LobbyTinyButton"))
				{
					Time.timeScale = 2f;
				}
			}
			else
			{
				if (GUI.Button(new Rect(Screen.width - 20 - 119 - 20 - 119, Screen.height - 34 - 20, 119, 34), Localization.GetPhrase("speed") + " x 1", "LobbyTinyButton"))
				{
					Time.timeScale = 1f;
				}
			}
		}
		else
		{
			Time.timeScale = 1f;
		}

		DamageNumbers.Draw();

		if (!string.IsNullOrEmpty(GUI.tooltip))
		{
			// The tooltip box spans the full width, with 5 px of overhang on each side.
			GUI.Box(new Rect(-5, 0, Screen.width + 10, 30), GUI.tooltip);
		}

		// Drawn near the end of the pass, after the other GUI elements, so the dialog box appears
		// over them.
		DialogBox.DrawPeekBox();

		CheatMachine.OnGUI();
	}

	
	void Start()
	{
		// Textures is indexed by position in Resources.LoadAll's result, so fixed indices such as
		// 53, 142 and 143 depend on that load order.
		Textures = GetTextureFromPath("Interface/Inventory");
		ItemTypeTextures = GetItemPrewievTextureFromPath("ItemTypes");	
		ItemPrewievTextures = GetItemPrewievTextureFromPath("ItemsPreview");	
	}

	private static Texture2D[] GetTextureFromPath(string path)
	{
		UnityEngine.Object[] textureArray = Resources.LoadAll(path);
		
		Texture2D[] result = new Texture2D[textureArray.Length];
		
		for (int i=0; i<textureArray.Length; i++)
		{
			// The cast throws InvalidCastException if the folder holds an asset that is not a
			// Texture2D.
			result[i] = (Texture2D)textureArray[i];
		}
		
		return result;		
	}

	private static Dictionary<string, Texture2D> GetItemPrewievTextureFromPath(string path)
	{
		UnityEngine.Object[] textureArray = Resources.LoadAll(path);
		
		Dictionary<string, Texture2D> result = new Dictionary<string, Texture2D>();
		
		for (int i=0; i<textureArray.Length; i++)
		{
			// Keyed by asset name; two textures with the same name make Add throw
			// ArgumentException.
			result.Add(((Texture2D)textureArray[i]).name, (Texture2D)textureArray[i]);
		}
		
		return result;		
	}

	/// <summary>
	/// Looks up a preview by name, falling back to Textures[53] for unknown names.
	/// </summary>
	public static Texture2D GetItemPrewievTexture(string name)
	{
		Texture2D result;

		if (ItemPrewievTextures.TryGetValue(name, out result))
		{
			return result;
		}

		return Textures[53];
	}


	void Update()
	{
		if (StartGame.Player1.Status == Player.BasicStatus.None)
		{
			// Keeps sound stopped while the main screen is shown, checking every frame.
			if (Sounds.Self.Source.isPlaying)
			{
				Sounds.Self.Source.Stop();
			}
		}
		
		if (Lobby.self != null)
		{
			// The dressing room is visible only in town, during creation or in the mini lobby.
			if (StartGame.Player1.Status == Player.BasicStatus.InTown || StartGame.Player1.Status == Player.BasicStatus.CreateChar || StartGame.Player1.Status == Player.BasicStatus.MiniLobby)
			{
				Lobby.self.DressingRoom.SetActive(true);
			}
			else
			{
				Lobby.self.DressingRoom.SetActive(false);
			}
		}
		
		MouseWell = Input.GetAxis("Mouse ScrollWheel");
		
		// The timer runs down every frame. Once it is below zero, one scroll notch moves ListIndex
		// by one and rearms 0.05 s. Without scrolling the timer keeps falling, so the next scroll
		// reacts at once.
		if ((weelDelay -= Time.deltaTime) < 0)
		{
			if (MouseWell > 0)
			{
				ShopInterface.ListIndex++;
				weelDelay = 0.05f;
			}
			
			if (MouseWell < 0)
			{
				ShopInterface.ListIndex--;
				weelDelay = 0.05f;
			}
		}

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (DialogBox.Check()) Menu();
		}

		if (StartGame.Player1.Status == Player.BasicStatus.OnLocation || StartGame.Player1.Status == Player.BasicStatus.AfterBattle)
		{
			// Location logic runs only in the same statuses in which OnGUI draws the location.
			Lobby.self.CurrentLocation.Update();
		}
	}


	// ======================== OnApplicationFocus ========================
	public static bool Focus = false;
	/// <summary>
	/// Focus holds the last focus state reported by Unity and is false until the first callback.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
	{
		Focus = focusStatus;
	}
}
