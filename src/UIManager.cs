/*
 * Drives the fishing game's on-screen interface from one component. Each frame it reads prices,
 * owned values and money from DataManager, rewrites the four upgrade buttons' rich-text labels and
 * dims the ones the player can't afford. Callers move the screen between phases by fading canvas
 * groups through ShowGroup and HideGroup: for a catch the buttons hide and the recap shows, and
 * FinishRecap reverses this. Recap slots are filled one fish at a time, and UpdatePerfectBar moves
 * a timing indicator along the perfect bar. Offline earnings run as a coroutine that polls until
 * the popup is made non-interactable, then credits the money once or doubled.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Globalization;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class UIManager : SingletonMB<UIManager>
{
	/// <summary>
	/// Indexed by GameManager.Instance.CurrentDayTime, clamped into range. ChangeDaytimeColors
	/// skips an empty array, but ShowNextRecap indexes it without that check, so it needs at least
	/// one entry.
	/// </summary>
	public Color[] DaytimeColors;

	[SpaceAttribute]
	[SerializeField] private TextMeshProUGUI moneyTextMesh;

	[SerializeField] private CanvasGroup buttonsGroup;
	[SerializeField] private Button lineLengthButton;
	[SerializeField] private Button lineStrengthButton;
	[SerializeField] private Button baitButton;
	[SerializeField] private Button idleButton;
	/// <summary>
	/// Found in Awake among each button's children, and left null when the button is unassigned.
	/// </summary>
	private TextMeshProUGUI lineLengthTextMesh;
	private TextMeshProUGUI lineStrengthTextMesh;
	private TextMeshProUGUI baitTextMesh;
	private TextMeshProUGUI idleTextMesh;


	[Header("Perfect")]
	public CanvasGroup PerfectGroup;
	public RectTransform PerfectBar;
	public RectTransform PerfectIndicator;
	public Image.FillMethod PerfectDir;
	public Image.Origin360 PerfectOrigin;
	public TextMeshProUGUI PerfectRating;
	/// <summary>
	/// Ordered from worst to best. The last entry is kept for a perfect value of exactly 1, and
	/// PerfectRatingAnim needs at least one entry.
	/// </summary>
	public string[] Ratings;
	/// <summary>
	/// Captured in Start. Straight fills keep one coordinate from it, and radial fills use only its
	/// length as the radius.
	/// </summary>
	private Vector2 indicatorInitialOffset;
	private Quaternion indicatorInitialRot;
	private ParticleSystem perfectRatingParticles;

	[Header("Recap")]
	[SerializeField] private FishRecap recapPrefab;
	[SerializeField] private CanvasGroup recapParent;
	/// <summary>
	/// Recap slots are reused in a cycle. The list grows until it holds maxRecaps entries, then
	/// currentRecap wraps to 0 and the oldest slot is overwritten.
	/// </summary>
	[SerializeField] private int maxRecaps;
	[SerializeField] private TextMeshProUGUI rewardMoney;
	[SerializeField] private TextMeshProUGUI ratingText;
	[SerializeField] private ParticleSystem[] rarityParticles;
	[SerializeField] private CanvasGroup collectButtons;
	[SerializeField] private Button rewardedAdButton;
	[SerializeField] public ParticleSystem doubleRewardParticles;


	[Header("Offline Earnings")]
	[SerializeField] public CanvasGroup offlineEarningsPopup;
	[SerializeField] private TextMeshProUGUI offlineEarningsText;
	[SerializeField] private Button doubleOfflineEarnings;

	[Header("Options")]
	[SerializeField] private GameObject noAdsButton;
	[SerializeField] private Toggle optionsToggle;

	private List<FishRecap> recaps;
	private int currentRecap;
	/// <summary>
	/// {0} is the stat name and {1} its current value. Update appends a size tag and a {2} slot for
	/// the price, so the open tags at the end wrap the price text.
	/// </summary>
	private const string textTemplate = "<size=250%><sprite=0></size>\n<line-height=70%><color=white><b><cspace=-0.25em>-------------------</cspace></b></color>\n<size=90%>{0}</size>\n<color=white><b><cspace=-0.25em>-------------------</cspace></color>\n<size=110%><cspace=-0.2em>{1}</cspace></size>\n<color=white><cspace=-0.25em>-------------------</cspace></b></color></line-height><line-height=110%>\n<color=white><font=Chunkfive Ex SDF><cspace=0.1em>";
	private const string offlineEarningsTemplate = "<size=250%><sprite=0></size><line-height=110%>\n</line-height><line-height=60%><color=white><b><cspace=-0.25em>-------------------</cspace></b></color>\n<size=90%>{0}</size>\n<color=white><b><cspace=-0.25em>-------------------</cspace></color>\n<size=90%><cspace=-0.2em>{1}</cspace></size>\n<color=white><cspace=-0.25em>-------------------</cspace></b></color></line-height><line-height=110%>\n<color=white><font=Chunkfive Ex SDF><cspace=0.1em>";
	private float priceSize;
	private string currentTemplate;
	private Coroutine checkRewardedVidRoutine;
	private Coroutine offlineEarningsRoutine;
	/// <summary>
	/// Holds one slot per rarityParticles entry, so a replay of the same rarity can cancel the
	/// pending stop of the previous play.
	/// </summary>
	private Coroutine[] particlePauseRoutines;
	/// <summary>
	/// Set by OnFinishedRewardedAd and read when the offline earnings popup closes.
	/// </summary>
	public bool collectDouble = false;
	public UILootBox UiLootBox;
	public UISkins uiSkins;
	/// <summary>
	/// Hides the inherited member of the same name. It is assigned in Start, not Awake, so it stays
	/// null until Start has run.
	/// </summary>
	public static new UIManager Instance;

	protected void Awake()
	{
		GetComponents();
		// Label lookups come first. Initialize only sizes the collections, so neither step touches
		// other objects and both are safe this early.
		Initialize();
	}


	private void GetComponents()
	{
		if (lineLengthButton)
			lineLengthTextMesh = lineLengthButton.GetComponentInChildren<TextMeshProUGUI>();
		if (lineStrengthButton)
			lineStrengthTextMesh = lineStrengthButton.GetComponentInChildren<TextMeshProUGUI>();
		if (baitButton)
			baitTextMesh = baitButton.GetComponentInChildren<TextMeshProUGUI>();
		if (idleButton)
			idleTextMesh = idleButton.GetComponentInChildren<TextMeshProUGUI>();
	}

	private void Initialize()
	{
		recaps = new List<FishRecap>();
		// The routine array always matches rarityParticles in length, so both arrays share one
		// index.
		if (rarityParticles == null)
			particlePauseRoutines = new Coroutine[0];
		else
			particlePauseRoutines = new Coroutine[rarityParticles.Length];
		if (PerfectRating)
			perfectRatingParticles = PerfectRating.GetComponentInChildren<ParticleSystem>();
	}

	// Use this for initialization
	protected void Start()
	{
		// Listener wiring happens here rather than in Awake, because DataManager.Instance must
		// already exist when it runs.
		Instance = this;
		if (lineLengthButton)
			lineLengthButton.onClick.AddListener(DataManager.Instance.IncrementLength);
		if (lineStrengthButton)
			lineStrengthButton.onClick.AddListener(DataManager.Instance.IncrementStrength);
		if (baitButton)
			baitButton.onClick.AddListener(DataManager.Instance.IncrementBait);
		if (idleButton)
			idleButton.onClick.AddListener(DataManager.Instance.IncrementIdle);
		if (PerfectIndicator)
		{
			// Taken before any UpdatePerfectBar call moves the indicator, so it records the layout
			// position.
			indicatorInitialOffset = PerfectIndicator.localPosition;
			indicatorInitialRot = PerfectIndicator.rotation;
		}

		RefreshNoAds();
	}

	private void OnEnable()
	{
		// GameManager.Instance must exist whenever this object is enabled. The matching removal in
		// OnDisable stops a disabled UI from receiving daytime changes.
		GameManager.Instance.ChangedDaytime += ChangeDaytimeColors;
	}

	private void OnDisable()
	{
		GameManager.Instance.ChangedDaytime -= ChangeDaytimeColors;
	}

	private void ChangeDaytimeColors()
	{
		if (DaytimeColors == null)
			return;
		if (DaytimeColors.Length == 0)
			return;
		// For example, CurrentDayTime 5 with three colors picks index 2. Each text keeps its own
		// alpha, so fades in progress are not undone.
		var col = DaytimeColors[Mathf.Clamp(GameManager.Instance.CurrentDayTime, 0, DaytimeColors.Length - 1)];
		moneyTextMesh.color = new Color(col.r, col.g, col.b, moneyTextMesh.alpha);
		PerfectRating.color = new Color(col.r, col.g, col.b, PerfectRating.alpha);
		ratingText.color = new Color(col.r, col.g, col.b, ratingText.alpha);
		rewardMoney.color = new Color(col.r, col.g, col.b, rewardMoney.alpha);
	}

	protected void Update()
	{
		long lineLength = DataManager.Instance.LineLengthPrice;
		long lineStrength = DataManager.Instance.LineStrengthPrice;
		long bait = DataManager.Instance.BaitPrice;
		long idle = DataManager.Instance.IdlePrice;

		SetButtonColors(lineLength, lineLengthButton, lineLengthTextMesh);
		SetButtonColors(lineStrength, lineStrengthButton, lineStrengthTextMesh);
		SetButtonColors(bait, baitButton, baitTextMesh);
		SetButtonColors(idle, idleButton, idleTextMesh);

		// This runs after SetButtonColors and overrides it: a maxed line stays disabled even when
		// it is affordable. For example, LineLengthValue 100 against MaxDepth -100 gives -100 <=
		// -100, so the line counts as maxed.
		if (-DataManager.Instance.LineLengthValue <= GameManager.Instance.MaxDepth)
			lineLengthButton.interactable = false;

		// A fresh NumberFormatInfo with a space as group separator renders 1234567 as "1 234 567",
		// whatever the device culture.
		NumberFormatInfo f = new NumberFormatInfo();
		f.NumberGroupSeparator = " ";
		moneyTextMesh.text = "$" + DataManager.Instance.MoneyToShow.ToString("N0", f);

		if (lineLengthTextMesh)
		{
			// Shrinks the price text as the digit count grows. Three digits or fewer give 110% and
			// ten or more give 65%; a four-digit price gives t = 1/7, about 103.6%. Invariant
			// culture keeps a decimal point inside the tag.
			priceSize = Mathf.Lerp(110f, 65f, Mathf.InverseLerp(3f, 10f, lineLength.ToString().Length));
			currentTemplate = textTemplate + "<size=" + priceSize.ToString(CultureInfo.InvariantCulture) + "%>{2}";

			// A maxed line shows the absolute max depth and "MAX" instead of a price.
			if (-DataManager.Instance.LineLengthValue <= GameManager.Instance.MaxDepth)
				lineLengthTextMesh.text = string.Format(currentTemplate, "LENGTH", Mathf.Abs(GameManager.Instance.MaxDepth) + "m", "MAX");
			else
				lineLengthTextMesh.text = string.Format(currentTemplate, "LENGTH", DataManager.Instance.LineLengthValue + "m", "$" + lineLength.ToString("N0", f));
		}

		if (lineStrengthTextMesh)
		{
			priceSize = Mathf.Lerp(110f, 65f, Mathf.InverseLerp(3f, 10f, lineStrength.ToString().Length));
			currentTemplate = textTemplate + "<size=" + priceSize.ToString(CultureInfo.InvariantCulture) + "%>{2}";


			lineStrengthTextMesh.text = string.Format(currentTemplate, "STRENGTH", DataManager.Instance.LineStrengthValue + " Fish", "$" + lineStrength.ToString("N0", f));
		}
		if (baitTextMesh)
		{
			priceSize = Mathf.Lerp(110f, 65f, Mathf.InverseLerp(3f, 10f, bait.ToString().Length));
			currentTemplate = textTemplate + "<size=" + priceSize.ToString(CultureInfo.InvariantCulture) + "%>{2}";

			baitTextMesh.text = string.Format(currentTemplate, "BAIT", DataManager.Instance.BaitOwned, "$" + bait.ToString("N0", f));
		}
		if (idleTextMesh)
		{
			priceSize = Mathf.Lerp(110f, 65f, Mathf.InverseLerp(3f, 10f, idle.ToString().Length));
			// The idle button uses the other template, which has different spacing and a smaller
			// value line.
			currentTemplate = offlineEarningsTemplate + "<size=" + priceSize.ToString(CultureInfo.InvariantCulture) + "%>{2}";

			// The rate goes through FormatNumber for k/M abbreviation, while the price keeps full
			// grouping.
			idleTextMesh.text = string.Format(currentTemplate, "OFFLINE EARNINGS", "+$" + FormatNumber(DataManager.Instance.IdleValue) + "/min", "$" + idle.ToString("N0", f));
		}
	}

	/// <summary>
	/// Maps perfectCycleValue, a fraction from 0 to 1, onto the bar. For a horizontal bar with
	/// Right or Bottom origin, a width of 400, rect.min.x -200 and a value of 0.25, x becomes -100;
	/// other origins count from the opposite edge.
	/// </summary>
	public void UpdatePerfectBar(float perfectCycleValue)
	{
		if (!PerfectBar || !PerfectIndicator)
			return;

		switch (PerfectDir)
		{
			case Image.FillMethod.Horizontal:
				if (PerfectOrigin == Image.Origin360.Right || PerfectOrigin == Image.Origin360.Bottom)
					PerfectIndicator.localPosition = new Vector2(PerfectBar.rect.min.x + PerfectBar.rect.width * perfectCycleValue, indicatorInitialOffset.y);
				else
					PerfectIndicator.localPosition = new Vector2(PerfectBar.rect.max.x - PerfectBar.rect.width * perfectCycleValue, indicatorInitialOffset.y);
				break;
			case Image.FillMethod.Vertical:
				if (PerfectOrigin == Image.Origin360.Top || PerfectOrigin == Image.Origin360.Right - 1)
					PerfectIndicator.localPosition = new Vector2(indicatorInitialOffset.x, PerfectBar.rect.min.y + PerfectBar.rect.height * perfectCycleValue);
				else
					PerfectIndicator.localPosition = new Vector2(indicatorInitialOffset.x, PerfectBar.rect.max.y - PerfectBar.rect.height * perfectCycleValue);
				break;
			case Image.FillMethod.Radial90:
				// Angle = -π/2 + π/2·origin + sweep·value, and the radius is the initial offset's
				// length. With origin 0 the indicator starts straight below the bar's pivot. The
				// radial cases differ only in sweep: a quarter, half or full turn.
				PerfectIndicator.localPosition = new Vector2(Mathf.Cos(-Mathf.PI / 2f + Mathf.PI / 2f * (int)PerfectOrigin + Mathf.PI / 2f * perfectCycleValue), Mathf.Sin(-Mathf.PI / 2f + Mathf.PI / 2f * (int)PerfectOrigin + Mathf.PI / 2f * perfectCycleValue)) * indicatorInitialOffset.magnitude;
				// Points the indicator's up axis at the bar's world position, then reapplies its
				// initial rotation as an offset. It uses world positions after the new
				// localPosition is set.
				PerfectIndicator.rotation = Quaternion.LookRotation(Vector3.forward, PerfectBar.position - PerfectIndicator.position) * indicatorInitialRot;
				break;
			case Image.FillMethod.Radial180:
				PerfectIndicator.localPosition = new Vector2(Mathf.Cos(-Mathf.PI / 2f + Mathf.PI / 2f * (int)PerfectOrigin + Mathf.PI * perfectCycleValue), Mathf.Sin(-Mathf.PI / 2f + Mathf.PI / 2f * (int)PerfectOrigin + Mathf.PI * perfectCycleValue)) * indicatorInitialOffset.magnitude;
				PerfectIndicator.rotation = Quaternion.LookRotation(Vector3.forward, PerfectBar.position - PerfectIndicator.position) * indicatorInitialRot;
				break;
			case Image.FillMethod.Radial360:
				PerfectIndicator.localPosition = new Vector2(Mathf.Cos(-Mathf.PI / 2f + Mathf.PI / 2f * (int)PerfectOrigin + Mathf.PI * 2f * perfectCycleValue), Mathf.Sin(-Mathf.PI / 2f + Mathf.PI / 2f * (int)PerfectOrigin + Mathf.PI * 2f * perfectCycleValue)) * indicatorInitialOffset.magnitude;
				PerfectIndicator.rotation = Quaternion.LookRotation(Vector3.forward, PerfectBar.position - PerfectIndicator.position) * indicatorInitialRot;
				break;
		}
	}

	/// <summary>
	/// Disabled buttons and their labels drop to 0.7 alpha. The label is not null-checked, so a
	/// button is expected to contain one.
	/// </summary>
	private void SetButtonColors(long price, Button button, TextMeshProUGUI textMesh)
	{
		if (!button)
			return;
		bool enoughMoney = DataManager.Instance.Money >= price;

		button.interactable = enoughMoney;

		Color tempColor = button.image.color;
		tempColor.a = enoughMoney ? 1f : 0.7f;
		button.image.color = tempColor;

		tempColor = textMesh.color;
		tempColor.a = enoughMoney ? 1f : 0.7f;
		textMesh.color = tempColor;
	}

	/// <summary>
	/// Input is disabled at once, before the fade. DOKill stops a fade still running on the group,
	/// so alternating hide and show calls don't fight, and resetting alpha makes every fade run its
	/// full duration.
	/// </summary>
	private void HideGroup(CanvasGroup group, float t)
	{
		group.interactable = false;
		group.blocksRaycasts = false;

		group.DOKill();
		group.alpha = 1f;
		group.DOFade(0f, t);
	}

	private void ShowGroup(CanvasGroup group, float t)
	{
		group.interactable = true;
		group.blocksRaycasts = true;

		group.DOKill();
		group.alpha = 0f;
		group.DOFade(1f, t);
	}

	/// <summary>
	/// The fade starts only when the group is nearly invisible, so repeated calls while it is shown
	/// don't restart it.
	/// </summary>
	public void ShowPerfectBar(float t = 0.3f)
	{
		if (!PerfectGroup)
			return;
		else
		if (PerfectGroup.alpha < 0.05f)
			ShowGroup(PerfectGroup, t);
	}

	public void HidePerfectBar(float t = 0.3f)
	{
		if (!PerfectGroup)
			return;

		if (PerfectGroup.alpha > 0f)
			HideGroup(PerfectGroup, t);
		// The rating text vanishes instantly instead of fading with the group.
		if (PerfectRating)
			PerfectRating.alpha = 0f;
	}

	public void HideMain(float t)
	{
		if (buttonsGroup.alpha > 0f)
		{
			HideGroup(buttonsGroup, t);
		}
		// Turning the toggle off closes the options menu along with the main buttons.
		if (optionsToggle)
			optionsToggle.isOn = false;
	}

	/// <summary>
	/// Animates UI elements for reeling -> recap state
	/// </summary>
	/// <param name="time"></param>
	public void DoRecap(float time)
	{
		if (!buttonsGroup)
			return;

		if (buttonsGroup.alpha > 0f)
		{
			HideGroup(buttonsGroup, time);
		}
		if (!recapParent)
			return;

		ShowGroup(recapParent, time);
	}

	/// <summary>
	/// Animates UI elements for recap -> reel state
	/// </summary>
	/// <param name="time"></param>
	public void FinishRecap(float time)
	{
		if (!buttonsGroup)
			return;
		ShowGroup(buttonsGroup, time);
		if (!recapParent)
			return;
		HideGroup(recapParent, time);
	}

	/// <summary>
	/// Resets all values to prepair for next catch
	/// </summary>
	public void HideRecaps()
	{
		// Resetting the index makes the next catch start at the first slot. The instances are only
		// deactivated and kept for reuse.
		currentRecap = 0;
		if (rewardMoney)
		{
			rewardMoney.text = "+$0";
			rewardMoney.gameObject.SetActive(false);
		}
		if (ratingText)
		{
			ratingText.text = string.Empty;
			ratingText.gameObject.SetActive(false);
		}
		if (recaps.Count == 0)
			return;
		foreach (FishRecap recap in recaps)
			recap.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the recap for a single fish landed
	/// </summary>
	/// <param name="fish"></param>
	/// <param name="fishCount"></param>
	/// <param name="instant"></param>
	public void ShowNextRecap(Sprite fish, int fishCount, bool instant, int fishRarity = 0)
	{
		// Creates a slot only when the index has passed the end of the list. Instantiating in
		// world space can leave an odd scale under the parent, so scale is reset to 1.
		if (recaps.Count <= currentRecap)
		{
			recaps.Add(Instantiate(recapPrefab, recapParent.transform, true));
			recaps[recaps.Count - 1].transform.localScale = Vector3.one;
		}
		if (fishRarity > 0 && rarityParticles != null)
		{
			MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactMedium);
			if (rarityParticles.Length > 0)
			{
				// Rarity picks a particle system at min(rarity - 1, count - 1): rarity 5 with
				// three systems uses index 2. A pending stop for that index is cancelled first, so
				// the old timer can't cut the new burst short.
				if (particlePauseRoutines[Mathf.Min(fishRarity - 1, rarityParticles.Length - 1)] != null)
					StopCoroutine(particlePauseRoutines[Mathf.Min(fishRarity - 1, rarityParticles.Length - 1)]);
				particlePauseRoutines[Mathf.Min(fishRarity - 1, rarityParticles.Length - 1)] = StartCoroutine(playParticles(Mathf.Min(fishRarity - 1, rarityParticles.Length - 1)));
			}
		}
		// Tints the count to the current daytime color, clamped like ChangeDaytimeColors.
		recaps[currentRecap].FishQuantity.color = DaytimeColors[Mathf.Clamp(GameManager.Instance.CurrentDayTime, 0, DaytimeColors.Length - 1)];
		recaps[currentRecap].Show(fish, fishCount, instant, fishRarity);
		currentRecap++;
		if (currentRecap >= maxRecaps)
			currentRecap = 0;
	}

	/// <summary>
	/// Plays the burst for half of the recap prefab's animation duration, then stops it and clears
	/// any live particles.
	/// </summary>
	private IEnumerator playParticles(int index)
	{
		if (!rarityParticles[index])
			yield break;
		rarityParticles[index].Play(true);
		yield return new WaitForSeconds(recapPrefab.AnimationDuration / 2f);
		rarityParticles[index].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
	}


	/// <summary>
	/// Shows the total reward for all fish landed
	/// </summary>
	/// <param name="amt"></param>
	public void UpdateReward(int amt, bool doubled = false)
	{
		if (rewardMoney)
		{
			rewardMoney.gameObject.SetActive(true);
			if (!doubled)
			{
				rewardMoney.text = "+$" + amt;
				// Killing earlier tweens and resetting scale stops repeated punches from stacking
				// into a growing size.
				rewardMoney.transform.DOKill();
				rewardMoney.transform.localScale = Vector3.one;
				rewardMoney.transform.DOPunchScale(Vector3.one * 0.4f, 0.5f, 2, 1f);
			}
			else
				StartCoroutine(updateDoubledReward(amt));
		}
	}

	private IEnumerator updateDoubledReward(int amt)
	{
		rewardMoney.text = "+$" + amt;
		rewardMoney.transform.DOKill();
		rewardMoney.transform.localScale = Vector3.one;
		rewardMoney.transform.DOPunchScale(Vector3.one * 0.4f, 0.5f, 2, 1f);
		if (doubleRewardParticles)
			doubleRewardParticles.Play();
		yield return new WaitForSeconds(0.5f);
		if (doubleRewardParticles)
			doubleRewardParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
	}
	/// <summary>
	/// Shows flavor text "Nice Fishing!"
	/// </summary>
	public void ShowRating()
	{
		ratingText.text = "Nice Fishing!";
		ratingText.gameObject.SetActive(true);
		ratingText.transform.DOKill();
		ratingText.transform.localScale = Vector3.one;
		ratingText.transform.DOPunchScale(Vector3.one * 0.4f, 0.5f, 2, 1f);
	}

	public Tween PerfectRatingAnim(float perfectValue)
	{
		// A value of exactly 1 gets the last rating and a heavy haptic. Other values round into
		// the remaining entries: with 5 ratings, 0.9 gives round(3.6) = 4, clamped to 3, and 0.3
		// gives 1. The tween is returned so callers can wait on it.
		if (Mathf.Approximately(perfectValue, 1f))
		{
			PerfectRating.text = Ratings[Ratings.Length - 1];
			MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactHeavy);
		}
		else
		if (Ratings.Length >= 2)
			PerfectRating.text = Ratings[Mathf.Clamp(Mathf.RoundToInt((Ratings.Length - 1) * perfectValue), 0, Ratings.Length - 2)];
		else PerfectRating.text = Ratings[0];

		if (perfectValue > 0.5f && perfectRatingParticles)
			perfectRatingParticles.Play();

		PerfectRating.alpha = 1;
		return PerfectRating.transform.DOPunchScale(Vector3.one * 0.4f, 0.5f, 2, 1f);
	}

	/// <summary>
	/// Shows the welcome back. You earned some money while away
	/// </summary>
	public void ShowOfflineEarnings()
	{
		// Only one popup coroutine runs at a time. The field is cleared when the coroutine
		// finishes.
		if (offlineEarningsRoutine != null) //already showing
			return;
		offlineEarningsRoutine = StartCoroutine(OfflineEarningsPopup());
	}

	IEnumerator OfflineEarningsPopup()
	{
		if (!offlineEarningsPopup)
			yield break;

		// The main buttons stay locked until the popup closes.
		buttonsGroup.interactable = false;
		offlineEarningsPopup.gameObject.SetActive(true);

		if (offlineEarningsPopup.alpha < 1f)
			offlineEarningsPopup.DOFade(1f, 0.3f);

		offlineEarningsPopup.interactable = true;
		// Polls every frame until something makes the popup non-interactable, as
		// OnFinishedRewardedAd does. The amount shown and the ad button's state are refreshed on
		// each pass.
		while (offlineEarningsPopup.interactable)
		{
			offlineEarningsText.text = "+$" + DataManager.Instance.GetOfflineEarnings();
			if (doubleOfflineEarnings)
			{
				if (GameManager.NoAdVersion)
				{
					doubleOfflineEarnings.gameObject.SetActive(false);
				}
				else
					doubleOfflineEarnings.interactable = DalmevanSauce.IsRewardedVideoAvailable() || Application.isEditor;
			}
			yield return null;
		}

		yield return offlineEarningsPopup.DOFade(0f, 0.3f).WaitForCompletion();
		buttonsGroup.interactable = true;
		offlineEarningsPopup.gameObject.SetActive(false);

		// Earnings are read again after the fade and credited before SaveTime records the time.
		if (collectDouble)
			DataManager.Instance.IncrementMoney(DataManager.Instance.GetOfflineEarnings() * 2);
		else
			DataManager.Instance.IncrementMoney(DataManager.Instance.GetOfflineEarnings());

		DataManager.Instance.SaveTime();
		offlineEarningsRoutine = null;
	}

	public void OnFinishedRewardedAd(bool watchedAll)
	{
		if (watchedAll)
			collectDouble = true;
		else
			collectDouble = false;

		// Ends the polling loop in OfflineEarningsPopup, which then fades out and credits the
		// money according to collectDouble.
		offlineEarningsPopup.interactable = false;
	}

	public void ShowCollectButtons(float time)
	{
		if (!collectButtons)
			return;
		// ShowGroup makes the group interactable before the check routine starts, so the routine's
		// loop condition holds on its first pass.
		ShowGroup(collectButtons, time);
		if (rewardedAdButton)
			checkRewardedVidRoutine = StartCoroutine(CheckForRewardedVid());
		if (!GameManager.NoAdVersion)
			DalmevanSauce.ShowCrossPromo(null, null);
	}

	public void HideCollectButtons(float time)
	{
		if (!collectButtons)
			return;
		HideGroup(collectButtons, time);
		// HideGroup has already made the group non-interactable, which would also end the loop on
		// its next frame; stopping it here ends it at once.
		StopCoroutine(checkRewardedVidRoutine);
		if (!GameManager.NoAdVersion)
			DalmevanSauce.HideCrossPromo();
	}

	private IEnumerator CheckForRewardedVid()
	{
		// Re-evaluates the ad button's visibility and availability every frame while the collect
		// buttons accept input.
		while (collectButtons.interactable)
		{
			if (GameManager.NoAdVersion)
			{
				rewardedAdButton.gameObject.SetActive(false);
			}
			else
			{
				rewardedAdButton.gameObject.SetActive(true);
				rewardedAdButton.interactable = DalmevanSauce.IsRewardedVideoAvailable();
			}
			yield return null;
		}
	}

	public void BuyNoAds()
	{
		if (GameManager.NoAdVersion)
			return;
		PurchaseDelegate.Instance.Purchase("io.example.fishmaster.noads");
	}

	public void RestorePurchases()
	{
		if (GameManager.NoAdVersion)
			return;
		DalmevanSauce.RestorePurchases();
	}

	public void RefreshNoAds()
	{
		if (GameManager.NoAdVersion)
			return;
	}

	public void ShowGDPR()
	{
		if (GameManager.NoAdVersion)
			return;
	}

	/// <summary>
	/// Abbreviates large values, using the current culture's separators. For example, 123456789
	/// gives 123.5M, 2500000 gives 2.5M, 150000 gives 150k and 12340 gives 12.34k. Values under
	/// 10000 are grouped in full, such as 9,500.
	/// </summary>
	private static string FormatNumber(long num)
	{
		if (num >= 100000000)
			return (num / 1000000D).ToString("0.#M");
		if (num >= 1000000)
			return (num / 1000000D).ToString("0.##M");
		if (num >= 100000)
			return (num / 1000D).ToString("0.#k");
		if (num >= 10000)
			return (num / 1000D).ToString("0.##k");

		return num.ToString("#,0");
	}
}
