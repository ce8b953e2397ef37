using UnityEngine;

/// <summary>
/// Plays the frames of one of its animations on its SpriteRenderer, looping.
/// </summary>
public class GenericSpriteSheet : MonoBehaviour
{
	[System.Serializable]
	public class SpriteAnimation
	{
		public Sprite[] AllFrames;
	}

	public SpriteAnimation[] Animations;
	[SerializeField]
	private float frameRate = 12;

	/// <summary>
	/// The animation playing, set by the Animator; 0 is idle.
	/// </summary>
	public int CurrentAnimation;

	private SpriteRenderer spriteRenderer;
	private float timer;

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	private void Update()
	{
		Sprite[] frames = Animations[CurrentAnimation].AllFrames;
		if (frames == null || frames.Length == 0)
			return;
		timer += Time.deltaTime;
		spriteRenderer.sprite = frames[(int)(timer * frameRate) % frames.Length];
	}
}
