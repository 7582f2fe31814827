using MyUtils;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityTimer;

/// <summary>
/// Класс, содержащий основную информацию и функции, которые относятся к игроку, а также к игровому персонажу.
/// Содержит все необходимые функции и данные игрока.
/// </summary>
public class Player {
    #region Константы
    /// <summary>
    /// Limb indexes into DamagedLimbs, which has 6 entries. GetAverageDefence relies on the range
    /// 0..5.
    /// </summary>
    internal const byte LeftHand = 0;
	internal const byte Head = 1;
	internal const byte Body = 2;
	internal const byte RightHand = 3;
	internal const byte RightLeg = 4;
	internal const byte LeftLeg = 5;

	/// <summary>
	/// Effect indexes into Effects, which has 5 entries, holding the remaining time in turn-time
	/// units.
	/// </summary>
	internal const byte HealEffect = 0;
	internal const byte SpeedEffect = 1;
	internal const byte DefenceEffect = 2;
	internal const byte AccuracyEffect = 3;
	internal const byte BleedingEffect = 4;
    #endregion

    #region Поля класса
    /// <summary>
    /// Содержит список перков данного игрока
    /// </summary>
    public Perks SelfPerks = null;
    /// <summary>
    /// Показывает, что сейчас ход данного игрока
    /// </summary>
    public bool YouTurn;
    /// <summary>
    /// Тип игрока: 0 - враг, 1 - игрок, 2 - наемник
    /// </summary>
	public int Type;
    /// <summary>
    /// Состояние, в котором находится игрок, определяет текущее действие игрока
    /// </summary>
	public BasicStatus Status = BasicStatus.None;
    /// <summary>
    /// Определяет, будет ли враг убегать при ОЗ менее 50%
    /// </summary>
	public bool AiSmartRun;
    /// <summary>
    /// Определяет, будет ли враг уходить в оборону, чтобы предотвратить свою смерть
    /// </summary>
	public bool AiDefender;
    /// <summary>
    /// Показывает, будет ли данный враг считаться как враг игрока
    /// </summary>
	public bool AiStranger;
    /// <summary>
    /// Определяет, будет ли враг сбегать с вероятностью 50%
    /// </summary>
	public bool Ai50Run;
    /// <summary>
    /// Определяет, будет ли враг только убегать в свой ход
    /// </summary>
	public bool AiOnlyRun;
    /// <summary>
    /// Определяет, будет ли враг двигаться
    /// </summary>
	public bool AiNoMove;
    /// <summary>
    /// Определяет, будет ли враг пить зелья защиты
    /// </summary>
	public bool AiDrinkArmor;
    /// <summary>
    /// Определяет, будет ли враг пить зелья здоровья
    /// </summary>
	public bool AiDrinkLife;
    /// <summary>
    /// Определяет, будет ли враг пить зелья скорости
    /// </summary>
	public bool AiDrinkSpeed;
    /// <summary>
    /// Определяет, будет ли враг пить зелья точности
    /// </summary>
	public bool AiDrinkAccuracy;
    /// <summary>
    /// Определяет, будет ли враг атаковать тех, кому отнимает здоровье
    /// </summary>
	public bool AiSoulDestruction;
    /// <summary>
    /// Определяет, будет ли враг атаковать тех, кого парализовал
    /// </summary>
    public bool AiControlImmune;
    /// <summary>
    /// Содержит точки возможной атаки врага
    /// </summary>
    public int[] AiAttackBodyPart;
    /// <summary>
    /// Время до конца текущего хода данного игрока
    /// </summary>
    public float CurrentTime;
    /// <summary>
    /// Показывает, находится ли игрок в положении защиты
    /// </summary>
    public bool DefensiveStance;
    /// <summary>
    /// Определяет характеристику здоровья игрока
    /// </summary>
    public int Life;
    /// <summary>
    /// Определяет характеристику выносливости игрока
    /// </summary>
    public int Endurance;
    /// <summary>
    /// Определяет характеристику силы игрока
    /// </summary>
    public int Strength;
    /// <summary>
    /// Определяет характеристику скорости игрока
    /// </summary>
    public int Speed;
    /// <summary>
    /// Текущее количество игровой валюты владельца данного экземпляра
    /// </summary>
    private int gold;
    /// <summary>
    /// Уникальный идентификатор игрока для сетевой игры
    /// </summary>
    public int id;

