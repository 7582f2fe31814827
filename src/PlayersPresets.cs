/// <summary>
/// Enemies by map cell: cell 100 + n makes preset n (1–14, named as in SpecialHexCellParams.CellType);
/// n = 100 is the chaos mob, preset 0: no attribute points and the short sword, whatever the hero's level.
/// </summary>
public class PlayersPresets {
	/// <summary>
	/// Shared by every preset and only ever incremented here, so ids keep rising across all enemies
	/// made in a run: the first enemy gets 1, the next 2, whatever their presets.
	/// </summary>
	private static int lastId = 0;

	/// <summary>
	/// Each case passes life, endurance, strength, speed and gold, then the item ids to equip and
	/// the body-part indices the AI attacks, and sets that preset's extra AI flags after Create
	/// returns.
	/// </summary>
	public static Player CreatePlayer(int n) {
		Player pl;
		switch (n) {
			case 1: pl = Create(n, 0, 0, 0, 1, 60, new int[] {1}, new int[] {1, 2}); break;
			case 2: pl = Create(n, 1, 0, 1, 1, 80, new int[] {28}, new int[] {0, 2, 3});
				pl.AiSmartRun = true; break;
			case 3: pl = Create(n, 1, 1, 1, 2, 100, new int[] {29, 34}, new int[] {2, 4, 5});
				pl.AiDrinkLife = true; break;
			case 4: pl = Create(n, 2, 1, 1, 3, 150, new int[] {31}, new int[] {1, 2});
				pl.Ai50Run = true; pl.AiDrinkSpeed = true; break;
			case 5: pl = Create(n, 2, 2, 2, 2, 200, new int[] {33, 5}, new int[] {0, 1, 2, 3});
				pl.AiDrinkArmor = true; break;
			case 6: pl = Create(n, 2, 2, 3, 2, 200, new int[] {31, 34}, new int[] {2, 4, 5});
				pl.AiDrinkAccuracy = true; break;
			case 7: pl = Create(n, 4, 3, 4, 3, 500, new int[] {32, 5, 35, 36}, new int[] {1, 2});
				pl.AiSoulDestruction = true; pl.AiControlImmune = true; pl.AiDrinkLife = true; break;
			case 8: pl = Create(n, 2, 3, 2, 8, 250, new int[] {31}, new int[] {0, 3, 4, 5});
				pl.AiOnlyRun = true; break;
			case 9: pl = Create(n, 4, 4, 4, 10, 600, new int[] {33, 5}, new int[] {1, 2, 4});
				pl.AiDrinkSpeed = true; pl.AiSmartRun = true; pl.AiControlImmune = true; break;
			case 10: pl = Create(n, 3, 3, 4, 3, 300, new int[] {29, 5}, new int[] {1, 2});
				pl.AiNoMove = true; pl.AiDrinkArmor = true; break;
			case 11: pl = Create(n, 6, 3, 3, 2, 350, new int[] {28, 5}, new int[] {2, 3});
				pl.AiDrinkLife = true; break;
			case 12: pl = Create(n, 10, 5, 5, 3, 800, new int[] {32, 5, 37, 38}, new int[] {1, 2, 4, 5});
				pl.AiDrinkLife = true; pl.AiDrinkArmor = true; pl.AiSoulDestruction = true; pl.AiControlImmune = true; break;
			case 13: pl = Create(n, 5, 5, 5, 5, 500, new int[] {31, 34, 5, 35, 36}, new int[] {0, 1, 2, 3});
				pl.AiSmartRun = true; pl.AiDrinkAccuracy = true; break;
			case 14: pl = Create(n, 8, 7, 8, 6, 1200, new int[] {32, 5, 35, 36, 37, 38, 39}, new int[] {1, 2, 3});
				pl.AiSoulDestruction = true; pl.AiControlImmune = true; pl.AiDrinkSpeed = true; pl.AiDrinkLife = true; break;
			// Any n outside 1–14 lands here, so it gets the chaos stats; only n = 100 is also
			// named Chaos by Create.
			default:
				// Chaos: the same at every hero level, no stronger than preset 1.
				pl = Create(n, 0, 0, 0, 0, 60, new int[] {1}, new int[] {0, 1, 2, 3, 4, 5});
				break;
		}
		return pl;
	}

	private static Player Create(int n, int life, int endurance, int strength, int speed, int gold, int[] items, int[] attackParts) {
		Player pl = new Player();
		// AI is set first, so the Gold setter schedules no save.
		pl.AI = true;
		pl.Type = 0;
		pl.id = ++lastId;
		// For n = 5 the name is that of the CellType member whose value is 105; a value with no
		// member gives its digits as the name.
		pl.Name = n == 100 ? "Chaos" : ((SpecialHexCellParams.CellType)(100 + n)).ToString();
		pl.Life = life;
		pl.Endurance = endurance;
		pl.Strength = strength;
		pl.Speed = speed;
		pl.Gold = gold;
		// Each id becomes a fresh Item from its template, which is added to the inventory and then
		// equipped, in array order.
		foreach (int id in items) {
			Item item = new Item(VirtualItemDB.GetItem(id));
			pl.SelfInventory.AddItem(item);
			pl.SelfInventory.EquipItem(item);
		}
		pl.AiAttackBodyPart = attackParts;
		// HP and SP are filled only after the attributes and equipment are set, so they start at
		// the maxima those give; the int cast drops any fraction of MaxHP, so 57.9 gives 57.
		pl.HP = (int)pl.MaxHP;
		pl.SP = pl.MaxSP;
		return pl;
	}
}
