/*
 * Describes one kind of item, which Item instances share; a template is loaded either from a
 * key-value record or built directly by the short constructor. Names and descriptions are stored
 * per language code and chosen through Localization.Language. The nested ItemBodypart struct maps
 * between slot-name strings and shared int arrays of paperdoll slot indices. UnConverter compares
 * array references, so it recognises only the exact arrays handed out by Converter or held in the
 * static fields.
 */
using System;
using System.Collections.Generic;

public class ItemTemplate
{
    public struct ItemBodypart
    {
        public static int[] None = new int[0];
        /// <summary>
        /// new int[1] holds a single 0, the left-hand slot.
        /// </summary>
        public static int[] LHand = new int[1];
        public static int[] RHand = new int[] { 1 };
        public static int[] Feet = new int[] { 2 };
        public static int[] Head = new int[] { 3 };
        public static int[] BodyUnderwear = new int[] { 4 };
        public static int[] Body = new int[] { 5 };
        public static int[] LShoulder = new int[] { 6 };
        public static int[] RShoulder = new int[] { 7 };
        public static int[] LForearm = new int[] { 8 };
        public static int[] RForearm = new int[] { 9 };
        public static int[] LegsUnderwear = new int[] { 10 };
        public static int[] LLeg = new int[] { 11 };
        public static int[] RLeg = new int[] { 12 };

        /// <summary>
        /// A two-handed layout with the right hand first; Inventory.GetEquppedItemBySlots reads
        /// element 0, so a lookup there resolves to the right hand.
        /// </summary>
        public static int[] LRHand = new int[] { 1, 0 };

        public static int[] BodyAll = new int[] { 4, 5 };
        
        public static string UnConverter(int[] parts)
        {
            // These are reference comparisons: a newly allocated { 1 } array yields "None", not
            // "RHand".
            if (parts == None) return "None";
            if (parts == LHand) return "LHand";
            if (parts == RHand) return "RHand";
            if (parts == Feet) return "Feet";
            if (parts == Head) return "Head";
            if (parts == BodyUnderwear) return "BodyUnderwear";
            if (parts == Body) return "Body";
            if (parts == LShoulder) return "LShoulder";
            if (parts == RShoulder) return "RShoulder";
            if (parts == LForearm) return "LForearm";
            if (parts == RForearm) return "RForearm";
            if (parts == LegsUnderwear) return "LegsUnderwear";
            if (parts == LLeg) return "LLeg";
            if (parts == RLeg) return "RLeg";
            if (parts == LRHand) return "LRHand";
            if (parts == BodyAll) return "BodyAll";
            return "None";
        }

        public static int[] Converter(string parts)
        {
            switch (parts)
            {
                // Unknown names map to None, so the item occupies no slot and EquipItem changes
                // nothing.
                default: return None;
                case "None": return None;
                case "LHand": return LHand;
                case "RHand": return RHand;
                case "Feet": return Feet;
                case "Head": return Head;
                case "BodyUnderwear": return BodyUnderwear;
                case "Body": return Body;
                case "LShoulder": return LShoulder;
                case "RShoulder": return RShoulder;
                case "LForearm": return LForearm;
                case "RForearm": return RForearm;
                case "LegsUnderwear": return LegsUnderwear;
                case "LLeg": return LLeg;
                case "RLeg": return RLeg;
                case "LRHand": return LRHand;
                case "BodyAll": return BodyAll;
            }
        }
    }

    public enum ItemBasicType
    {
        None = - 1,
        Weapon = 0,
        Shield = 1,
        Armor = 2,
        UsedItem = 3,
        Loot = 4,
        WeaponAndShield = 5
    }

    public enum ItemAdvansedType
    {
        None = - 1,
        /// <summary>
        /// Explicit value 3 makes the following members continue from 4, so OneHandSword is 4 and
        /// ArmorRLeg is 13.
        /// </summary>
        ResetStats = 3,
        OneHandSword, TwoHandSword, Shield,
        Armor,
        ArmorLGlove, ArmorRGlove,
        ArmorLShoulder, ArmorRShoulder,
        ArmorLLeg, ArmorRLeg
    }

