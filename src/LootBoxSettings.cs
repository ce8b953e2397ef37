/*
 * Settings asset that maps categories and rarities to item arrays, searched linearly by reference,
 * with the first matching entry winning. The methods that return items give null when nothing
 * matches. The index methods return -2 for a null argument and -1 when the list is null, empty or
 * lacks the key.
 */
using UnityEngine;

public class LootBoxSettings : ScriptableObject
{
    public LootItemCategory[] ItemCategories;
    public LootItemRarity[] ItemRarities;

    public CategoryList[] ItemsByCategory;
    public RarityList[] ItemsByRarity;

    public LootItem[] GetItemsForCategory(LootItemCategory c)
    {
        for(int i = 0 ; i < ItemsByCategory.Length ; i++)
        {
            if(ItemsByCategory[i].Category == c)
            {
                // Returns the stored array itself; LootBoxManager copies its elements into a
                // separate candidate list before removing any.
                return ItemsByCategory[i].Items;
            }
        }

        return null;
    }

    public LootItem[] GetItemsForRarity(LootItemRarity r)
    {

        for (int i = 0; i < ItemsByRarity.Length; i++)
        {
            if (ItemsByRarity[i].Rarity == r)
            {
                return ItemsByRarity[i].Items;
            }
        }

        return null;
    }

    public int GetIndexForCategory(LootItemCategory c)
    {
        if(c == null)
        {
            return -2;
        }

        // Checked before the loop so an unassigned array gives -1 instead of throwing.
        if(ItemsByCategory == null)
        {
            return -1;
        }

        if(ItemsByCategory.Length == 0)
        {
            return -1;
        }

        for(int i = 0 ; i < ItemsByCategory.Length ; i++)
        {
            if(ItemsByCategory[i].Category == c)
            {
                return i;
            }
        }

        return -1;
    }

    public int GetIndexForRarity(LootItemRarity r)
    {

        if (r == null)
        {
            return -2;
        }

        if (ItemsByRarity == null)
        {
            // Same -1 convention as the category lookup, so callers can handle both the same way.
            return -1;
        }

        if (ItemsByRarity.Length == 0)
        {
            return -1;
        }

        for (int i = 0; i < ItemsByRarity.Length; i++)
        {
            if (ItemsByRarity[i].Rarity == r)
            {
                return i;
            }
        }

        return -1;
    }
}

[System.Serializable]
public class CategoryList
{
    public LootItemCategory Category;
    public LootItem[] Items;
}

[System.Serializable]
public class RarityList
{
    public LootItemRarity Rarity;
    public LootItem[] Items;
}
