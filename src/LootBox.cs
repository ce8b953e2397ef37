/*
 * Loot box asset listing candidate categories and rarities, each with a guaranteed flag, and how
 * many items it holds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Loot Box", menuName = "Studio/Loot Box Tool/LootBox")]
public class LootBox : ScriptableObject
{
    public CategoryRef[] m_ItemCat;
    public RarityRef[] m_ItemRarity;
    /// <summary>
    /// LootBoxManager draws this many times; a draw with no matching candidate adds nothing.
    /// </summary>
    public int m_NbItems;
}

[System.Serializable]
public class CategoryRef
{
    public LootItemCategory m_ItemCat;
    public bool m_Guaranteed;
}

[System.Serializable]
public class RarityRef
{
    public LootItemRarity m_ItemRarity;
    public bool m_Guaranteed;
}
