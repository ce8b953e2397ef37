using UnityEngine;

/// <summary>
/// The loot box screen's side of a chest: shows the screen, draws the chest's item and closes
/// the trip's recap once the player is done.
/// </summary>
public class LootChestVisual : MonoBehaviour
{
	public LootBox Box;
	public UILootBox UiLootBox;

	public void Show()
	{
		UiLootBox.gameObject.SetActive(true);
		UiLootBox.ActivateButton();
	}

	public void OpenChest()
	{
		// The chest's box holds one item.
		LootItemRef item = LootBoxManager.Instance.GetLootBoxContent(Box)[0];
		UiLootBox.OpenLootBox(item.Item, item.New);
		// A duplicate pays its price through UILootBox's own Invoke after 1.5 s; the close button
		// comes after it.
		Invoke("ShowCloseButton", item.New ? 0f : 1.5f);
	}

	private void ShowCloseButton()
	{
		UiLootBox.CloseButton();
	}

	public void CloseChest()
	{
		UiLootBox.HideUI();
		UiLootBox.gameObject.SetActive(false);
		PlayerController.Instance.FinishRecapGameAfterChest();
	}
}
