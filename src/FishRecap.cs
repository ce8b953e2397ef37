/*
 * A UI entry that shows a fish sprite with a count or a reward. Show sets the sprite and rarity,
 * then either tweens visibleFishCount up to the target or sets it at once. When Animate is on, it
 * also punches, fades and floats the entry. Update rewrites the text every frame, so the tweened
 * count is shown as it rises.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class FishRecap : MonoBehaviour
{
    public string[] RarityLabels = new string[] { "Rare!", "Epic!" };

	public Image FishImage;
	public TextMeshProUGUI FishQuantity;

	public bool ShowRewardValue;
	public float AnimationLength = -1;
	public float AnimationDuration = 0.3f;

	public bool Animate;

    /// <summary>
    /// The value the text shows; a tween drives it from 0 to the target so Update can display it
    /// counting up.
    /// </summary>
    private int visibleFishCount;

    private int fishRarity = 0;
	CanvasGroup group;

	void Awake()
	{
		if (Animate)
		{
			group = GetComponent<CanvasGroup>();
			if (!group)
			{
				group = gameObject.AddComponent<CanvasGroup>();
			}
			// A non-blocking CanvasGroup lets the fading entry sit over other UI without catching
			// clicks.
			group.blocksRaycasts = false;
			group.interactable = false;
		}
	}

	public void Show(Sprite fishSprite, int fishes, bool instant, int rarity = 0)
    {
		gameObject.SetActive(true);

		if (FishImage)
			FishImage.sprite = fishSprite;

        fishRarity = rarity;
		// An earlier count still running would overwrite this one.
		this.DOKill();

		if (!instant)
		{
            visibleFishCount = 0;
            // SetTarget(this) ties the count tween to this object so the DOKill above can cancel
            // it.
            DOTween.To(() => visibleFishCount, (int i) => visibleFishCount = i, fishes, 0.5f).SetTarget(this);
        }
        else
        {
            visibleFishCount = fishes;
        }

		if (Animate)
		{
			group.DOKill();
			group.alpha = 1f;
			transform.DOKill();

			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;

			if (rarity > 0)
			{
                transform.DOPunchScale(Vector3.one * 0.25f, AnimationDuration, 2);

            }

			// Rare entries punch and take twice the duration to fade and move; AnimationLength is
			// a vertical distance, -1 by default, so the entry drifts down.
			group.DOFade(0f, rarity > 0? AnimationDuration * 2: AnimationDuration).SetEase(Ease.InCirc);
			transform.DOMoveY(transform.position.y + AnimationLength, rarity > 0 ? AnimationDuration * 2 : AnimationDuration).SetEase(Ease.OutSine);
		}

		if (FishQuantity)
		{
			FishQuantity.text = ShowRewardValue? "+$" + visibleFishCount.ToString() : "x" + visibleFishCount.ToString();

			if (ShowRewardValue && fishRarity > 0)
            {
				// Rarity 1 uses the first label, higher rarities the last.
				FishQuantity.text += " " + RarityLabels[Mathf.Min(RarityLabels.Length - 1, fishRarity - 1)];
			}
		}
	}
    
	private void Update()
	{
		if (FishQuantity)
		{
			FishQuantity.text = ShowRewardValue ? "+$" + visibleFishCount.ToString() : "x" + visibleFishCount.ToString();

			if (ShowRewardValue && fishRarity > 0)
			{
				FishQuantity.text += " " + RarityLabels[Mathf.Min(RarityLabels.Length - 1, fishRarity - 1)];
			}
		}
	}
}
