/*
 * Asset holding a character skin's sprites and the loot item that unlocks it; a skin with no
 * linked item counts as unlocked.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Skin", menuName = "Fish Master/Character Skin")]
public class CharacterSkin : ScriptableObject
{
    public LootItem LinkedLootID;
    [Space]
    public Sprite Legs;

    [Space]
    public Sprite[] IdleAnim;
    [Space]
    public Sprite[] ThrowAnim;
    [Space]
    public Sprite[] CaughtAnim;

    public static bool IsUnlocked(CharacterSkin skin)
    {
        if (!skin) return false;
        if (!skin.LinkedLootID) return true;
        // Uses the same PlayerPrefs key that LootBoxManager sets to 1 when it unlocks the item.
        if (!PlayerPrefs.HasKey(skin.LinkedLootID.ID)) return false;
        return PlayerPrefs.GetInt(skin.LinkedLootID.ID) == 1;
    }
}