    /// <summary>
    /// Список всех посещенных текущим игроком локаций, тип <see cref="System.String"/>, уже переведенных в нижний регистр
    /// </summary>
    private List<string> tempVisitedRooms = new List<string>();
    #endregion

    #region Инициализация
    /// <summary>
    /// Определяет, является ли данный объект Player ботом
    /// </summary>
    internal bool AI;
    /// <summary>
    /// Определяет массив конституций игрока (тело), которая относится к побочным параметрам
    /// (не влияет на статистику и характеристики игрока)
    /// </summary>
	public float[] Constitution = new float[]{1, 1, 1, 1, 1, 1, 1};
    /// <summary>
    /// Массив, определяющий урон конечностей игрока
    /// </summary>
    public int[] DamagedLimbs = new int[6];
    /// <summary>
    /// Массив, определяющий оставшееся время действия эффектов у игрока
    /// </summary>
    public int[] Effects = new int[5];
    /// <summary>
    /// Хранит имя текущего игрока
    /// </summary>
    public string Name = string.Empty;
    /// <summary>
    /// Определяет инфляцию товаров в магазине
    /// </summary>
	public float ShopExp = 7;
    /// <summary>
    /// Определяет здоровье игрока, используется в бою
    /// </summary>
	public int HP = 500;
    /// <summary>
    /// Определяет запас сил игрока, используется в бою
    /// </summary>
	public float SP = 500;
    /// <summary>
    /// Уменьшается защита и броня персонажа
    /// </summary>
    public float FleeFactor = 1;
    /// <summary>
    /// Содержит текущий инвентарь игрока
    /// </summary>
    public Inventory SelfInventory = new Inventory();
    #endregion
    #region Методы и свойства, относящиеся к работе с игроком
    /// <summary>
    /// Конструктор, автоматически инициализирует <c>SelfPerks</c>
    /// </summary>
    public Player() {
        // Perks needs its owner so that purchases can spend this player's Gold.
        SelfPerks = new Perks(this);
    }

    /// <summary>
    /// Очищает список посещенных локаций
    /// </summary>
    public void ClearVisitedRooms() {
        tempVisitedRooms.Clear();
    }

    /// <summary>
    /// Добавляет новую посещенную локацию в список текущих, а также переводит название в нижний регистр
    /// Если такая локация уже была посещена ранее, не делает ничего
    /// </summary>
    /// <param name="roomName">Имя новой локации</param>
    public void AddVisitedRoom(string roomName) {
        // Names are stored lower-case so that repeated visits are matched regardless of case. A
        // null roomName throws.
        if (!RoomIsVisited(roomName.ToLower()))
            tempVisitedRooms.Add(roomName.ToLower());
    }

    /// <summary>
    /// Определяет, была ли игроком уже посещена данная локация
    /// </summary>
    /// <param name="roomName">Проверяемое название локации</param>
    /// <returns>Возвращает <c>true</c>, если локация была посещена ранее, или <c>false</c> в остальных случаях.</returns>
    public bool RoomIsVisited(string roomName) {
        return tempVisitedRooms.Contains(roomName.ToLower());
    }

    /// <summary>
    /// Выдает игроку начальную экипировку, а также прибавляет определенное количество денег
    /// </summary>
    public void GiveEquip() {
        // Gold is written to the field directly, so starting equipment does not trigger the
        // autosave that the Gold setter schedules.
        if (Portals.Chaos)
            gold += 500;
        else
            gold += 200;
        SelfInventory.AddItem(new Item(VirtualItemDB.GetItem(1)));
        SelfInventory.AddItem(new Item(VirtualItemDB.GetItem(100)));
        SelfInventory.AddItem(new Item(VirtualItemDB.GetItem(100)));
        SelfInventory.AddItem(new Item(VirtualItemDB.GetItem(100)));
        SelfInventory.AddItem(new Item(VirtualItemDB.GetItem(5)));
        // Every starting item is equipped. Inventory decides which slot each item goes into.
        foreach (Item t in SelfInventory.Items)
            SelfInventory.EquipItem(t);
        Lobby.self.Doll.Set(SelfInventory.GetEquppedIDMass());
    }

