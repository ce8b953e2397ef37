/*
 * Loot item assets with their category and rarity; a rarity's DropRange is the window
 * LootBoxManager tests a random roll against.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Loot Box", menuName = "Studio/Loot Box Tool/LootItem")]
public class LootItem : ScriptableObject
{
    public string Name;
    /// <summary>
    /// Serves as the PlayerPrefs key; a stored value of 1 marks the item unlocked.
    /// </summary>
    public string ID;

    public Sprite Sprite;

    public LootItemCategory Category;
    public LootItemRarity Rarity;
}

public class LootItemCategory : ScriptableObject
{
}

public class LootItemRarity : ScriptableObject
{
    public Vector2 DropRange;
    public int Price;
    //percentage pour un item de tomber 
    public float DropRate;
    public Color RarityColor;
}
