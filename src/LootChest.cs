using UnityEngine;
using DG.Tweening;

/// <summary>
/// A chest at the dive's end: hooked, it follows the hook up, flies to the boat, and opens into
/// the loot box screen.
/// </summary>
public class LootChest : MonoBehaviour
{
	[SerializeField]
	private float flightDuration = 1f;

	private Rigidbody2D hookBody;
	private bool hooked;

	public void Hook(Vector3 hookPosition, Rigidbody2D hookBodyValue)
	{
		if (hooked)
			return;
		hooked = true;
		transform.position = hookPosition;
		hookBody = hookBodyValue;
	}

	private void LateUpdate()
	{
		if (hookBody)
			transform.position = hookBody.position;
	}

	public void MoveToBoat(Transform end, Transform high)
	{
		hookBody = null;
		Sequence flight = DOTween.Sequence();
		flight.Append(transform.DOMove(high.position, flightDuration / 2).SetEase(Ease.OutSine));
		flight.Append(transform.DOMove(end.position, flightDuration / 2).SetEase(Ease.InSine));
	}

	public void StartExpansion()
	{
		transform.DOPunchScale(Vector3.one * 0.3f, 0.3f, 2).OnComplete(() =>
		{
			Destroy(gameObject);
			FindObjectOfType<LootChestVisual>().Show();
		});
	}
}
