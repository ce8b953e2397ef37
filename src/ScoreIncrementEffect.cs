/*
 * Animates a floating score text: Start drifts the object up by a relative offset while a sequence
 * fades the text in, holds, fades it out and then destroys the object.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class ScoreIncrementEffect : MonoBehaviour
{
	[SerializeField]
	private float relativeMoveY;
	[SerializeField]
	private float relativeMoveDuration;
	[SerializeField]
	private float fadeInDuration;
	[SerializeField]
	private float fadeOutDuration;
	[SerializeField]
	private float intervalDuration;

	private TextMeshPro textMesh;
	[SerializeField]
	private Color shinyColor = Color.yellow;

	/// <summary>
	/// The text component is fetched in Awake so Start can build its fades on it.
	/// </summary>
	protected void Awake()
	{
		GetComponents();
	}

	private void GetComponents()
	{
		textMesh = GetComponent<TextMeshPro>();
	}

	protected void Start()
	{
		// Move text up in the world
		transform.DOMoveY(relativeMoveY, relativeMoveDuration).SetRelative();
		Sequence s = DOTween.Sequence();
		// Fade In
		s.Append(textMesh.DOFade(1, fadeInDuration));
		s.AppendInterval(intervalDuration);
		// Fade Out and Destroy
		s.Append(textMesh.DOFade(0, fadeOutDuration).OnComplete(() => Destroy(gameObject)));
	}

	public void RarityEffects(int rarity)
	{
		// The punch grows the scale by up to 0.4 per axis over 0.3 seconds with two vibrations,
		// then settles back.
		transform.DOPunchScale(Vector3.one * 0.4f, 0.3f, 2);
		// Rarities of 2 or more get the shiny tint.
		if (rarity > 1)
			textMesh.color = shinyColor;
	}
}
