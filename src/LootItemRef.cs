/*
 * Pairs a drawn item with whether that draw newly unlocked it; it converts to its LootItem (null
 * for a null reference) and to bool as a null check.
 */
using UnityEngine;

public class LootItemRef
{
    public LootItem Item;
    public bool New;

    public LootItemRef(LootItem i, bool n)
    {
        Item = i;
        New = n;
    }

    public static implicit operator LootItem(LootItemRef r)
    {
        if (r == null) return null;
        return r.Item;
    }

    public static implicit operator bool(LootItemRef r)
    {
        return !(r == null);
    }
}
