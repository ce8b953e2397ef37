/*
 * Draws loot box contents and records unlocks in PlayerPrefs. Awake makes the first instance the
 * singleton and loads all LootItem and LootBox assets from Resources. For each item slot,
 * GetLootBoxContent picks a random category of the box and rolls a value. It keeps that category's
 * items whose rarity window contains the roll, optionally drops ones already in this box, and
 * takes one at random. The drawn item is unlocked at once, and results go to the shared
 * ItemsUnlockedBox list that RerollItem and GetItemUnlockedInBox also use.
 */
using UnityEngine;
using System.Collections.Generic;

public enum LootBoxType
{
    Free,
    Premium,
    Courage,
}
public class LootBoxManager : MonoBehaviour
{
    
    public delegate void CallBackBox();
    private CallBackBox CallBackLootBox;

    public static LootBoxManager Instance = null;

    public LootBoxSettings LootBoxSettings;

    public bool DuplicateInBox;

    private List<LootBox> LootBox;
    private List<LootItem> ItemsUnlockedGlo;
    private List<LootItemRef> ItemsUnlockedBox;

    private List<LootItem> Items;
    private List<LootItem> Candidates;

    private LootBox ActualLootBox;
    private float RateMax;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        LootBox = new List<LootBox>();
        ItemsUnlockedGlo = new List<LootItem>();
        ItemsUnlockedBox = new List<LootItemRef>();
        Items = new List<LootItem>();
        Candidates = new List<LootItem>();


        // Loads every LootItem under a Resources folder named Items; ItemsUnlockedGlo then gets
        // those already marked unlocked in PlayerPrefs.
        Items.AddRange(Resources.LoadAll<LootItem>("Items"));

        for (int i = 0; i < Items.Count; i++)
        {
            if (HasUnlockedItem(Items[i]))
            {
                ItemsUnlockedGlo.Add(Items[i]);
            }
        }
        LootBox.AddRange(Resources.LoadAll<LootBox>("LootBox"));
    }

    
    /// <summary>
    /// Draws up to m_NbItems items, each from a random category. The returned list is the shared field,
    /// cleared on the next call, so copy it to keep it.
    /// </summary>
    public List<LootItemRef> GetLootBoxContent(LootBox _Box)
    {
        //clear precedent items
        ItemsUnlockedBox.Clear();
        // Kept so RerollItem can draw again from the same box later.
        ActualLootBox = _Box;
        for (int i = 0; i < _Box.m_NbItems; i++)
        {
            SetItemCat(_Box);
        }
        
        return ItemsUnlockedBox;
    }

    private void SetItemCat(LootBox _Box)
    {
        // The integer overload excludes the upper bound, so every category index can come up; an
        // empty m_ItemCat makes the indexing fail.
        int RDMNb = Random.Range(0, _Box.m_ItemCat.Length);
        SetItemRarity(_Box.m_ItemCat[RDMNb].m_ItemCat);

    }

    private void SetItemRarity(LootItemCategory _ItemCategory)
    {
        Candidates.Clear();
        // The category needs an entry in LootBoxSettings.ItemsByCategory; otherwise null comes
        // back and AddRange throws.
        Candidates.AddRange(LootBoxSettings.GetItemsForCategory(_ItemCategory));

        // Both float bounds are inclusive. A candidate survives only if DropRange.x < roll <=
        // DropRange.y, e.g. roll 0.75 keeps a rarity with range (0.6, 1) and drops one with (0,
        // 0.6).
        float RateDrop = Random.Range(0.001f, 1);

        // Walking backward means RemoveAt only shifts entries already checked.
        for (int i = Candidates.Count - 1; i >= 0; i--)
        {
            if (RateDrop <= Candidates[i].Rarity.DropRange.x || RateDrop > Candidates[i].Rarity.DropRange.y)
            {
                Debug.Log("Removing candidate " + Candidates[i].name + "(" + Candidates[i].Rarity + ") because rate was " + RateDrop);
                Candidates.RemoveAt(i);
            }
            else
            {
                if (!DuplicateInBox)
                {
                    if(HasAlreadyUnlockedInBox(Candidates[i]))
                    {
                        Candidates.RemoveAt(i);
                    }
                }
            }
        }

        SetItemToUnlock();
    }

    private void SetItemToUnlock()
    {
        // With no candidate left, the box holds one item fewer.
        if (Candidates.Count == 0)
            return;
        int RDMNb = Random.Range(0, Candidates.Count);

        // New is true only when the item was not unlocked before this draw, since the check runs
        // before UnlockItem below.
        ItemsUnlockedBox.Add(new LootItemRef(Candidates[RDMNb], !HasUnlockedItem(Candidates[RDMNb])));

        if (!HasUnlockedItem(Candidates[RDMNb]))
        {
            UnlockItem(Candidates[RDMNb]);
        }
    }

    private void UnlockItem(LootItem _Item)
    {
        PlayerPrefs.SetInt(_Item.ID, 1);
        ItemsUnlockedGlo.Add(_Item);
    }

    public List<LootItemRef> GetItemUnlockedInBox()
    {
        return ItemsUnlockedBox;
    }

    private int SkinPriceRefund(LootItemRarity _Item)
    {
        // Integer division rounds down: a price of 75 gives 37.
        return _Item.Price / 2;
    }

    private bool HasUnlockedItem(LootItem _Item)
    {
        if (PlayerPrefs.HasKey(_Item.ID))
        {
            return (PlayerPrefs.GetInt(_Item.ID) == 1);
        }
        else
        {
            return false;
        }
    }

    private bool HasAlreadyUnlockedInBox(LootItem _Item)
    {
        if(ItemsUnlockedBox == null)
        {
            return false;
        }
        else
        {
            if(ItemsUnlockedBox.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < ItemsUnlockedBox.Count; i++)
            {
                // The comparison goes through LootItemRef's implicit conversion to LootItem, so
                // entries match on the same item asset.
                if (ItemsUnlockedBox[i] == _Item)
                {
                    return true;
                }
            }
        }
        
        return false;
    }

    public void RerollItem()
    {
        // Appends one more draw to the current list instead of replacing an entry;
        // GetLootBoxContent must run first so ActualLootBox is set.
        SetItemCat(ActualLootBox);
    }

    public void ReturnItemUnlock(CallBackBox _CallBack)
    {
        CallBackLootBox = _CallBack;
    }

    private void SetNewRateMax(float _Rate)
    {
        if (_Rate > RateMax)
        {
            RateMax = _Rate;
        }
    }

}
