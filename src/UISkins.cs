using UnityEngine;

public class UISkins : MonoBehaviour
{
	[SerializeField]
	private GameObject newBadge;

	/// <summary>
	/// Marks the skins button with its "new" badge.
	/// </summary>
	public void UnlockNewSkin()
	{
		newBadge.SetActive(true);
	}
}
