/*
 * Shows the result of opening a loot chest. OpenLootBox fills the panel for either a skin or a
 * prop: new skins are equipped and new props are unlocked. Duplicates show a money badge whose
 * amount is credited to the player 1.5 seconds later. ActivateButton and CloseButton show the
 * shared chest button in open or close mode, and HideUI and HideNow hide the panel along with any
 * duplicate badge.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UILootBox : MonoBehaviour
{
    public Animator animator;
    
    public Image lootImage;
    public TextMeshProUGUI type;
    public TextMeshProUGUI name;

    public GameObject button;

    public LootItemCategory skin;

    public Animator buttonAnimator;

    public TextMeshProUGUI moneyText;

    public Animator duplicateAnimator;

    /// <summary>
    /// Records whether the last item shown was new; the hide methods dismiss the duplicate badge
    /// only when it was not.
    /// </summary>
    bool isNew = false;

    /// <summary>
    /// The duplicate's rarity price, kept so the delayed AddChestScore call can read it.
    /// </summary>
    int chestValue;


    public PlayerController playerController;
    public CosmeticsManager cosmeticManager;

    public void ActivateButton()
    {
        button.SetActive(true);
        button.GetComponent<UILootChestButton>().AppearButton();
    }

    public void OpenLootBox(LootItem _item, bool _isNew)
    {
        button.SetActive(false);
        isNew = _isNew;

        if(_item.Category == skin)
        {
            //Its a skin
            type.text = "OUTFIT";
            lootImage.sprite = _item.Sprite;
            name.text = _item.Name;
            // This runs for every skin result, whether new or duplicate.
            UIManager.Instance.uiSkins.UnlockNewSkin();
            if (!_isNew)
            {
                duplicateAnimator.SetTrigger("Appear");

                chestValue = _item.Rarity.Price;

                moneyText.text = "+ $" + chestValue.ToString();

                // Invoke looks the method up by its name string, so renaming AddChestScore stops
                // the payout without a compile error.
                Invoke("AddChestScore", 1.5f);
            }
            else
            {
                cosmeticManager.ChangeSkin(_item);
            }
        }
        else
        {
            //Its a prop
            type.text = "ITEM";
            if (!_isNew)
            {
                duplicateAnimator.SetTrigger("Appear");

                chestValue = _item.Rarity.Price;

                moneyText.text = "+ $" + chestValue.ToString();

                Invoke("AddChestScore", 1.5f);

                // For a duplicate prop, the panel shows a random prop from indices 0 to
                // currentProp - 1, because the integer Range excludes its maximum.
                int randomInt = UnityEngine.Random.Range(0, cosmeticManager.currentProp);
                GameObject cosmeticItem = cosmeticManager.Props[randomInt].gameObject;

                lootImage.sprite = cosmeticItem.GetComponent<SpriteRenderer>().sprite;
                name.text = cosmeticItem.name;
            }
            else
            {
                cosmeticManager.UnlockNextProp();
                Debug.Log("Next Prop");
                // After the unlock, the prop just below currentProp is shown as the new one.
                int newIndex = cosmeticManager.currentProp - 1;

                GameObject cosmeticItem = cosmeticManager.Props[newIndex].gameObject;

                lootImage.sprite = cosmeticManager.Props[newIndex].sprite;
                name.text = cosmeticItem.name;
            }
        }
        animator.SetTrigger("Appear");
    }

    void AddChestScore()
    {
        playerController.AddChestScore(chestValue);
    }

    public void CloseButton()
    {
        button.SetActive(true);
        button.GetComponent<UILootChestButton>().AppearCloseButton();
    }

    
    public void HideUI()
    {
        animator.SetTrigger("Hide");
        if (!isNew)
        {
            isNew = false;
            duplicateAnimator.SetTrigger("Disappear");
        }
    }

    public void HideNow()
    {
        animator.SetTrigger("HideNow");
        if (!isNew)
        {
            isNew = false;
            duplicateAnimator.SetTrigger("Disappear");
        }
            
    }
}