    /// <summary>
    /// Сохраняет информацию об игроке в PlayerPrefs
    /// </summary>
    public void Save() {
        // Constitution floats are stored as thousandths, so 1.2345 is saved as 1234, and precision
        // beyond three decimals is lost.
        int[] constitution = new int[Constitution.Length];
        for (int i = 0; i < Constitution.Length; i++)
            constitution[i] = (int)(Constitution[i] * 1000);
        // Each item takes 5 ints: id, durability, upgrade, quantity, mod. Load relies on this
        // order and on the length being a multiple of 5.
        int[] inventory = new int[SelfInventory.Items.Count * 5];
        List<int> equipedItems = new List<int>();
        for (int i = 0; i < SelfInventory.Items.Count; i++) {
            inventory[i * 5] = SelfInventory.Items[i].ItemId;
            inventory[i * 5 + 1] = SelfInventory.Items[i].CurrentDurability;
            inventory[i * 5 + 2] = SelfInventory.Items[i].Upgrade;
            inventory[i * 5 + 3] = SelfInventory.Items[i].Quantity;
            inventory[i * 5 + 4] = SelfInventory.Items[i].GetMod();
            // Equipped items are saved as indexes into the item list, not as slots. On load,
            // EquipItem picks the slot again.
            for (int j = 0; j < SelfInventory.Paperdoll.Length; j++) {
                if (SelfInventory.Items[i] == SelfInventory.Paperdoll[j])
                    equipedItems.Add(i);
            }
        }
        int[] avaliablePerks = new int[SelfPerks.AvailablePerksMask.Length];
        for (int i = 0; i < SelfPerks.AvailablePerksMask.Length; i++)
            if (SelfPerks.AvailablePerksMask[i])
                avaliablePerks[i] = 1;
        // Single-character keys label each field. Load and StartGame.UpdateNames read the same
        // keys ("M", "d", "e"), so renaming a key breaks existing saves.
        PlayerPrefs.SetString("slot" + StartGame.Slot, PushString.SetString("M", Name) +
            PushString.PackIntMass("3", new int[]{Life, Endurance, Strength, Speed}) +
            PushString.SetString("5", "" + gold) + PushString.PackIntMass("N", constitution) + PushString.PackIntMass("1", inventory) +
            PushString.PackIntMass("9", equipedItems.ToArray()) + PushString.PackIntMass("a", avaliablePerks) +
            PushString.PackIntMass("b", Portals.GetFoundPortals()) + PushString.PackInt("c", (int)(ShopExp * 100)) +
            PushString.PackInt("d", Portals.Chaos ? 1 : 0) + PushString.PackInt("e", Portals.Lvl));
    }

    /// <summary>
    /// Загружает и заполняет поля <c>Player</c> из PlayerPrefs
    /// </summary>
    public void Load() {
        PushString save = new PushString(PlayerPrefs.GetString("slot" + StartGame.Slot));
        // A slot with no save data leaves every field at its current value.
        if (save.Text != null) {
            if (save.ContainKeyNew("M"))
                Name = save.GetStringNew("M");
            if (save.ContainKeyNew("5"))
                int.TryParse(save.GetStringNew("5"), out gold);
            if (save.ContainKeyNew("3")) {
                int[] sta = save.UnpackIntMass("3");
                // Stats are applied only when all four are present, so a damaged block never sets
                // them partly.
                if (sta.Length == 4) {
                    Life = sta[0];
                    Endurance = sta[1];
                    Strength = sta[2];
                    Speed = sta[3];
                }

            }
            if (save.ContainKeyNew("N")) {
                int[] con = save.UnpackIntMass("N");
                if (con.Length == Constitution.Length)
                    for (int i = 0; i < Constitution.Length; i++)
                        Constitution[i] = con[i] * 0.001f;
            }
            if (save.ContainKeyNew("1") && save.ContainKeyNew("9")) {
                int[] equip = save.UnpackIntMass("1");
                int[] equiped = save.UnpackIntMass("9");
                // If the item block is not a multiple of 5, the current inventory is kept as it
                // is.
                if (equip.Length % 5 == 0) {
                    SelfInventory = new Inventory();
                    for (int i = 0; i < equip.Length; i += 5) {
                        Item temp = new Item(VirtualItemDB.GetItem(equip[i]),
                            equip[i + 1], equip[i + 2], equip[i + 3], equip[i + 4]);
                        SelfInventory.Items.Add(temp);
                        for (int j = 0; j < equiped.Length; j++) {
                            // i / 5 turns the flat offset back into the item index written by
                            // Save.
                            if (i / 5 == equiped[j]) {
                                SelfInventory.EquipItem(temp);
                                break;
                            }
                        }
                    }
                }
            }
            if (save.ContainKeyNew("a")) {
                int[] perks = save.UnpackIntMass("a");
                // A shorter perk array is accepted, so saves made with fewer perks still load.
                // Perks already set in the mask are never cleared here.
                if (perks.Length <= SelfPerks.AvailablePerksMask.Length) {
                    for (int i = 0; i < perks.Length; i++)
                        if (perks[i] == 1)
                            SelfPerks.AvailablePerksMask[i] = true;
                }
            }
            if (save.ContainKeyNew("b"))
                Portals.SetFoundPortals(save.UnpackIntMass("b"));
        }
        // These keys are read even when the slot text is null. Absent keys leave ShopExp, Chaos
        // and Lvl unchanged.
        if (save.ContainKeyNew("c")) {
            ShopExp = save.UnpackInt("c") ?? 900;
            ShopExp *= 0.01f;
        }
        if (save.ContainKeyNew("d")) {
            int x = save.UnpackInt("d") ?? 0;
            Portals.Chaos = x == 1;
        }
        if (save.ContainKeyNew("e"))
            Portals.Lvl = save.UnpackInt("e") ?? 0;
        // The doll and body are refreshed even when nothing loaded, so they show the player's
        // current state.
        Lobby.self.Doll.Set(SelfInventory.GetEquppedIDMass());
        Lobby.self.bodyCustom.UnBake();
        Lobby.self.bodyCustom.Scales = Constitution;
        Lobby.self.bodyCustom.StartBake = true;
    }