    public enum ItemConsume
    {
        Normal = 0,
        Stackable = 1
    }


    public string NameType;

    public int ItemID;

    /// <summary>
    /// Maps a language code to the localized text.
    /// </summary>
    Dictionary<string, string> name = new Dictionary<string, string>();

    Dictionary<string, string> description = new Dictionary<string, string>();
    public string VisualObjectPath = "none";
    public int[] Bodypart = new int[0];

    public ItemBasicType Type1 = ItemBasicType.None;
    public ItemAdvansedType Type2 = ItemAdvansedType.None;

    public ItemConsume StackType;
    
    public int Price;
    public int Weight;
    public int DamageAbsorption;
    /// <summary>
    /// These defaults survive only the short constructor, which does not set damage, attack or
    /// speed.
    /// </summary>
    public int MaxDmg = 60;
    public int MinDmg = 40;
    public int Attack = -5;
    public int SPCost;
    public int ArmorPenetration;
    public int Defence;
    public int Speed = 300;
    public int Durability = -1;

    public ItemTemplate(MyUtils.PushString info)
    {
        ItemID = info.GetInt("itemid");
        
        string[] strs = info.GetStrings("name");

        // The "name" strings are read as alternating language-code and text pairs. A repeated code
        // makes Dictionary.Add throw, and an odd count reads past the end of the array.
        for (int i = 0; i < strs.Length; i += 2)
        {
            name.Add(strs[i], strs[ i + 1]);
        }

        strs = info.GetStrings("description");

        // A description with fewer than two strings is skipped, so Description then returns
        // "none".
        if (strs.Length > 1)
        {
            for (int i = 0; i < strs.Length; i += 2)
            {
                description.Add(strs[i], strs[ i + 1]);
            }
        }

        VisualObjectPath = info.GetString("vop");
        // Enum.Parse ignores case but throws on a name that is not in the enum.
        Type1 = (ItemBasicType)Enum.Parse(typeof(ItemBasicType), info.GetString("type1"), true);
        Type2 = (ItemAdvansedType)Enum.Parse(typeof(ItemAdvansedType), info.GetString("type2"), true);
        Bodypart = ItemBodypart.Converter(info.GetString("bodypart"));
        StackType = (ItemConsume)Enum.Parse(typeof(ItemConsume), info.GetString("stackType"), true);
        Price = info.GetInt("price");
        Weight = info.GetInt("weight");
        Durability = info.GetInt("durability");
        DamageAbsorption = info.GetInt("da");
        Defence = info.GetInt("def");
        Attack = info.GetInt("att");
        MinDmg = info.GetInt("mindmg");
        MaxDmg = info.GetInt("maxdmg");
        SPCost = info.GetInt("spcost");
        ArmorPenetration = info.GetInt("ap");
        Speed = info.GetInt("speed");

        NameType = info.GetString("nametype");

    }

    /// <summary>
    /// The name dictionaries and NameType stay empty here, so Name returns "none", and a Russian
    /// modifier prefix finds no matching form.
    /// </summary>
    public ItemTemplate(string name, int itemId, int[] bodypart, int price, int spCost, int durability, ItemBasicType type)
    {
        ItemID = itemId;
        Bodypart = bodypart;
        Price = price;
        SPCost = spCost;

        Type1 = type;

        Durability = durability;
    }

    public string Name
    {

        get
        {
            string name;
            
            // There is no fallback to another language; a missing code gives "none".
            if (this.name.TryGetValue(Localization.Language,out name))
            {
                return name;
            }

            return "none";
        }
    }


    public string Description
    {

        get
        {
            string text;
            
            if (description.TryGetValue(Localization.Language,out text))
            {
                return text;
            }

            return "none";
        }
    }
}
