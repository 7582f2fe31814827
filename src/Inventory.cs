/*
 * Keeps a character's carried items in a list and the equipped ones in a 13-slot paperdoll indexed
 * by the slot constants. An item that covers several slots is stored in each of them, so equipping
 * first clears every item overlapping those slots, and the weight query counts a shared item once.
 * Items with an ItemId of 100 or more stack by quantity in the list instead of taking separate
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory 
{
    public List<Item> Items = new List<Item>();

    public Item[] Paperdoll = new Item[13];
    public const int LHand = 0;
    public const int RHand = 1;
    public const int Feet = 2;
    public const int Head = 3;
    public const int BodyUnderware = 4;
    public const int Body = 5;
    public const int LShoulder = 6;
    public const int RShoulder = 7;
    public const int LForearm = 8;
    public const int RForearm = 9;
    public const int LegsUnderware = 10;
    public const int LLeg = 11;
    public const int RLeg = 12;
    
    public Item GetEquppedItem(int bodyPart)
    {
        // An empty slot returns a fresh placeholder built from template −2, so callers never get
        // null, but each call creates a new object.
        return Paperdoll[bodyPart] ?? new Item(VirtualItemDB.GetItem(-2));
        
    }

    public int[] GetEquppedIDMass()
    {
        List<int> ints = new List<int>();

        for (int i = 0; i < Paperdoll.Length; i++)
        {
            if (Paperdoll[i] != null)
            {
                ints.Add(Paperdoll[i].ItemId);
            }
        }

        return ints.ToArray();
    }

    public int EuippedWeight()
    {
        int weight = 0;

        // Duplicates are found by reference, so a two-slot item is weighed once; every empty slot,
        // though, yields a new placeholder, so the placeholder weight is counted once per empty
        // slot.
        List<Item> added = new List<Item>();

        for (int i = 0; i < Paperdoll.Length; i ++)
        {
            var item = GetEquppedItem(i);
            if (!added.Contains(item))
            {
                weight += item.Weight;
                added.Add(item);
            }
        }

        return weight;
    }

    public Item GetEquppedItemBySlots(int[] bodyParst)
    {
        // Only the first listed slot is consulted; an empty array gives the placeholder.
        if (bodyParst.Length > 0)
        {
            return GetEquppedItem(bodyParst[0]);
        }

        return new Item(VirtualItemDB.GetItem(-2));

    }

    public bool CheckItemIsEquipped(Item item)
    {
        for (int i = 0; i < Paperdoll.Length; i++)
        {
            if (Paperdoll[i] == item)
            {
                return true;
            }
        }

        return false;
    }

    public void AddItem(Item item)
    {
        // For stackable ids, the first entry with the same id and a quantity under 99 gains
        // exactly one, whatever the incoming item's quantity, and the passed item is not stored.
        if (item.ItemId >= 100)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].ItemId == item.ItemId && Items[i].Quantity < 99)
                {
                    
                    Items[i].AddQuantity(1);
                    return;
                }
                
            }   
        }

        Items.Add(item);
    }

    public void EquipItem(Item item)
    {
        for (int i = 0; i < item.Bodypart.Length; i++)
        {
            // The old occupant is removed from all of its slots before writing; for example,
            // equipping an item on slots {1, 0} also clears a shield sitting in slot 0.
            ItemRemove(Paperdoll[item.Bodypart[i]]);
            Paperdoll[item.Bodypart[i]] = item;
        }


    }

    public void ItemRemove(Item item)
    {   
        if (item == null) return;

        for (int i = 0; i < item.Bodypart.Length; i++)
        {
            Paperdoll[item.Bodypart[i]] = null;
        }
    }

    public void RemoveItem(Item item)
    {
        // A stackable item loses one unit and keeps its list entry until its quantity reaches 0.
        if (item.ItemId >= 100)
        {
            item.AddQuantity(-1);

            if (item.Quantity > 0)
            {
                return;
            }
        }

        Items.Remove(item);
    }



}
