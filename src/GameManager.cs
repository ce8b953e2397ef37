using UnityEngine;
using Dalmevan;

/// <summary>
/// Sets the scene going: the saved data, the fishing area's fish groups with their rare and
/// shiny fish, the time of day and the offline earnings. It must be the first object of its scene,
/// because the others subscribe to ChangedDaytime in their OnEnable.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;

	/// <summary>
	/// False: this is the ad build.
	/// </summary>
	public static bool NoAdVersion = false;

	public DataManager Data;
	public FishingArea Area;
	public GameObject FishPrefab;
	public LootChest ChestPrefab;
	/// <summary>
	/// Minutes between two chests.
	/// </summary>
	public int ChestCooldown;
	public PlayerController Player;
	public UIManager UI;

	public bool CMVersion;
	/// <summary>
	/// Where the first fish group starts, below the surface.
	/// </summary>
	public int MinDepth;
	/// <summary>
	/// Once the hook climbs above this, it rises the rest of the way.
	/// </summary>
	public float StartRiseDepth;
	/// <summary>
	/// How many equal parts the day is cut into.
	/// </summary>
	public int DayTimes = 4;

	public event System.Action ChangedDaytime;

	public int CurrentDayTime { get; private set; }

	/// <summary>
	/// The bottom of the deepest fish group.
	/// </summary>
	public int MaxDepth
	{
		get { return MinDepth - Area.FishGroupArray.Length * Area.FishGroupIncrementDepth; }
	}

	/// <summary>
	/// Half the main camera's view width in world units.
	/// </summary>
	public float CameraExtentX
	{
		get { return mUtility.MainCamera.orthographicSize * mUtility.MainCamera.aspect; }
	}

	/// <summary>
	/// The main camera's view: its bottom y in x and its top y in y.
	/// </summary>
	public Vector2 CameraExtentY
	{
		get
		{
			Bounds view = mUtility.GetCameraBounds();
			return new Vector2(view.min.y, view.max.y);
		}
	}

	private void Awake()
	{
		Instance = this;
		Data.CreateInstance();
		CurrentDayTime = DayTimeNow();
	}

	private void Start()
	{
		ChangedDaytime.Raise();

		FishGroup[] groups = Area.FishGroupArray;
		for (int i = 0; i < groups.Length; i++)
		{
			groups[i].Initialize(FishPrefab, Area.FishGroupBaseReward + i * Area.FishGroupIncrementReward, MinDepth - i * Area.FishGroupIncrementDepth, MinDepth - (i + 1) * Area.FishGroupIncrementDepth, Area.MaxShinyFishesPerGroup, Area.ShinyFishSpawnRate);
			groups[i].SpawnFishes();
		}
		SpawnRareFishes();

		Player.FishCaught += OnFishCaught;
		CheckOfflineEarnings();
	}

	private void Update()
	{
		int dayTime = DayTimeNow();
		if (dayTime != CurrentDayTime)
		{
			CurrentDayTime = dayTime;
			ChangedDaytime.Raise();
		}
	}

	private int DayTimeNow()
	{
		return System.DateTime.Now.Hour * DayTimes / 24;
	}

	/// <summary>
	/// A rare fish is one of a deeper group, worth more, swimming in group i's band.
	/// </summary>
	private void SpawnRareFishes()
	{
		FishGroup[] groups = Area.FishGroupArray;
		for (int i = 0; i < groups.Length; i++)
		{
			for (int j = 0; j < Area.MaxRareFishesPerGroup; j++)
			{
				if (Random.value >= Area.RareFishSpawnRate)
					continue;
				int rareGroup = i + Random.Range(Area.RareFishDistance.x, Area.RareFishDistance.y + 1);
				if (rareGroup >= 0 && rareGroup < groups.Length)
					groups[rareGroup].SpawnScarceFish(groups[i].minDepth, groups[i].maxDepth);
			}
		}
	}

	private void OnFishCaught()
	{
		for (int i = 0; i < Area.FishGroupArray.Length; i++)
			Area.FishGroupArray[i].ResetGroup();
		SpawnRareFishes();
	}

	private void CheckOfflineEarnings()
	{
		Data.OnResumeGame();
		if (Data.GetOfflineEarnings() > 0)
			UI.ShowOfflineEarnings();
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
			Data.SaveTime();
		else
			CheckOfflineEarnings();
	}

	private void OnApplicationQuit()
	{
		Data.SaveTime();
	}

	/// <summary>
	/// Puts a loot chest at the hook's x and the given depth, at most once every ChestCooldown
	/// minutes.
	/// </summary>
	public void SpawnChest(float depth)
	{
		if (!ChestPrefab)
			return;
		int minutes = Data.TimeSinceLastLootBox();
		if (minutes != -1 && minutes < ChestCooldown)
			return;
		Instantiate(ChestPrefab, new Vector3(Player.transform.position.x, depth, 0), Quaternion.identity);
		Data.SaveLootBoxTime();
	}
}
