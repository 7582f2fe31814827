using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Класс, содержащий информацию о перках
/// </summary>
public class Perks {
    // Ссылка на игрока, которому принадлежит объект Perks
    private Player _player = null;

    /// <summary>
    /// Массив, показывающий доступны ли перки игроку
    /// </summary>
    public bool[] AvailablePerksMask = new bool[PerksDB.Length];

    /// <summary>
    /// Конструктор, запоминает владельца персонажа в переменной <c>_player</c>
    /// </summary>
    /// <param name="player">персонаж, которому принадлежит объект Perks</param>
    public Perks(Player player) {
        this._player = player;
    }

    /// <summary>
    /// База данных перков, содержит информацию об описании и имени перка на каждом из языков, а также его стоимость
    /// </summary>
    public static Perk[] PerksDB = new Perk[] {new Perk("ТВЕРДАЯ РУКА", "STRONG HAND", "Ваши атаки становятся точнее.",
        "Your attacks become more accurate.", 1350),
        new Perk("ВЁРТКОСТЬ", "DODGER", "Вы легче избегаете атаки противников.",
        "You easily avoid enemy attacks.", 1350),
        new Perk("СТАЛЬНОЕ ТЕЛО", "STEEL BODY", "Вы получаете меньше урона.",
        "You get less damage.", 1350),
        new Perk("ЛОВКОСТЬ РУК", "PRESTIDIGITATION", "Вы меняете оружие и используете зелья быстрее.",
        "You change weapons and use potions faster.", 2700),
        new Perk("КРЕПКИЕ КОНЕЧНОСТИ", "STURDY LIMBS", "Ваши конечности получают меньше урона.",
        "Your limbs get less damage.", 2700),
        new Perk("РАЖ", "RAGE", "После убийства ваш ход наступает быстрее.",
        "After kill, your turn comes faster.", 2700),
        new Perk("ХИМИК", "CHEMIST", "Время действия зелий удваивается.",
        "Duration of potions doubles.", 5400),
        new Perk("РАСПЛАТА", "RETRIBUTION", "При низких ОЗ ваш урон возрастает.",
        "At low LP increases your damage.", 5400),
        new Perk("НЕВОСПРИИМЧИВОСТЬ К БОЛИ", "IMMUNITY TO PAIN", "Вы легче переносите повреждения.",
        "You are easier to tolerate damage.", 10800),
        new Perk("ОБМАН СМЕРТИ", "CHEATING DEATH", "При ОЗ больше 1, смертельный урон не убъет вас.",
        "With more than 1 LP, lethal damage do not kill you.", 10800)};

	/// <summary>
	/// Свойство, возвращает true, если у игрока есть данный перк
	/// </summary>
	public bool StrongHand {
		get {return AvailablePerksMask[0];}}

	/// <summary>
	/// Свойство, возвращает true, если у игрока есть данный перк
	/// </summary>
	public bool Dodger {
		get {return AvailablePerksMask[1];}}

	/// <summary>
	/// Свойство, возвращает true, если у игрока есть данный перк
	/// </summary>
	public bool SteelBody {
		get {return AvailablePerksMask[2];}}

	/// <summary>
	/// Свойство, возвращает true, если у игрока есть данный перк
	/// </summary>
	public bool Prestidigitation {
		get {return AvailablePerksMask[3];}}

	/// <summary>
	/// Свойство, возвращает true, если у игрока есть данный перк
	/// </summary>
	public bool SturdyLimbs {
		get {return AvailablePerksMask[4];}}

	/// <summary>
	/// Свойство, возвращает true, если у игрока есть данный перк
	/// </summary>
	public bool Rage {
		get {return AvailablePerksMask[5];}}

	/// <summary>
	/// Свойство, возвращает true, если у игрока есть данный перк
	/// </summary>
	public bool Chemist {
		get {return AvailablePerksMask[6];}}

	/// <summary>
	/// Свойство, возвращает true, если у игрока есть данный перк
	/// </summary>
	public bool Retribution {
		get {return AvailablePerksMask[7];}}

	/// <summary>
	/// Свойство, возвращает true, если у игрока есть данный перк
	/// </summary>
	public bool ImmunityToPain {
		get {return AvailablePerksMask[8];}}

	/// <summary>
	/// Свойство, возвращает true, если у игрока есть данный перк
	/// </summary>
	public bool CheatingDeath {
		get {return AvailablePerksMask[9];}}