    /// <summary>
    /// Содержит текущую атаку игрока
    /// </summary>
    internal int Attack {get{
        // Each penalty multiplies the ones before. A two-handed weapon with both arms and both
        // legs hurt gives 0.7 * 0.8 * 0.85 * 0.85 ≈ 0.40, times DeadlyFactor.
        float koef = 1f;
        Item eqp = SelfInventory.GetEquppedItem(Inventory.RHand);
        koef *= DeadlyFactor;
        if (eqp.Type2 == ItemTemplate.ItemAdvansedType.OneHandSword) {
            if (DamagedLimbs[RightHand] > 0)
                koef *= 0.5f;
        } else if (eqp.Type2 == ItemTemplate.ItemAdvansedType.TwoHandSword) {
            if (DamagedLimbs[RightHand] > 0)
                koef *= 0.7f;
            if (DamagedLimbs[LeftHand] > 0)
                koef *= 0.8f;
        }
        if (DamagedLimbs[LeftLeg] > 0)
            koef *= 0.85f;
        if (DamagedLimbs[RightLeg] > 0)
            koef *= 0.85f;
        // An active accuracy effect doubles attack, and STRONG HAND adds 10%.
        return (int)((this.BaseAttack + eqp.Attack()) * koef * (1 + (Effects[AccuracyEffect] > 0 ? 1 : 0)) * (SelfPerks.StrongHand ? 1.1f : 1f));
    }}

    /// <summary>
    /// Вывод в строку значения минимального и максимального урона с текущей экипировкой
    /// </summary>
    /// <returns>Возвращает строку с отображением минимального и максимального урона</returns>
    internal string DamageToString() {
        Item eqp = SelfInventory.GetEquppedItem(Inventory.RHand);
        // This display applies STRONG HAND to the minimum only and leaves out Retribution, so it
        // can differ from Damage.
        return (int)(eqp.DamageMin * (1 + Strength / 10f) * (SelfPerks.StrongHand ? 1.1f : 1f)) + " - " + (int)(eqp.DamageMax * (1 + Strength / 10f));
    }

    /// <summary>
    /// Содержит текущий урон игрока
    /// </summary>
    internal int Damage {get{
        Item eqp = SelfInventory.GetEquppedItem(Inventory.RHand);
        // While the accuracy effect is active, damage is always the weapon's maximum.
        if (Effects[AccuracyEffect] > 0)
            return (int)(eqp.DamageMax * (1 + Strength / 10f) * (SelfPerks.Retribution ? HP < MaxHP / 3f ? 1.4f : 1f : 1f));
        return (int)(UnityEngine.Random.Range(eqp.DamageMin * (SelfPerks.StrongHand ? 1.1f : 1f), eqp.DamageMax) *
            (1 + Strength / 10f) * (SelfPerks.Retribution ? HP < MaxHP / 3f ? 1.4f : 1f : 1f));
    }}

