/*
 * Runs one round of the fishing loop as a state machine. While idle, a timing bar cycles and its
 * value deepens the next dive. A tap through NextStep tweens the hook down, physics steps lift it
 * back while touches steer it and triggers hook fish and chests. Once rising ends at the origin,
 * coroutines tally the reward, wait for the collect choice and an optional interstitial, pay out
 * and return to None. The state field gates Update, FixedUpdate and OnTriggerEnter2D, and canDive
 * blocks a new dive until payout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using DG.Tweening;
using TMPro;
using Dalmevan;

/// <summary>
/// The controller that manage all the player interactions and logic
/// </summary>
public class PlayerController : MonoBehaviour
{
    #region Inspector

    [Header("Values")]
    [Header("Perfect")]
    public float CycleDuration = 1;
    /// <summary>
    /// Extra dive depth scaled by PerfectValue: at value 1 the hook and chest go this many units
    /// past the base depth, at 0 none.
    /// </summary>
    public float AdditionalDepth = 10;
    public AnimationCurve PerfectValueCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public AnimationCurve PerfectCycleAnimation = AnimationCurve.EaseInOut(0, 0, 1, 1);

    public ParticleSystem DiveBubbles;
    public ParticleSystem PerfectParticles;
    private ParticleSystem.EmissionModule diveBubblesEmission;
    private float diveBubblesInitialEmission;

    [Header("Diving")]
    [SerializeField]
    private float diveDuration;
    [SerializeField]
    private Ease diveEase;
    [SerializeField]
    private Ease perfectDiveEase;

    [Header("Fishing")]
    [SerializeField]
    private float fishingVerticalSpeed;
    [SerializeField]
    private float fishingHorizontalSpeed;
    [SerializeField]
    private float startFishingDuration;
    [SerializeField]
    private Ease startFishingEase;

    [Header("Rising")]
    [SerializeField]
    private float riseDuration;
    [SerializeField]
    private Ease riseEase;
    [SerializeField]
    private bool groupRecaps;
    [SerializeField]
    private float recapDuration = 1;
    [SerializeField]
    private float ratingDuration = 1.5f;

    [Header("Objects")]
    [SerializeField]
    private Animator playerGraphicsAnimator;
    [SerializeField]
    private SpriteRenderer waterWaveSpriteRenderer;
    [SerializeField]
    private TextMeshPro strengthTextMesh;
    [SerializeField]
    private TextMeshPro depthTextMesh;
    [SerializeField]
    public UIManager incrementalMenu;

    public Transform ChestAnimHigh;
    public Transform ChestAnimEnd;

    #endregion Inspector

    #region Parameters

    public PlayerState state { get; private set; }

    public bool UsePerfect { get; private set; }

    public float PerfectCyclePos { get; private set; }

    public float PerfectValue { get; private set; }

    #endregion Parameters

    #region References

    //Local References
    private Transform transform;
    private Rigidbody2D rigidbody;
    private CircleCollider2D collider;

    #endregion References

    #region Variables

    // Fishing
    private float previousMousePositionX;
    private float newPositionX;
    private float currentRiseSpeed;
    private List<Fish> hookedFishList;
    private List<LootChest> hookedChests = new List<LootChest>();
    private float lastBuoyantForce;
    private float lastFixedDeltaTime;
    private bool canDive;
    private float perfectTimer;

    #endregion Variables

    #region MonoBehaviour

    //Instance Methods
    protected void Awake()
    {
        GetComponents();
        Initialize();
    }

    private void GetComponents()
    {
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody2D>();
        collider = GetComponent<CircleCollider2D>();
        if(DiveBubbles)
        {
            diveBubblesEmission = DiveBubbles.emission;
            // The starting rate is read once so each dive lerps from the authored value instead
            // of compounding.
            diveBubblesInitialEmission = diveBubblesEmission.rateOverDistanceMultiplier;
        }
    }

    private void Initialize()
    {
        // NaN in the saved positions means no touch is being tracked; SetHorizontalPosition and
        // FixedUpdate both test for it.
        ResetSavedPosition();
        state = PlayerState.None;
        hookedFishList = new List<Fish>();
        canDive = true;
    }

    private void ResetSavedPosition()
    {
        previousMousePositionX = float.NaN;
        newPositionX = float.NaN;
    }

    // Unity methods
    protected void Start()
    {
        // Instance is assigned only here, so it stays null until this Start has run.
        Instance = this;
        HookEvents();
        // Without the test flag, PerfectValue is never updated and stays 0, so every dive uses the
        // base depth, the normal ease and no perfect effects.
        UsePerfect = ABTestUtility.CheckABTest("Perfect");
        if(depthTextMesh)
        {
            depthTextMesh.alpha = 0;
        }
        //calculate strengthTextMesh cause it will be on the left for most screens with the new design
        if(strengthTextMesh)
        {
            strengthTextMesh.transform.position = new Vector3(GameManager.Instance.CameraExtentX - 0.32f, strengthTextMesh.transform.position.y, strengthTextMesh.transform.position.z);
        }

        if(!UsePerfect)
        {
            incrementalMenu.HidePerfectBar(.3f);
        }
        else
        {
            PrepareDive();
        }
    }

    private void PrepareDive()
    {
        if (!UsePerfect)
            return;
        incrementalMenu.ShowPerfectBar(.3f);
        // Resetting the timer restarts the cycle from curve time 0 each time the player returns to
        // idle.
        perfectTimer = 0;
        PerfectCyclePos = 0;
    }

    private void HookEvents()
    {
    }

    protected void Update()
    {
        // MoveHook reads touches in both moving phases, so the hook can be steered while
        // descending as well as while fishing.
        if (state == PlayerState.Diving || state == PlayerState.Fishing)
        {
            MoveHook();
            // Go Up to surface
            if (state == PlayerState.Fishing)
            {
                // Once the hook's y exceeds StartRiseDepth the round switches to rising, and
                // leaving Fishing keeps this check from firing again.
                if (rigidbody.position.y > GameManager.Instance.StartRiseDepth)
                {
                    Rise();
                }
            }
            if (depthTextMesh)
            {
                // Subtracting 0.1 before rounding up shifts the shown value: y = -11.95 gives
                // ceil(-12.05) = -12m rather than -11m.
                depthTextMesh.text = Mathf.CeilToInt(transform.position.y - .1f) + "m";
            }
        }
        else if(state == PlayerState.None && UsePerfect)
        {
           perfectTimer += Time.unscaledDeltaTime;
            PerfectCyclePos = PerfectCycleAnimation.Evaluate(perfectTimer / CycleDuration);
            // Taking the absolute value gives the same PerfectValue for a cycle position and its
            // negative.
            PerfectValue = PerfectValueCurve.Evaluate(Mathf.Abs(PerfectCyclePos));
            incrementalMenu.UpdatePerfectBar(PerfectCyclePos);
        }
    }

    /// <summary>
    /// Starts the next step of the game
    /// </summary>
    public void NextStep()
    {
        // From non playing to playing
        if (state == PlayerState.None)
        {
            // Dive clears canDive and only FinishRecapGame sets it back, so taps during a round
            // start nothing.
            if (canDive == true)
            {
                Dive();
            }
        }
    }

    #endregion MonoBehaviour

    #region Diving

    /// <summary>
    /// Make the player dive
    /// </summary>
    private void Dive()
    {
        App.AnalyticsManager.TrackGameStarted();
        state = PlayerState.Diving;
        canDive = false;
        // The collider stays off for the whole descent, so nothing is hooked until OnDiveComplete
        // turns it back on.
        collider.enabled = false;
        playerGraphicsAnimator.SetTrigger("Throw");
        waterWaveSpriteRenderer.enabled = false;
        // Shows hooked count against line strength; the sprite tag draws TextMeshPro sprite 0
        // after the numbers.
        strengthTextMesh.text = hookedFishList.Count + " / " + DataManager.Instance.LineStrengthValue + " <sprite=0>";

        incrementalMenu.HideMain(.3f);

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.4f);

        if(UsePerfect)
        {
            if (Mathf.Approximately(PerfectValue, 1))
            {
                incrementalMenu.UpdatePerfectBar(.5f);
            }
            // Inserted at time 0 so the rating animation runs alongside the 0.4 second pause
            // rather than after it.
            sequence.Insert(0, incrementalMenu.PerfectRatingAnim(PerfectValue));
        }

        GameManager.Instance.SpawnChest(Mathf.Max(-DataManager.Instance.LineLengthValue, GameManager.Instance.MaxDepth) - AdditionalDepth * PerfectValue);

        sequence.AppendCallback(() =>
        {
            waterWaveSpriteRenderer.enabled = true;

            if (DiveBubbles)
            {
                // Bubble rate scales from the authored rate up to ten times it: authored 2 and
                // PerfectValue 0.5 give 11.
                diveBubblesEmission.rateOverDistanceMultiplier = Mathf.Lerp(diveBubblesInitialEmission, diveBubblesInitialEmission * 10, PerfectValue);
                DiveBubbles.Play();
            }

            if (depthTextMesh)
            {
                depthTextMesh.DOFade(1, 1);
                depthTextMesh.transform.localScale = Vector3.one * (Mathf.Approximately(1, PerfectValue) ? 1.5f : 1);
            }

            if (Mathf.Approximately(PerfectValue, 1))
            {
                ScreenShaker.instance.Shake(.15f, 2, true);
                if (PerfectParticles)
                {
                    PerfectParticles.Play();
                }
            }
        });

        // Appended after the callback, so the descent starts once the pause ends; a perfect hit
        // uses perfectDiveEase, and OnDiveComplete switches to fishing on landing.
        sequence.Append(transform.DOMoveY(Mathf.Max(-DataManager.Instance.LineLengthValue, GameManager.Instance.MaxDepth) - AdditionalDepth * PerfectValue, diveDuration).SetEase(Mathf.Approximately(PerfectValue, 1) ? perfectDiveEase : diveEase).OnComplete(OnDiveComplete));
    }

    private void OnDiveComplete()
    {
        if (UsePerfect)
        {
            incrementalMenu.HidePerfectBar(.3f);
        }
        if (depthTextMesh)
        {
            depthTextMesh.transform.DOPunchScale(Vector3.one * .3f, .3f, 2, 1);
            depthTextMesh.DOFade(0, .5f).SetDelay(.5f);
        }

        state = PlayerState.Fishing;
        collider.enabled = true;

        // Eases the rise speed from its current value, 0 at the start and after OnRiseComplete, up
        // to fishingVerticalSpeed, so FixedUpdate lifts the hook slowly at first.
        DOTween.To(() => currentRiseSpeed, f => currentRiseSpeed = f, fishingVerticalSpeed, startFishingDuration).SetEase(startFishingEase);
    }

    #endregion Diving

    #region Fishing

    private void MoveHook()
    {
        if (Input.GetMouseButton(0))
        { // Useless for Fishing but in case we decide to put a finger movement
          // there is also the collection where finger is on screen but no move to handle
            SetHorizontalPosition();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Forgetting the last touch x on release makes the next touch start a fresh delta
            // instead of jumping by the distance moved while lifted.
            ResetSavedPosition();
        }
    }

    private void SetHorizontalPosition()
    {
        var mousePositionX = Input.mousePosition.x;
        // The first frame of a touch only records x; later frames add the pixel delta times
        // fishingHorizontalSpeed to the current x and clamp: x 1, delta 20 px, speed 0.01 gives
        // 1.2.
        if (!float.IsNaN(previousMousePositionX))
        {
            var delta = mousePositionX - previousMousePositionX;
            //step 1: get the real width of screen in coordinate space
            var realScreenWidth = GameManager.Instance.CameraExtentX;
            //step 2: make sure the lure don't go offscreen
            newPositionX = Mathf.Clamp(transform.position.x + delta * fishingHorizontalSpeed, -realScreenWidth, realScreenWidth);
        }
        previousMousePositionX = mousePositionX;
    }

    protected void FixedUpdate()
    {
        if (state == PlayerState.Diving || state == PlayerState.Fishing)
        {
            Vector2 newPosition = rigidbody.position;

            if (state == PlayerState.Fishing)
            {
                // Moves up by speed times step length each physics step, and keeps that distance
                // and step length for Rise.
                float delta = currentRiseSpeed * Time.fixedDeltaTime;
                newPosition += Vector2.up * delta;
                lastBuoyantForce = delta;
                lastFixedDeltaTime = Time.fixedDeltaTime;
            }
            // NaN means no steering yet, so x is left as physics has it.
            if (!float.IsNaN(newPositionX))
            {
                newPosition.x = newPositionX;
            }

            rigidbody.MovePosition(newPosition);
        }
    }

    #endregion Fishing

    #region Hooking

    protected void OnTriggerEnter2D(Collider2D collision)
    {
        if (state == PlayerState.Fishing)
        {
            // Chests are checked first and never count toward line strength; only fish fill the
            // line.
            if (collision.GetComponent<LootChest>())
            {
                collision.GetComponent<LootChest>().Hook(collider.bounds.center, rigidbody);
                hookedChests.Add(collision.GetComponent<LootChest>());
            }
            else
            {
                Fish fish = collision.GetComponent<Fish>();
                if (!fish)
                {
                    // Falls back to the root object so a fish whose collider sits on a child is
                    // still found.
                    fish = collision.transform.root.GetComponent<Fish>();
                }
                if (!fish)
                    return;
                MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactLight);
                fish.Hook(collider.bounds.center, rigidbody);
                hookedFishList.Add(fish);

                strengthTextMesh.text = hookedFishList.Count + " / " + DataManager.Instance.LineStrengthValue + " <sprite=0>";
                // The rise starts the moment the last slot fills: strength 3 rises on the third
                // fish.
                if (hookedFishList.Count == DataManager.Instance.LineStrengthValue)
                {
                    Rise();
                }
            }
        }
    }
    #endregion Hooking

    #region Rising

    /// <summary>
    /// Makes the player Rise
    /// </summary>
    private void Rise()
    {
        // Leaving Fishing stops MoveHook, FixedUpdate movement, the StartRiseDepth check and
        // hooking, so Rise runs once per round.
        state = PlayerState.Rising;
        ResetSavedPosition();

        // Compute time it took to account for floor changement so we don't OnComplete beyond surface
        float time = lastFixedDeltaTime * Mathf.Abs(transform.position.y) / lastBuoyantForce;
        time = Mathf.Clamp(time / 2f, 0, 2);
        // Tweens the body to the origin over riseDuration whatever the depth; OnRiseComplete then
        // starts the recap.
        rigidbody.DOMove(new Vector2(0, 0), riseDuration).SetEase(riseEase).OnComplete(OnRiseComplete);
    }

    private void OnRiseComplete()
    {
        state = PlayerState.Recap;
        // Snapping to zero and clearing the rise speed leaves the next dive starting from the
        // origin with speed 0.
        rigidbody.position = Vector2.zero;
        currentRiseSpeed = 0;

        MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.Success);
        for (int i = 0; i < hookedFishList.Count; i++)
        {
            hookedFishList[i].Caught(recapDuration * 10);
        }
        playerGraphicsAnimator.SetTrigger("Caught");

        waterWaveSpriteRenderer.enabled = false;

        if (hookedChests.Count > 0)
        {
            for (int i = 0; i < hookedChests.Count; i++)
            {
                hookedChests[i].MoveToBoat(ChestAnimEnd, ChestAnimHigh);
            }
        }

        if (incrementalMenu)
        {
            incrementalMenu.HideRecaps();
            incrementalMenu.DoRecap(.3f);
        }

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.5f);
        sequence.AppendCallback(() =>
        {
            waterWaveSpriteRenderer.enabled = true;
            StartCoroutine(RecapGame());
        });
    }

    /// <summary>
    /// Running total shared by RecapGame, AddChestScore and FinishRecapGame; RecapGame resets it to
    /// 0 and FinishRecapGame pays it out.
    /// </summary>
    private int reward;

    private class FishSorter : IComparer<Fish>
    {
        public int Compare(Fish a, Fish b)
        {
            // Sorts by ascending reward, which also puts equal rewards next to each other for
            // grouped recaps.
            return a.Reward - b.Reward;
        }
    }

    private IEnumerator RecapGame()
    {
        float timer = 0;
        int fishCount = 0;
        reward = 0;
        Sprite lastSprite = null;
        int lastReward = -1;

        hookedFishList.Sort(new FishSorter());

        bool cancel = false;
        for (int i = 0; i < hookedFishList.Count; i++)
        {
            Fish fish = hookedFishList[i];
            if (!groupRecaps)
            {
                reward += fish.Reward;
                incrementalMenu.UpdateReward(reward);
                incrementalMenu.ShowNextRecap(fish.FishSprite, fish.Reward, true, fish.Rarity);

                // Each fish gets recapDuration divided by the fish count: duration 1 and 4 fish
                // give 0.25 s; a fish with Rarity above 0 advances at half speed, so 0.5 s. After
                // a tap, cancel triples the advance for this and all later fish.
                while (timer < recapDuration / hookedFishList.Count)
                {
                    if (fish.Rarity <= 0)
                    {
                        if (cancel)
                            timer += Time.deltaTime * 3;
                        else
                        timer += Time.deltaTime;
                    }
                    else
                    {
                        if (cancel)
                            timer += Time.deltaTime * .5f * 3;
                        else
                        timer += Time.deltaTime * .5f;

                    }

                    if (Input.GetMouseButtonDown(0))
                    {
                        cancel = true;
                    }
                    yield return null;
                }

                timer = 0;
            }
            else
            {
                // Grouped mode shows one entry per run of equal rewards: sorted rewards 5, 5, 8
                // show the first sprite with count 2, then the 8 sprite with count 1.
                if (lastReward == -1)
                {
                    lastReward = fish.Reward;
                    lastSprite = fish.FishSprite;
                }
                else if (lastReward != fish.Reward)
                {
                    // Here reward still excludes the current fish, so the shown total covers only
                    // the groups already displayed.
                    incrementalMenu.UpdateReward(reward);
                    incrementalMenu.ShowNextRecap(lastSprite, fishCount, cancel, 0);

                    // A tap ends this group's wait and, because cancel stays set, skips the waits
                    // of all later groups.
                    while (timer < recapDuration && !cancel)
                    {
                        timer += Time.deltaTime;

                        if (Input.GetMouseButtonDown(0))
                        {
                            cancel = true;
                        }
                        yield return null;
                    }

                    lastReward = fish.Reward;
                    lastSprite = fish.FishSprite;
                    fishCount = 0;
                    timer = 0;
                }

                reward += fish.Reward;
                fishCount++;

                if (i == hookedFishList.Count - 1)
                {
                    incrementalMenu.UpdateReward(reward);
                    incrementalMenu.ShowNextRecap(lastSprite, fishCount, cancel, 0);
                    timer = 0;
                }
            }
        }

        incrementalMenu.ShowRating();
        MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.Success);

        timer = 0;
        while (timer < ratingDuration)
        {
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        Debug.Log(hookedChests.Count);
        // With a hooked chest, only the first chest's expansion starts and FinishRecapGame is not
        // started here; FinishRecapGameAfterChest starts it, and AddChestScore can add to reward
        // before then.
        if (hookedChests.Count > 0)
        {
            hookedChests[0].StartExpansion();
        }
        else
        {
            StartCoroutine(FinishRecapGame());
        }
    }

    public void AddChestScore(int _value)
    {
        reward += _value;
        incrementalMenu.UpdateReward(reward);
    }

    public void FinishRecapGameAfterChest()
    {
        StartCoroutine(FinishRecapGame());
    }

    public IEnumerator FinishRecapGame()
    {
        incrementalMenu.ShowCollectButtons(.3f);
        currentCollecting = CollectingStatus.Waiting;

        // OnFinishedRewardedAd is the only method that moves the status off Waiting, so this loop
        // waits for it.
        while (currentCollecting == CollectingStatus.Waiting)
        {
            yield return null;
        }

        incrementalMenu.HideCollectButtons(.3f);

        // A fully watched rewarded ad doubles the total, 120 becoming 240, then waits 1.5 s.
        if (currentCollecting == CollectingStatus.Double)
        {
            reward *= 2;
            incrementalMenu.UpdateReward(reward, true);
            yield return new WaitForSeconds(1.5f);
        }

        // The interstitial is skipped after a doubled reward, in the no-ad version and in the
        // editor; otherwise the coroutine waits until OnFinishedIntersticial clears watchingVid.
        if (currentCollecting != CollectingStatus.Double && !GameManager.NoAdVersion && !Application.isEditor)
        {
            watchingVid = true;
            DalmevanSauce.ShowInterstitial(OnFinishedIntersticial);
            while(watchingVid)
            {
                yield return null;
            }
        }

        // Payout comes only after both ad paths finish; then the perfect cycle restarts, lists
        // empty, and canDive with state None lets NextStep start the next dive.
        DataManager.Instance.IncrementMoney(reward);
        FishCaught.Raise();
        App.AnalyticsManager.TrackGameCompleted(reward);
        if (incrementalMenu)
        {
            incrementalMenu.FinishRecap(.3f);
        }
        PrepareDive();
        hookedFishList.Clear();
        hookedChests.Clear();
        canDive = true;
        state = PlayerState.None;
    }

    private enum CollectingStatus
    {
        Waiting,
        Normal,
        Double
    }

    private CollectingStatus currentCollecting;

    public void OnFinishedRewardedAd(bool watchedAll)
    {
        if(watchedAll)
        {
            currentCollecting = CollectingStatus.Double;
        }
        else
        {
            currentCollecting = CollectingStatus.Normal;
        }
    }

    private bool watchingVid;

    private void OnFinishedIntersticial()
    {
        watchingVid = false;
    }

    #endregion Rising

    #region Enums

    /// <summary>
    /// Phases run None, Diving, Fishing, Rising, Recap, then back to None.
    /// </summary>
    public enum PlayerState { None, Diving, Fishing, Rising, Recap }

    #endregion Enums

    #region Singleton

    public static PlayerController Instance;

    public System.Action FishCaught;

    #endregion Singleton
}
