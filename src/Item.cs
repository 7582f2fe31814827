/*
 * Represents one concrete item instance on top of a shared ItemTemplate, adding quantity, an
 * upgrade level capped at 15, current durability and a set of modifier flags. The stat properties
 * read the template and scale it by the upgrade level and by modifier sums, and damage and defence
 * also by wear from BadDurabilityFactor. Each private Mods method returns a signed weighted sum of
 * the ten flags; most are added to 1.0 to form a multiplier, while ModsAttack and ModsDefence add
 * flat points. The template is looked up lazily from ItemId through VirtualItemDB when only an id
 * was set, as with the parameterless constructor.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс реализующий функционал заточки, прочности предметов и развесовку характеристик
/// </summary>
public class Item
{

    public int ItemId;
    
    /// <summary>
    /// Filled on first access by the Template property when it is null.
    /// </summary>
    ItemTemplate template;

    int _quantity;

    public bool isEquipped;

    int _upgrade = 0;

    /// <summary>
    /// Stays −1 until a template-based constructor sets it.
    /// </summary>
    public int CurrentDurability = -1;

	/// <summary>
	/// Flags of 0 or 1 indexed by the constants below; SetMod sets at most one of them per call.
	/// </summary>
	public int[] Mods = new int[10];

	public const int Massive = 0; // Массивный
	public const int Keen = 1; //Острый
	public const int Zealous = 2; //Рьяный
	public const int Hungry = 3; //Жаждущий
	public const int Occult = 4; //Тёмный
	public const int Hypnotic = 5; // Гипнотический
	public const int Cursed = 6; // Проклятый
	public const int Super = 7; // Превосходный
	public const int Ethereal = 8; // Невесомый
	public const int Superior = 9; // Превосходный

	private float ModsDmg()
	{
		// Massive alone gives 0.2, so damage is multiplied by 1.2; Hypnotic alone gives −0.9,
		// leaving a factor of 0.1.
		return Mods[Massive] * 0.2f + Mods[Keen] * 0.15f - Mods[Zealous] * 0.2f - Mods[Hungry] * 0.2f - Mods[Occult] * 0.2f
			- Mods[Hypnotic] * 0.9f + Mods[Cursed] * 0.1f + Mods[Super] * 0.25f - Mods[Ethereal] * 0.5f + Mods[Superior] * 0.1f;
	}

	private float ModsAttack()
	{
		// Added as flat points to the template's attack; Hypnotic alone subtracts 40.
		return Mods[Massive] * 10 + Mods[Keen] * 2 - Mods[Zealous] * 10 + Mods[Hungry] * 10 - Mods[Occult] * 5
			- Mods[Hypnotic] * 40 + Mods[Super] * 5 + Mods[Ethereal] * 10 + Mods[Superior] * 2;
	}

	private float ModsDefence()
	{
		return Mods[Massive] * 5 - Mods[Keen] * 5 - Mods[Zealous] * 10 - Mods[Hungry] * 30 - Mods[Occult] * 5
			+ Mods[Super] * 5 - Mods[Ethereal] * 10 + Mods[Superior] * 2;
	}

	private float ModsSPCost()
	{
		return Mods[Massive] * 0.2f - Mods[Zealous] * 0.1f - Mods[Hypnotic] * 0.5f + Mods[Super] * 0.2f - Mods[Ethereal] * 0.5f
			- Mods[Superior] * 0.1f;
	}

	private float ModsCost()
	{
		return Mods[Massive] * 0.1f + Mods[Keen] * 0.2f + Mods[Zealous] * 0.2f + Mods[Hungry] * 0.3f + Mods[Occult] * 0.35f
			+ Mods[Hypnotic] * 0.9f - Mods[Cursed] * 0.5f + Mods[Super] * 1 + Mods[Ethereal] * 0.1f + Mods[Superior] * 0.25f;
	}

	private float ModsSpeed()
	{
		return -Mods[Massive] * 0.2f + Mods[Zealous] * 0.3f + Mods[Hungry] * 0.05f - Mods[Occult] * 0.05f
			- Mods[Hypnotic] * 0.5f + Mods[Cursed] * 0.55f - Mods[Super] * 0.1f + Mods[Ethereal] * 0.5f + Mods[Superior] * 0.05f;
	}

	private float ModsWeight()
	{
		return Mods[Massive] * 0.2f - Mods[Keen] * 0.3f - Mods[Zealous] * 0.05f + Mods[Hungry] * 0.05f + Mods[Occult] * 0.05f
			- Mods[Hypnotic] * 0.5f + Mods[Super] * 0.2f - Mods[Ethereal] * 0.5f;
	}

	private float ModsDurability()
	{
		return Mods[Massive] * 0.2f - Mods[Keen] * 0.5f + Mods[Zealous] * 0.05f - Mods[Hypnotic] * 0.9f - Mods[Super] * 0.33f
			- Mods[Ethereal] * 0.5f + Mods[Superior] * 0.1f;
	}

	/// <summary>
	/// Returns the index of the first set flag, or −1 when none is set.
	/// </summary>
	public int GetMod()
	{
		for (int i = 0; i < Mods.Length; i++)
		{
			if (Mods[i] == 1)
			{
				return i;
			}
		}

		return -1;
	}

	private void SetMod(int index)
	{
		// An out-of-range index, including the default −1, leaves the item unmodified; Keen is
		// refused for template ids 31 and 33, Hypnotic is allowed only for 32 and 33, and Super
		// only for 31.
		if (index >= 0 && index < Mods.Length)
		{
			if (Template.ItemID == 31 || Template.ItemID == 33)
			{
				if (index == Keen)
				{
					return;
				}
			}
			if (index == Hypnotic && Template.ItemID != 32 && Template.ItemID != 33)
			{
				return;
			}
			if (index == Super && Template.ItemID != 31)
			{
				return;
			}

			Mods[index] = 1;
		}
	}

	/// <summary>
	/// Uses the first set flag. For Russian, the template's NameType picks the grammatical form;
	/// any other NameType breaks out of the switch, the scan moves on, and the result can end up
	/// empty.
	/// </summary>
	private string ModsPrefix()
	{
		for (int i = 0; i < Mods.Length; i++)
		{
			if (Mods[i] == 1)
			{
				switch (i)
				{
					case Massive:
						if (Localization.Language == "ru")
						{
							if (Template.NameType == "he")return"Массивный";
							if (Template.NameType == "she")return"Массивная";
							if (Template.NameType == "they")return"Массивные";
						}
						else
						{
							return "Massive";
						}
						break;

					case Keen:
						if (Localization.Language == "ru")
						{
							if (Template.NameType == "he")return"Острый";
							if (Template.NameType == "she")return"Острая";
							if (Template.NameType == "they")return"Острые";
						}
						else
						{
							return "Keen";
						}
						break;

					case Zealous:
						if (Localization.Language == "ru")
						{
							if (Template.NameType == "he")return"Рьяный";
							if (Template.NameType == "she")return"Рьяная";
							if (Template.NameType == "they")return"Рьяные";
						}
						else
						{
							return "Zealous";
						}
						break;
					
					case Hungry:
						if (Localization.Language == "ru")
						{
							if (Template.NameType == "he")return"Жаждущий";
							if (Template.NameType == "she")return"Жаждущая";
							if (Template.NameType == "they")return"Жаждущие";
						}
						else
						{
							return "Hungry";
						}
						break;
					
					case Occult:
						if (Localization.Language == "ru")
						{
							if (Template.NameType == "he")return"Тёмный";
							if (Template.NameType == "she")return"Тёмная";
							if (Template.NameType == "they")return"Тёмные";
						}
						else
						{
							return "Occult";
						}
						break;
					
					case Hypnotic:
						if (Localization.Language == "ru")
						{
							if (Template.NameType == "he")return"Гипнотический";
							if (Template.NameType == "she")return"Гипнотическая";
							if (Template.NameType == "they")return"Гипнотические";
						}
						else
						{
							return "Hypnotic";
						}
						break;

					case Cursed:
						if (Localization.Language == "ru")
						{
							if (Template.NameType == "he")return"Проклятый";
							if (Template.NameType == "she")return"Проклятая";
							if (Template.NameType == "they")return"Проклятые";
						}
						else
						{
							return "Cursed";
						}
						break;

					case Super:
						if (Localization.Language == "ru")
						{
							if (Template.NameType == "he")return"Превосходный";
							if (Template.NameType == "she")return"Превосходная";
							if (Template.NameType == "they")return"Превосходные";
						}
						else
						{
							return "Super";
						}
						break;

					case Ethereal:
						if (Localization.Language == "ru")
						{
							if (Template.NameType == "he")return"Невесомый";
							if (Template.NameType == "she")return"Невесомая";
							if (Template.NameType == "they")return"Невесомые";
						}
						else
						{
							return "Ethereal";
						}
						break;
					case Superior:
						if (Localization.Language == "ru")
						{
							if (Template.NameType == "he")return"Превосходный";
							if (Template.NameType == "she")return"Превосходная";
							if (Template.NameType == "they")return"Превосходные";
						}
						else
						{
							return "Superior";
						}
						break;
				}
			}
		}

		return string.Empty;
	}

    public Item()
    {

    }

    public Item(ItemTemplate template)
    {
        this.template = template;
        this.ItemId = template.ItemID;
        // A new item holds one unit at full template durability, with upgrade 0 and no modifier.
        _quantity = 1;

        CurrentDurability = template.Durability;
    }

    public Item (ItemTemplate template, int durability, int upgrade, int quantity, int mod = -1)
    {
        this.template = template;
        this.ItemId = template.ItemID;
        _quantity = quantity;
        _upgrade = upgrade;
		// SetMod reads Template, so the template field must already be assigned above.
		SetMod(mod);

        // Clamped to Durability, which depends on _upgrade and the modifier, so both have to be
        // set first.
        CurrentDurability = Mathf.Min(durability, Durability);
    }

    public void AddDurability(int value)
    {
        CurrentDurability += value;
        if (CurrentDurability < 0)
        {
            CurrentDurability = 0;
        }
        else if (CurrentDurability > Durability)
        {
            CurrentDurability = Durability;
        }
    }

    public void AddQuantity(int value)
    {
        // The quantity never drops below 0.
        _quantity = Mathf.Max(0, _quantity + value);
    }

    public int Quantity
    {
        get { return _quantity; }
    }

    public int Upgrade
    {
        get { return _upgrade; }
    }

    public void UpgradeUp()
    {
        _upgrade ++;
        // The upgrade level is capped at 15.
        if (_upgrade > 15)
        {
            _upgrade = 15;
        }
    }

    public string DamageToString()
    {
        // For example, MinDmg 40, upgrade 3, no modifiers and full durability gives 40 × 1.099 =
        // 43; the two values are then ordered so the smaller prints first.
        int x = (int)(Template.MinDmg * BadDurabilityFactor() * ( 1.0f + _upgrade * 0.033f + ModsDmg()));
        int y = (int)(Template.MaxDmg * BadDurabilityFactor() * ( 1.0f + _upgrade * 0.033f + ModsDmg()));

        if (y > x)
        {
            return  x + " - " + y;
        }
        else
        {
            return  y + " - " + x;
        }

      
    }

    public int DamageMin
    {
        get 
        {
            return (int)(Template.MinDmg * BadDurabilityFactor() * (1.0f + _upgrade * 0.033f + ModsDmg()));
        }
    }

    public int DamageMax
    {
        get 
        {
            return (int)(Template.MaxDmg * BadDurabilityFactor() * (1.0f + _upgrade * 0.033f + ModsDmg()));
        }
    }

    public float AverageDamage()
    {
        return  (Template.MinDmg + Template.MaxDmg) * BadDurabilityFactor() * 0.5f * (1.0f + _upgrade * 0.033f + ModsDmg());
    }

    /// <summary>
    /// Wear cuts stats but only once durability falls below 90 percent; e.g. 50 percent durability
    /// gives a factor of 0.6. An item of zero durability shows no wear.
    /// </summary>
    public float BadDurabilityFactor()
    {
        return Durability == 0 ? 1.0f : Mathf.Min(1.0f, (float) CurrentDurability / Durability  + 0.1f); 
    }
    public float CurrentDurabilityFactor()
    {
        // The raw durability ratio with no 10 percent allowance; Price, DamageAbsorption and
        // RepairCost use this ratio.
        return Durability == 0 ? 1.0f : (float)CurrentDurability / Durability; 
    }

    public int Attack()
    {
        return (int)(Template.Attack + _upgrade + ModsAttack());
    }

    public int Defence()
    {
        // The upgrade level adds flat defence only for items that are not weapons.
        return (int)(Template.Defence * BadDurabilityFactor() + (Template.Type1 != ItemTemplate.ItemBasicType.Weapon ? _upgrade : 0) + ModsDefence());
    }

    public int SPCost()
    {
        return (int)(Template.SPCost * (1.0f + ModsSPCost()));
    }

    public int Price
    {
        get
        {
            // For example, price 100, upgrade 5, no modifiers and half durability gives 100 × 2 ×
            // 0.5 = 100.
            return (int)((Template.Price * (1.0f + _upgrade / 5.0f + ModsCost())) * (Durability > 0 ? CurrentDurabilityFactor() : 1.0f));
        }
    }

    public float Speed
    {
        get 
        {
            // Inverse of the template speed: 500 gives 1.0 and 250 gives 2.0. A template speed of
            // 0 divides float by zero.
            return 500.0f / Template.Speed * (1.0f + ModsSpeed()); 
        }
    }

    public int DamageAbsorption
    {
        get 
        {
            return (int)(Template.DamageAbsorption * CurrentDurabilityFactor() * (1.0f + _upgrade * 0.01f) + _upgrade);
        }
    }

    public int[] Bodypart
    {
        get
        {
            return Template.Bodypart;
        }
    }

    public ItemTemplate.ItemBasicType Type1
    {
        get
        {
            return Template.Type1;
        }
    }

    public ItemTemplate.ItemAdvansedType Type2
    {
        get
        {
            return Template.Type2;
        }
    }

    public string Name
    {
        get
        {
            // The space is added even when the prefix is empty, so unmodified names begin with a
            // space; used items never show the "+N" suffix.
            return  ModsPrefix() + " " + Template.Name + (Template.Type1 != ItemTemplate.ItemBasicType.UsedItem ? ( _upgrade > 0 ? " +" + _upgrade : string.Empty) : string.Empty);
        }
    }

    public ItemTemplate Template
    {
        get
        {
            // Lazy lookup, so items created with only ItemId still resolve their template.
            if (template == null)
            {
                template = VirtualItemDB.GetItem(ItemId);
            }
            return template;
        }
    }


    public string Description
    {
        get
        {
            return Template.Description;
        }
    }


    public string VisualObjectPath
    {
        get
        {
            return Template.VisualObjectPath;
        }
    }

    public int RepairCost
    {
        get
        {   
            // For example, price 100 with no modifiers at 60 percent durability gives 100 × (1.25
            // − 0.75) + 1 = 51; a fully repaired item still costs 1.
            return (int)(Template.Price * (1.0f + ModsCost()) * (1.25f - CurrentDurabilityFactor() * 1.25f)) + 1;
        }
    }

    public int UpgradeCost
    {
        get
        {
            // Half of the upgraded price plus the repair cost, so a worn item costs more to
            // upgrade.
            return (int)((Template.Price * (1.0f + _upgrade / 5.0f + ModsCost()) + RepairCost) * 0.5f);
        }
    }

    public int ArmorPenetration
    {
        get
        {
            return Template.ArmorPenetration;
        }
    }

    public int Weight
    {
        get
        {
            return (int)(Template.Weight * (1.0f + ModsWeight()));
        }
    }

    public int Durability
    {
        get
        {
            // Upgrades add 10 percent each; for example, template durability 100 at upgrade 5
            // gives 150.
            return (int)(Template.Durability * (1.0f + _upgrade/10.0f + ModsDurability()));
        }
    }


}