    /// <summary>
    /// Отрисовывает список перков
    /// </summary>
    /// <param name="x">координата x</param>
    /// <param name="y">координата y</param>
    public void Draw(int x, int y) {
        // The factor is read once per draw, so every price shown in this pass uses the count of
        // perks owned before any purchase made from it.
        float costFactor = GetPerkCostFactor();
        GUI.Label(new Rect(x + 40, y + 40 - 10, 388, 50), "  <color=#d5b372><size=20>" + Localization.GetPhrase("perks").ToUpper() +
            "</size></color>", "HelpText");
        // PerksDB order fixes the mask index that each named property below reads, and the save
        // format stores the mask by position, so entries must only ever be appended.
        for (int i = 0; i < PerksDB.Length; i++) {
            if (!AvailablePerksMask[i]) {
                // The price is fixed here and captured by the dialog callback. If more perks are
                // bought before the dialog is confirmed, the old lower price is still charged.
                int perkCost = (int)(PerksDB[i].Cost * costFactor);
                // A buy button appears only when the player can afford the perk at the moment of
                // drawing. The gold is not checked again when the purchase is confirmed.
                if (_player.Gold >= perkCost) {
                    if (GUI.Button(new Rect(x, y + 52 * i + 7 + 52, 443, 51), string.Empty, "SpecialTapButton")) {
                        // This copy gives the lambda its own index. Capturing the loop variable i
                        // directly would make every callback see the value i has after the loop
                        // ends.
                        int temp = i;
                        DialogBox.AddDialogBox(string.Format("<size=18>" + Localization.GetPhrase("perkDialog") + "</size>", PerksDB[i].Name,
                            perkCost), Localization.GetPhrase("yes").ToUpper(), () => {
	                        AvailablePerksMask[temp] = true;
	                        // Assigning through the Gold setter schedules a save for non-AI
	                        // players, so the new mask is written to the slot as well.
	                        _player.Gold -= perkCost;
	                    }, Localization.GetPhrase("no").ToUpper(), null, 5, 3, null);
                    }
                    GUI.Label(new Rect(x + 340, y + 50 + 52 * i, 100, 40), perkCost.ToString(), "CreateCharText");
                } else {
                    GUI.Label(new Rect(x + 340, y + 50 + 52 * i, 100, 40), "<color=red>" + perkCost.ToString() + "</color>", "CreateCharText");
                }
            } else {
                GUI.DrawTexture(new Rect(x, y + 52 * i + 7 + 52, 443, 51), GuiInterface.Textures[34]);
            }
            GUI.Label(new Rect(x + 40, y + 63 + 52 * i, 388, 50), "    <color=#386db4>" + PerksDB[i].Name + "</color>\r\n    " +
                PerksDB[i].Description, "HelpText");
            GUI.DrawTexture(new Rect(x, y + 108 + 52 * i, 443, 5), GuiInterface.Textures[5]);
        }
        // This draws the separator above the first row, one row height (52) above the per-row
        // separators.
        GUI.DrawTexture(new Rect(x, y + 108 - 52, 443, 5), GuiInterface.Textures[5]);
    }

    /// <summary>
    /// Вычисляет коэффициент цены перка
    /// </summary>
    /// <returns>возвращает коэффициент стоимости открытого перка</returns>
    private float GetPerkCostFactor() {
        // The count of owned perks is the exponent of the price factor, so 0 perks gives a factor
        // of 1.
        int perksCount = 0;
        for (int i = 0; i < AvailablePerksMask.Length; i++) {
            if (AvailablePerksMask[i])
                perksCount++;
        }
        return Mathf.Pow(1.4f, perksCount);
    }

    /// <summary>
    /// Класс, содержащий информацию о перке
    /// </summary>
	public class Perk {
        // словарь, содержащий описание и имя перка на каждом из языков
        private readonly Dictionary<string, string> name = new Dictionary<string, string>();
        private readonly Dictionary<string, string> description = new Dictionary<string, string>();
		public readonly int Cost;

        /// <summary>
        /// Конструктор, заполняет данные о перке
        /// </summary>
        /// <param name="nameru">имя на русском</param>
        /// <param name="nameen">имя на английском</param>
        /// <param name="descriptionru">описание на русском</param>
        /// <param name="descriptionen">описание на английском</param>
        /// <param name="cost">цена</param>
		public Perk(string nameru, string nameen, string descriptionru, string descriptionen, int cost) {
			// Only "ru" and "en" keys exist. Any other Localization.Language makes Name and
			// Description return "none".
			name.Add("ru", nameru);
			name.Add("en", nameen);
			description.Add("ru", descriptionru);
			description.Add("en", descriptionen);
			Cost = cost;
		}

		/// <summary>
		/// Возвращает имя перка, в зависимости от установленного языка локализации
		/// </summary>
		public string Name { get {
			string s;
			// The name is looked up on every read, so switching the language changes the displayed
			// name with no rebuild.
			return this.name.TryGetValue(Localization.Language, out s) ? s : "none";
		}}

        /// <summary>
        /// Возвращает описание перка, в зависимости от установленного языка локализации
        /// </summary>
		public string Description { get {
			string s;
			return this.description.TryGetValue(Localization.Language, out s) ? s : "none";
		}}
	}
}