    /// <summary>
    /// Содержит текущее значение стоимости атаки в запасе сил для текущей экипировки игрока
    /// </summary>
    internal int AttackSpCost {get{
        return SelfInventory.GetEquppedItem(Inventory.RHand).SPCost();
    }}

    /// <summary>
    /// Вычисляет защиту игрока для указанной части конечности
    /// </summary>
    /// <param name="bodypart">Часть тела, для которой вычисляется защита</param>
    /// <param name="attackAngle">Угол атаки, обычно берется у бота</param>
    /// <returns>Возвращает результат вычисления</returns>
    public int GetDefence(int bodypart, float attackAngle = 180) {
        float koef = 1f * DeadlyFactor * (DefensiveStance ? 1.5f : 1f);
        // attackAngle is reused as a multiplier: 180 → 1, 120/240 → 0.9, 60/300 → 0.7, any other
        // angle → 0.5. Only exact values match.
        attackAngle = attackAngle == 180f ? 1f : (attackAngle == 120f || attackAngle == 240f) ? 0.9f :
            (attackAngle == 60f || attackAngle == 300f) ? 0.7f : 0.5f;
        if (DamagedLimbs[RightLeg] > 0)
            koef *= 0.85f;
        if (DamagedLimbs[LeftLeg] > 0)
            koef *= 0.85f;
        int ret = 0;
        switch (bodypart) {
            case LeftHand:
                ret += 20 + SelfInventory.GetEquppedItem(Inventory.LForearm).Defence() +
                    SelfInventory.GetEquppedItem(Inventory.LShoulder).Defence() +
                    SelfInventory.GetEquppedItem(Inventory.BodyUnderware).Defence();
            break;

            case Head:
                ret += 30 + SelfInventory.GetEquppedItem(Inventory.Head).Defence();
            break;

            case RightHand:
                ret += 20 + SelfInventory.GetEquppedItem(Inventory.RShoulder).Defence() +
                    SelfInventory.GetEquppedItem(Inventory.RForearm).Defence() +
                    SelfInventory.GetEquppedItem(Inventory.BodyUnderware).Defence();
            break;

            case LeftLeg:
                ret += 15 + SelfInventory.GetEquppedItem(Inventory.Feet).Defence() +
                    SelfInventory.GetEquppedItem(Inventory.LLeg).Defence() +
                    SelfInventory.GetEquppedItem(Inventory.LegsUnderware).Defence();
            break;

            case RightLeg:
                ret += 15 + SelfInventory.GetEquppedItem(Inventory.Feet).Defence() +
                    SelfInventory.GetEquppedItem(Inventory.RLeg).Defence() +
                    SelfInventory.GetEquppedItem(Inventory.LegsUnderware).Defence();
            break;

            case Body:
                ret += 0 + SelfInventory.GetEquppedItem(Inventory.Body).Defence() + SelfInventory.GetEquppedItem(Inventory.BodyUnderware).Defence();
            break;
        }
        // A shield or sword adds block only for attacks from 120–240 degrees (multiplier above
        // 0.7).
        if (attackAngle > 0.7f) {
            if (SelfInventory.GetEquppedItem(Inventory.LHand).Type1 == ItemTemplate.ItemBasicType.Shield)
                ret += (int)(SelfInventory.GetEquppedItem(Inventory.LHand).Defence() * (DamagedLimbs[LeftHand] > 0 ? 0.5f : 1f));
            if (SelfInventory.GetEquppedItem(Inventory.RHand).Type2 == ItemTemplate.ItemAdvansedType.OneHandSword)
                ret += (int)(SelfInventory.GetEquppedItem(Inventory.RHand).Defence() * (DamagedLimbs[RightHand] > 0 ? 0.5f : 1f));
            if (SelfInventory.GetEquppedItem(Inventory.RHand).Type2 == ItemTemplate.ItemAdvansedType.TwoHandSword)
                ret += (int)(SelfInventory.GetEquppedItem(Inventory.RHand).Defence() *
                    (DamagedLimbs[RightHand] > 0 ? 0.7f : 1f) * (DamagedLimbs[LeftHand] > 0 ? 0.8f : 1f));
        }
        // Example: ret 50, BaseDefence 10, koef 1.5, FleeFactor 1, angle 0.9 gives (int)(60 *
        // 1.35) = 81.
        return (int)((ret + this.BaseDefence) * koef * FleeFactor * attackAngle);
    }

