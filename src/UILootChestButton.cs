/*
 * One button serves for both opening and closing a loot chest. AppearButton and AppearCloseButton
 * set the mode and the label. On release, the button plays its disappear animation, calls
 * OpenChest or CloseChest on the chest visual, and deactivates itself until it is shown again.
 */
using UnityEngine;
using TMPro;

using UnityEngine.EventSystems;

public class UILootChestButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Animator buttonUI;
    public TextMeshProUGUI buttonText;
    public LootChestVisual lootChestVisual;

    /// <summary>
    /// Chooses the action taken on release: true opens the chest and false closes it.
    /// </summary>
    bool isAppearButton = true;

    public void AppearButton()
    {
        isAppearButton = true;
        buttonUI.SetTrigger("Appear");
        buttonText.text = "OPEN";
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        buttonUI.SetTrigger("Pressed");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        buttonUI.SetTrigger("Disappear");

        Debug.Log("ButtonPressed");

        if (isAppearButton)
        {
            lootChestVisual.OpenChest();
        }
        else
        {
            lootChestVisual.CloseChest();
        }

        gameObject.SetActive(false);
    }

    public void AppearCloseButton()
    {
        isAppearButton = false;
        buttonUI.SetTrigger("Appear");

        buttonText.text = "CLOSE";
    }
}
