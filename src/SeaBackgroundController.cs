/*
 * Drives a sea backdrop that tints its sprite by camera depth, blending between colour bands that
 * are refreshed on each daytime change. Start lays out background tiles, detail sprites and depth
 * markers down to the maximum depth, and creates a bubbles timer. In Update the backdrop parents
 * itself to the camera once the camera drops below the backdrop's scene position, and it returns
 * there when the camera rises again. colorIndex is shared state: GetColorForDepth walks it while
 * Start colours tiles, and ComputeColor carries on from there each frame.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using Dalmevan;

public class SeaBackgroundController : MonoBehaviour
{
	public enum BGMethod
	{
		ProceduralColor,
		GivenSprite
	}

	/// <summary>
	/// Colour bands from MinDepth downward, each spanning interval units; ComputeColor blends band
	/// i into band i + 1, so it reads two neighbouring entries.
	/// </summary>
	public DaytimeColor[] colorArray;

	[SerializeField]
	private bool useBackgrounds;
	[SerializeField]
	private bool useBackgroundDetails;
	[SerializeField]
	private SpriteRenderer backgroundSpritePrefab;
	[SerializeField]
	private SpriteRenderer backgroundDetailsPrefab;
	[SerializeField]
	private Sprite[] backgroundSprites = new Sprite[0];
	[SerializeField]
	private Sprite[] backgroundDetailsSprites = new Sprite[0];
	[SerializeField]
	private float backgroundSize = 40;
	[SerializeField]
	private float backgroundDetailSize = 40;
	[SerializeField]
	private Vector2 backgroundDetailOffset = new Vector2(10, 20);
	[SerializeField]
	private Vector2Int minMaxBackgroundDetails = new Vector2Int(1, 2);
	[SerializeField]
	private GameObject bubblesPrefab;
	[SerializeField]
	private Vector2 bubblesSpawnTime;
	[SerializeField]
	private GameObject depthIndicatorPrefab;
	[SerializeField]
	private int depthMeasurements;
	[SerializeField]
	private int depthSubMeasurements;
	[SerializeField]
	private BGMethod backgroundMethod = BGMethod.GivenSprite;

	private Vector3 defaultPosition;
	/// <summary>
	/// Hides the inherited transform property; GetComponents fills it in Awake, before Initialize
	/// reads its position.
	/// </summary>
	private Transform transform;
	private Transform cameraTransform;
	private SpriteRenderer spriteRenderer;
	private int minDepth;
	/// <summary>
	/// Integer depth span of one colour band: the Interval of MinDepth and MaxDepth divided by the
	/// number of bands, using integer division.
	/// </summary>
	private int interval;
	/// <summary>
	/// Number of depth markers Start spawns.
	/// </summary>
	private int depthIndicatorInterval;
	/// <summary>
	/// Lower band of the current blend; each ComputeColor or GetColorForDepth call moves it by at
	/// most one band.
	/// </summary>
	private int colorIndex;
	private Timer bubblesTimer;

	private void OnEnable()
	{
		// Paired with the removal in OnDisable so each enable adds exactly one handler.
		GameManager.Instance.ChangedDaytime += ChangeDayTimeColors;
		// Bubbles start again after a disable; the first time, Start makes the timer.
		if (bubblesTimer != null)
		{
			bubblesTimer.Elapsed += SpawnBubbles;
			bubblesTimer.Start();
		}
	}
	private void OnDisable()
	{
		GameManager.Instance.ChangedDaytime -= ChangeDayTimeColors;
		if (bubblesTimer != null)
			bubblesTimer.Elapsed -= SpawnBubbles;
	}
	// Use this for initialization
	protected void Awake()
	{
		GetComponents();
		Initialize();
	}

	private void GetComponents()
	{
		transform = GetComponent<Transform>();
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	private void Initialize()
	{
		defaultPosition = transform.position;
		cameraTransform = mUtility.MainCamera.transform;
	}

	// Use this for initialization
	protected void Start()
	{
		minDepth = GameManager.Instance.MinDepth;
		interval = mUtility.Interval(minDepth, GameManager.Instance.MaxDepth) / colorArray.Length;
		// Markers are depthMeasurements / max(sub, 1) apart, and the Max guards a zero sub-count.
		// With 10 and 2 the step is 5, so an Interval of 100 gives 20 markers.
		depthIndicatorInterval = Mathf.CeilToInt(mUtility.Interval(minDepth, GameManager.Instance.MaxDepth) / (depthMeasurements / (float)Mathf.Max(depthSubMeasurements, 1)));
		if (useBackgrounds)
		{
			SpriteRenderer sprite = null;
			for (int i = 0; i < backgroundSprites.Length; i++)
			{
				// Tile i is centred at -(size * (i + 1)): with size 40 that is -40, -80, and so
				// on. Its sortingOrder of i + 1 draws deeper tiles over shallower ones.
				sprite = Instantiate(backgroundSpritePrefab, -(Vector3.up * (backgroundSize + (backgroundSize * i))), Quaternion.identity);
				sprite.sortingOrder = i + 1;
				// Sets background depending on method method
				if (backgroundMethod == BGMethod.ProceduralColor)
				{
					// GetColorForDepth advances colorIndex as the tiles go deeper, and
					// even-indexed tiles are mirrored.
					sprite.color = GetColorForDepth(-(backgroundSize + (backgroundSize * i)));
					if (i % 2 == 0)
						sprite.flipX = true;
				}
				else
					sprite.sprite = backgroundSprites[i];
			}
			// Starts at the last fixed tile's y and adds one tile per step while the previous y is
			// still at or above MaxDepth. With size 40, two sprites and MaxDepth -150, tiles land
			// at -120 and -160.
			float spawnpoint = -(backgroundSize + (backgroundSize * (backgroundSprites.Length - 1)));
			int lastIndex = backgroundSprites.Length;
			while (spawnpoint >= GameManager.Instance.MaxDepth)
			{
				lastIndex++;
				spawnpoint -= backgroundSize;
				sprite = Instantiate(backgroundSpritePrefab, Vector3.up * spawnpoint, Quaternion.identity);
				sprite.sortingOrder = lastIndex;
				// Sets background depending on method method
				if (backgroundMethod == BGMethod.ProceduralColor)
				{
					sprite.color = GetColorForDepth(spawnpoint);
					if (lastIndex % 2 == 0)
						sprite.flipX = true;
				}
				else
					sprite.sprite = backgroundSprites[backgroundSprites.Length - 1];
			}
		}

		if (useBackgroundDetails)
		{
			SpriteRenderer backgroundDetail = null;
			Vector2 randomOffset = Vector2.zero;
			int amount = 0;

			// Detail rows sit at -i * detailSize for i from 1 to ceil(|MaxDepth| / size) - 1.
			// MaxDepth -150 with size 40 gives rows at -40, -80 and -120.
			for (int i = 1; i < Mathf.CeilToInt(Mathf.Abs(GameManager.Instance.MaxDepth) / backgroundDetailSize); i++)
			{
				// The integer Random.Range excludes its maximum, so the + 1 makes the upper count
				// reachable.
				amount = Random.Range(minMaxBackgroundDetails.x, minMaxBackgroundDetails.y + 1);

				for (int j = 0; j < amount; j++)
				{
					randomOffset = new Vector2(Random.Range(-backgroundDetailOffset.x, backgroundDetailOffset.x), Random.Range(-backgroundDetailOffset.y, backgroundDetailOffset.y));
					backgroundDetail = Instantiate(backgroundDetailsPrefab, -Vector3.up * backgroundDetailSize * i + Vector3.up * randomOffset.y + Vector3.right * randomOffset.x, Quaternion.identity);
					backgroundDetail.sprite = backgroundDetailsSprites[Random.Range(0, backgroundDetailsSprites.Length)];
				}
			}
		}

		if (depthIndicatorPrefab)
		{
			for (int i = 0; i < depthIndicatorInterval; i++)
				SpawnDepthIndicator(-(depthMeasurements + ((depthMeasurements / (float)Mathf.Max(depthSubMeasurements, 1)) * i)));
		}

		if (bubblesPrefab)
		{
			// The timer is created once, here; afterwards OnEnable only reattaches its handler and
			// restarts it.
			bubblesTimer = TimerManager.NewTimer(Random.Range(bubblesSpawnTime.x, bubblesSpawnTime.y), true, false);
			bubblesTimer.Elapsed += SpawnBubbles;
		}
	}

	private void SpawnDepthIndicator(float depth)
	{
		GameObject indicator = Instantiate(depthIndicatorPrefab, new Vector3(GameManager.Instance.CameraExtentX, depth, 0), Quaternion.identity);
		TextMeshPro text = indicator.GetComponentInChildren<TextMeshPro>();
		// Only whole multiples get a label: -20 % 10 is 0, giving "-20m", while -15 % 10 is -5,
		// giving a blank half-size tick.
		if (depth % depthMeasurements == 0)
			text.text = depth.ToString() + "m";
		else
		{
			indicator.transform.localScale *= 0.5f;
			text.text = string.Empty;
		}

	}

	private void SpawnBubbles()
	{
		if (!bubblesPrefab)
			return;
		if (transform.parent != null) // If this is active, it is in the current background
		{
			float xPos = Random.Range(-GameManager.Instance.CameraExtentX, GameManager.Instance.CameraExtentX);
			// Bubbles appear within one orthographic half-height above or below the backdrop,
			// across the camera's horizontal extent.
			float yPos = Random.Range(transform.position.y - Camera.main.orthographicSize, transform.position.y + Camera.main.orthographicSize);
			Instantiate(bubblesPrefab, new Vector3(xPos, yPos, 0), Quaternion.identity);
		}
		// Each tick draws a new interval and restarts the timer, so spawns stay irregular.
		bubblesTimer.Interval = Random.Range(bubblesSpawnTime.x, bubblesSpawnTime.y);
		bubblesTimer.Restart();
	}

	protected void Update()
	{
		// Attaches when the camera goes below the rest y and detaches when it goes above it; at
		// exactly equal y the current state is kept.
		if (transform.parent == null)
		{
			if (cameraTransform.position.y < defaultPosition.y)
			{
				transform.SetParent( cameraTransform);
				// Only a z offset is set, so the backdrop keeps the camera's x and y while
				// attached.
				transform.localPosition = Vector3.forward * mUtility.Interval(defaultPosition.z, cameraTransform.position.z);
			}
		}
		else if (cameraTransform.position.y > defaultPosition.y)
		{
			transform.SetParent(null);
			transform.position = defaultPosition;
		}

		ComputeColor();
	}

	private void ComputeColor()
	{
		float pos = cameraTransform.position.y;
		// With minDepth 0, interval 25 and colorIndex 1, the band runs from -25 down to -50, and t
		// places the camera y within it.
		float cur = minDepth - (interval * colorIndex);
		float next = minDepth - (interval * (colorIndex + 1));
		float t = mUtility.ConvertRange(pos, cur, next, 0, 1);
		// Goes up
		if (t < 0)
		{
			// Steps up one band and shifts t so it stays relative to the new band.
			if (colorIndex > 0)
			{
				colorIndex--;
				t += 1;
			}
		}
		// Goes down
		else if (t > 1)
		{
			// The Length - 2 limit keeps colorIndex + 1 a valid index. At either end t is left
			// outside 0 to 1, and Color.Lerp clamps it.
			if (colorIndex < colorArray.Length - 2)
			{
				colorIndex++;
				t -= 1;
			}
		}
		Color firstColor = colorArray[colorIndex].CurrentColor;
		Color secondColor = colorArray[colorIndex + 1].CurrentColor;
		spriteRenderer.color = Color.Lerp(firstColor, secondColor, t);
	}

	private Color GetColorForDepth(float depth)
	{
		float cur = minDepth - (interval * colorIndex);
		float next = minDepth - (interval * (colorIndex + 1));
		float t = mUtility.ConvertRange(depth, cur, next, 0, 1);
		// Goes up
		if (t < 0)
		{
			if (colorIndex > 0)
			{
				colorIndex--;
				t += 1;
			}
		}
		// Goes down
		else if (t > 1)
		{
			if (colorIndex < colorArray.Length - 2)
			{
				colorIndex++;
				t -= 1;
			}
		}
		return colorArray[colorIndex].CurrentColor;
	}

	private void ChangeDayTimeColors()
	{
		// Refreshes every band's colour; the next ComputeColor blends the new values.
		for (int i = 0; i < colorArray.Length; i++)
		{
			colorArray[i].ChangeColor();
		}
	}
}