    /// <summary>
    /// Вычисляет среднюю защиту по всем частям тела
    /// </summary>
    /// <returns>Возвращает результат вычислений</returns>
    public int GetAverageDefence() {
        int ret = 0;
        // This uses the default angle of 180 for every limb, so it gives frontal defence.
        for (int i = 0; i < 6; i++)
            ret += this.GetDefence(i);
        // Integer division truncates the average.
        ret /= 6;
        return ret;
    }

    /// <summary>
    /// Поглощает часть урона игроком (Броней), наносит урон определенной части конечности
    /// (50% на определенную конечность, и 50% для соседней)
    /// </summary>
    /// <param name="bodypart">Часть конечности, на которой должен быть изменен урон</param>
    /// <returns>Возвращает значение поглощенного брони урона</returns>
    public int GetAbsorb(int bodypart) {
        int ret = 0;
        // Range(0, 20) returns 0..19, so 1 in 20 hits bypasses armour, and no armour loses
        // durability on those hits.
        if (UnityEngine.Random.Range(0, 20) != 0) { // 5% шанс, что броня не поглотит урон
            switch (bodypart) {
                case LeftHand:
                    ret += SelfInventory.GetEquppedItem(Inventory.BodyUnderware).DamageAbsorption / 2;
                    SelfInventory.GetEquppedItem(Inventory.BodyUnderware).AddDurability(-1);
                    if (UnityEngine.Random.Range(0, 2) == 0) {
                        ret += SelfInventory.GetEquppedItem(Inventory.LShoulder).DamageAbsorption;
                        SelfInventory.GetEquppedItem(Inventory.LShoulder).AddDurability(-1);
                    } else {
                        ret += SelfInventory.GetEquppedItem(Inventory.LForearm).DamageAbsorption;
                        SelfInventory.GetEquppedItem(Inventory.LForearm).AddDurability(-1);
                    }
                    break;
                case Head:
                    ret += SelfInventory.GetEquppedItem(Inventory.Head).DamageAbsorption;
                    SelfInventory.GetEquppedItem(Inventory.Head).AddDurability(-1);
                    break;
                case RightHand:
                    ret += SelfInventory.GetEquppedItem(Inventory.BodyUnderware).DamageAbsorption;
                    SelfInventory.GetEquppedItem(Inventory.BodyUnderware).AddDurability(-1);
                    if (UnityEngine.Random.Range(0, 2) == 0) {
                        ret += SelfInventory.GetEquppedItem(Inventory.RShoulder).DamageAbsorption;
                        SelfInventory.GetEquppedItem(Inventory.RShoulder).AddDurability(-1);
                    } else {
                        ret += SelfInventory.GetEquppedItem(Inventory.RForearm).DamageAbsorption;
                        SelfInventory.GetEquppedItem(Inventory.RForearm).AddDurability(-1);
                    }
                    break;
                case LeftLeg:
                    ret += SelfInventory.GetEquppedItem(Inventory.LegsUnderware).DamageAbsorption;
                    SelfInventory.GetEquppedItem(Inventory.LegsUnderware).AddDurability(-1);
                    if (UnityEngine.Random.Range(0, 2) == 0) {
                        ret += SelfInventory.GetEquppedItem(Inventory.Feet).DamageAbsorption;
                        SelfInventory.GetEquppedItem(Inventory.Feet).AddDurability(-1);
                    } else {
                        ret += SelfInventory.GetEquppedItem(Inventory.LLeg).DamageAbsorption;
                        SelfInventory.GetEquppedItem(Inventory.LLeg).AddDurability(-1);
                    }
                    break;
                case RightLeg:
                    ret += SelfInventory.GetEquppedItem(Inventory.LegsUnderware).DamageAbsorption;
                    SelfInventory.GetEquppedItem(Inventory.LegsUnderware).AddDurability(-1);
                    if (UnityEngine.Random.Range(0, 2) == 0) {
                        ret += SelfInventory.GetEquppedItem(Inventory.Feet).DamageAbsorption;
                        SelfInventory.GetEquppedItem(Inventory.Feet).AddDurability(-1);
                    } else {
                        ret += SelfInventory.GetEquppedItem(Inventory.RLeg).DamageAbsorption;
                        SelfInventory.GetEquppedItem(Inventory.RLeg).AddDurability(-1);
                    }
                    break;
                case Body:
                    ret += SelfInventory.GetEquppedItem(Inventory.BodyUnderware).DamageAbsorption;
                    SelfInventory.GetEquppedItem(Inventory.BodyUnderware).AddDurability(-1);
                    ret += SelfInventory.GetEquppedItem(Inventory.Body).DamageAbsorption;
                    SelfInventory.GetEquppedItem(Inventory.Body).AddDurability(-1);
                    break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Определяет скорость в бою игрока при перемещении
    /// (Как часто он делает ход)
    /// </summary>
    internal float MoveSpeed {get{
        // Equipped weight above 20 + 15 * Endurance adds to the turn time. With Endurance 2,
        // weight 60 adds 10.
        return 500f / (SpeedTime + Mathf.Max(0, SelfInventory.EuippedWeight() - 20 - 15 * Endurance));
    }}

    /// <summary>
    /// Определяет скорость игрока в бою при атаке
    /// (Как часто атакует текущим оружием)
    /// </summary>
    internal float AttackSpeed {get {
        return SelfInventory.GetEquppedItem(Inventory.RHand).Speed * 500f / SpeedTime;
    }}

    /// <summary>
    /// Содержит значение скорости персонажа в бою при атаке
    /// </summary>
    internal int AttackTime {get{
        return (int)(SpeedTime / SelfInventory.GetEquppedItem(Inventory.RHand).Speed);
    }}

    /// <summary>
    /// Содержит значение скорости персонажа в бою при перемещении
    /// (на таком ведь ходу будет перемещаться игрок)
    /// </summary>
    internal int MoveTime {get{
        // Each injured leg adds one more base time, so a move takes up to 3× as long.
        return (SpeedTime + Mathf.Max(0, SelfInventory.EuippedWeight() - 20 - 15 * Endurance)) *
            (1 + (DamagedLimbs[RightLeg] > 0 ? 1 : 0) + (DamagedLimbs[LeftLeg] > 0 ? 1 : 0));
    }}

    /// <summary>
    /// Содержит стоимость запаса сил игрока при беге
    /// </summary>
    public float RunSPCost {get{
        return 100 + SelfInventory.EuippedWeight();
    }}

    /// <summary>
    /// Вычисляет процент здоровья (от 0 до 1)
    /// </summary>
    public float PercentHp {get{
        // MaxHP is a float, so this division is not truncated to an integer.
        return HP / MaxHP;
    }}

    /// <summary>
    /// Вычисялет процент наличия запаса сил (от 0 до 1)
    /// </summary>
    public float PercentSp {get{
        return SP / MaxSP;
    }}

    /// <summary>
    /// Восстанавливает запас сил за величину времени хода
    /// </summary>
    /// <param name="time">Величина времени хода</param>
    public void RegenSP(int time) {
        // Restores MaxSP / 5000 per time unit, scaled by DeadlyFactor. Passing a negative time
        // drains SP instead.
        AddSP(MaxSP/5000f * time * this.DeadlyFactor);
    }
		
    /// <summary>
    /// Увеличивает (или уменьшает) количество сил
    /// </summary>
    /// <param name="value">Какая сумма должна быть дана игроку</param>
    public void AddSP(float value) {
        SP = Mathf.Max(0, Mathf.Min(MaxSP, SP + value));
    }

    /// <summary>
    /// Увеличивает (или уменьшает) здоровье игрока
    /// </summary>
    /// <param name="value">Какая сумма должна быть дана игроку (Или отнята)</param>
    public void AddHP(float value) {
        HP = (int)Mathf.Max(0, Mathf.Min(MaxHP, HP + value));
        // Reaching full HP clears all limb injuries.
        if (HP == MaxHP)
            RegenLimbsFull();
    }

    /// <summary>
    /// Определяет максимальное здоровье игрока
    /// </summary>
    internal float MaxHP { get {
        // Max grows 10% per Life point: Life 5 gives (int)(500 * 1.61) = 805.
        return (int)(500 * Mathf.Pow(1.1f, Life));
    }}

    /// <summary>
    /// Определяет максимальный запас сил игрока
    /// </summary>
    internal float MaxSP { get {
        return (int)(500 * Mathf.Pow(1.1f, Endurance));
    }}

    /// <summary>
    /// Возвращает (одно значение) текущую скорость персонажа
    /// </summary>
    internal int SpeedTime {get{
        // Speed * (33 - Speed) peaks at Speed 16–17 (272). At Speed 10 with no effects the result
        // is 500 - 230 = 270. The speed effect scales the reduction ×1.2 and the defence effect
        // ×0.8, so the speed effect shortens turns.
        return (int)(500 - Speed * (33 - Speed) * (1f + (Effects[SpeedEffect] > 0 ? 0.2f : 0f) - (Effects[DefenceEffect] > 0 ? 0.2f : 0f)));
    }}

    /// <summary>
    /// Определяет базовую атаку игрока, не зависящую от веса экипировки и конечностей
    /// </summary>
    internal int BaseAttack {get {
        return 100 + this.Lvl;
    }}

    /// <summary>
    /// Определяет базовую защиту игрока, не зависящую от веса экипировки и конечностей
    /// </summary>
    internal int BaseDefence {get {
        return (5 + this.Lvl) * (SelfPerks.Dodger ? 2 : 1);
    }}

    /// <summary>
    /// Определяет текущий процент "бодрости", влияет на здоровье, запас здоровья, атаку и защиту
    /// </summary>
    internal float DeadlyFactor { get {
        if (SelfPerks.ImmunityToPain)
            return 1f;
        else
			return 0.5f + Math.Min(1f, HP * 2 / MaxHP) * 0.5f;
    }}
    #endregion
    #region Функции интерфейса игрока
    /// <summary>
    /// Сбрасывает защиту/уклонение, а также <c>FleeFactor</c>
    /// </summary>
    public void ResetDefence()
    {
        FleeFactor = 1;
        DefensiveStance = false;
    }

    /// <summary>
    /// Лечит конечности игрока в течении величины времени хода
    /// </summary>
    /// <param name="time">Величина хода</param>
    public void RegenLimbs(int time) {
        for (int i = 0; i < DamagedLimbs.Length; i++) {
            // Injuries of 10000 or more are never healed here, only by RegenLimbsFull.
            if (DamagedLimbs[i] < 10000) {
                if (SelfPerks.ImmunityToPain)
                    DamagedLimbs[i] = 0;
                else
                    DamagedLimbs[i] = Mathf.Max(0, DamagedLimbs[i] - time);
            }
        }
    }

    /// <summary>
    /// Уменьшает величину действия каждого эффектам на величину времени
    /// </summary>
    /// <param name="time">Величина времени</param>
    public void Detoxication(int time) {
        int dtime = 0;
        for (int i = 0; i < Effects.Length; i++) {
            // dtime is limited to the time the effect has left, so healing and bleeding stop when
            // the effect ends.
            if (Effects[i] > time)
                dtime = time;
            else
                dtime = Effects[i];
            if (i == BleedingEffect) {
                // Bleeding never takes HP or SP below 1.
                HP = Mathf.Max(1, HP - dtime/2);
                SP = Mathf.Max(1, SP - dtime/4);
            }
            if (i == HealEffect) {
                // Heals 2/14 of 1% of MaxHP per time unit: 140 units heal 20% of MaxHP.
                AddHP(dtime/14f*2f*MaxHP*0.01f);
                RegenLimbs(dtime);
                // The heal effect drains SP as it heals.
                RegenSP(-dtime);
            }
            Effects[i] = Mathf.Max(0, Effects[i] - time);
        }
    }

    /// <summary>
    /// Возвращает здоровье всех конечностей игрока на 0
    /// </summary>
    public void RegenLimbsFull() {
        for (int i = 0; i < DamagedLimbs.Length; i++)
            DamagedLimbs[i] = 0;
    }
    #endregion
    /// <summary>
    /// Вычисление уровня игрока
    /// </summary>
    public int Lvl { get {
        // Every stat point raises the level by one, starting from level 1.
        return Life + Strength + Speed + Endurance + 1;
    }}

    /// <summary>
    /// Текущее количество игровой валюты данного экземпляра
    /// </summary>
    public int Gold {
        get {
            return gold;
        }
        set {
            if (!AI) {
                // Every change to Gold by a non-AI player schedules a save 0.1 s later, including
                // the changes made during Load.
                new UnityTimer.Timer (() => {
                    Save();
                }, 0.1f);
            }
            gold = value;
        }
    }

    /// <summary>
    /// Определяет текущий статус игрока
    /// </summary>
    public enum BasicStatus {
        None, // Ничего не делает
        InTown, // в городе
        MiniLobby, // в локации
        OnLocation, // в походе
        CreateChar,  // создает персонажа
        AfterBattle // после битвы
    }
}
