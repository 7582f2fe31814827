/*
 * Persistent scene object holding game-wide settings, the current save slot and the active Player.
 * Awake loads the phrase table, the item database and the stored volume and ragdoll settings, then
 * builds per-slot labels; Update toggles fullscreen on F12 and ticks CheatMachine every frame.
 */
using UnityEngine;

/// <summary>
/// Класс, который хранит информацию о игре, а также относящиеся ко всей игре функции
/// </summary>
public class StartGame : MonoBehaviour {
    #region Поля класса
    public static StartGame Self;
    public static float SoundVolume = 1;
    public static float MusicVolume = 1;

    public static byte UserType = 1; // 0 - враг, 1 - игрок, 2 - наемник

    /// <summary>
    /// Selects the PlayerPrefs key "slot" + Slot that Player.Save and Player.Load use.
    /// </summary>
    public static int Slot;
    public static string[] Names =  new string[] {string.Empty, string.Empty, string.Empty};

    public static Player Player1 = new Player();
    #endregion

    #region Вызываемые неявно методы (Unity)
    private void Awake() {
        // Falls back to "en" when no language is stored, and must run before UpdateNames, whose
        // labels come from GetPhrase.
        Localization.Load(PlayerPrefs.GetString("Language", "en"));
        VirtualItemDB.LoadItemDB();
        Self = this;
        DontDestroyOnLoad(gameObject);
        SoundVolume = PlayerPrefs.GetFloat("SoundVolume", 1f);
        MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.3f);
        BattleScene.Ragdoll = PlayerPrefs.GetInt("Ragdoll", 1) == 1;
        UpdateNames();
    }

    /// <summary>
    /// Обновляет имена игроков
    /// </summary>
    public void UpdateNames() {
        // Each label holds only the mode suffix: a slot with chaos 1 and level 2 gets " (" + chaos
        // phrase + " +2)", while an empty slot or one without a name stays empty.
        for (int i = 0; i < Names.Length; i++) {
            Names[i] = string.Empty;
            MyUtils.PushString PS = new MyUtils.PushString(PlayerPrefs.GetString("slot" + i));
            if (PS.Text != null && !string.IsNullOrEmpty(PS.GetStringNew("M"))) {
                int chaos = PS.UnpackInt("d") ?? 0;
                int lvl = PS.UnpackInt("e") ?? 0;
                if (chaos == 1) {
                    if (lvl == 0)
                        Names[i] = " (" + Localization.GetPhrase("chaos") + ")";
                    else
                        Names[i] = " (" + Localization.GetPhrase("chaos") + " +" + lvl + ")";
                } else {
                    Names[i] = " (" + Localization.GetPhrase("normal") + ")";
                }
            }
        }
    }

    private void Start() {

    }

    /// <summary>
    /// По нажатию F12 переключает полноэкранный режим
    /// </summary>
    private void Update () {
        if (Input.GetKeyDown(KeyCode.F12)) {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, !Screen.fullScreen);
        }
        CheatMachine.Update();
    }
    #endregion
}
