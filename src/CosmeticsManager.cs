/*
 * Applies the player's saved look. At start it shows one prop slot for each prop unlocked in
 * PlayerPrefs and reloads the saved skin index. Each skin change copies that skin's leg sprites
 * and three body animations onto the character and stores the index again. Prop slots fill in
 * order whichever item unlocked them, so Props and PropsItems are not matched by index.
 */
using UnityEngine;

public class CosmeticsManager : MonoBehaviour
{
    [Header("Data")]
    public CharacterSkin[] Skins;
    public LootItem[] PropsItems;
    [Header("Objects")]
    public SpriteRenderer[] Legs;
    public GenericSpriteSheet Body;
    public SpriteRenderer[] Props;
    
    [HideInInspector]
    public int currentSkin;

    [HideInInspector]
    public int currentProp;
    
    void Start()
    {
        for (int i = 0; i < PropsItems.Length; i++)
        {
            // Once every prop slot is filled, further unlocked items are ignored.
            if (currentProp >= Props.Length)
            {
                break;
            }

            if (!PropsItems[i])
            {
                continue;
            }

            if (!PlayerPrefs.HasKey(PropsItems[i].ID))
            {
                continue;
            }

            // An item counts as unlocked only when its ID key holds 1, and each match takes the
            // next free slot. With item A locked and B and C unlocked, B shows in slot 0 and C in
            // slot 1.
            if (PlayerPrefs.GetInt(PropsItems[i].ID) == 1)
            {
                Props[currentProp].gameObject.SetActive(true);
                currentProp++;
            }
        }

        currentSkin = PlayerPrefs.GetInt("CurrentSkin", 0);

        EquipCurrentSkin();
    }

    private void Update()
    {
        // These shortcuts work only in the editor: S cycles skins even if they are locked, and P
        // shows the next prop.
        if (Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.S))
            {
                CycleSkin(true);
            }

            if (Input.GetKeyDown(KeyCode.P))
            {
                UnlockNextProp();
            }
        }
    }

    public void CycleSkin(bool ignoreUnlocked=false)
    {
        currentSkin++;

        if (currentSkin >= Skins.Length)
        {
            currentSkin = 0;
        }

        if (!ignoreUnlocked)
        {
            // Steps past locked skins, wrapping to 0 at the end of Skins.
            while (!CharacterSkin.IsUnlocked(Skins[currentSkin]))
            {
                currentSkin++;

                if (currentSkin >= Skins.Length)
                {
                    currentSkin = 0;
                }
            }
        }

        EquipCurrentSkin();
    }

    public void ChangeSkin(LootItem _item)
    {
        for (int i = 0; i < Skins.Length; i++)
        {
            // If no skin links to the item, the current skin stays equipped.
            if (Skins[i].LinkedLootID == _item)
            {
                currentSkin = i;
                EquipCurrentSkin();

                return;
            }
        }
    }
    
    private void EquipCurrentSkin()
    {
        // Expects at least two Legs entries; animation slots 0, 1 and 2 receive the idle, throw
        // and caught frames.
        for (int i = 0; i < 2; i++)
        {
            Legs[i].sprite = Skins[currentSkin].Legs;
        }

        Body.Animations[0].AllFrames = Skins[currentSkin].IdleAnim;
        Body.Animations[1].AllFrames = Skins[currentSkin].ThrowAnim;
        Body.Animations[2].AllFrames = Skins[currentSkin].CaughtAnim;

        PlayerPrefs.SetInt("CurrentSkin", currentSkin);
    }

    public void UnlockNextProp()
    {
        if (currentProp >= Props.Length)
        {
            return;
        }

        // This only shows the slot; nothing here writes the unlock to PlayerPrefs.
        Props[currentProp].gameObject.SetActive(true);
        currentProp++;
    }
}
