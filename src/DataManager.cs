/*
 * Holds the player's money and upgrade levels as a ScriptableObject singleton and loads them
 * either from PlayerPrefs or from inspector cheat values. It prices each upgrade as a base cost
 * times a multiplier raised to the owned level, and saves after each purchase. CreateInstance must
 * run before anything reads Instance. Every Money write starts a one-second DOTween that moves
 * MoneyToShow toward the new amount. Connection and loot box times are stored as JSON in
 * PlayerPrefs and read back to compute offline earnings and elapsed minutes.
 */
using System;
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "Data Manager", menuName="Fish Master/Data Manager")]
public class DataManager : ScriptableObject 
{
    [System.Serializable]
    public class SerializedDateTime
    {
        [SerializeField]
        private int y;
        [SerializeField]
        private int m;
        [SerializeField]
        private int d;
        [SerializeField]
        private int h;
        [SerializeField]
        private int min;
        [SerializeField]
        private int sec;

        public SerializedDateTime(DateTime date)
        {
            y = date.Year;
            m = date.Month;
            d = date.Day;
            h = date.Hour;
            min = date.Minute;
            sec = date.Second;
        }

        /// <summary>
        /// Lets a parsed instance be tested with if: a null reference or all six fields at zero
        /// means there is no usable date.
        /// </summary>
        public static implicit operator bool(SerializedDateTime dt)
        {
            if(dt == null)
            {
                return false;
            }

            if(dt.y == 0 && dt.m == 0 && dt.d == 0 && dt.h == 0 && dt.min == 0 && dt.sec == 0)
            {
                return false;
            }

            return true;
        }

        public DateTime ToDateTime()
        {
            return new DateTime(y, m, d, h, min, sec, DateTimeKind.Utc);
        }
    }

    [Header("Money")]
    [SerializeField]
    private int moneyDefaultValue;

    [Header("Line Length")]
    [SerializeField]
    private int lineLengthDefaultValue;
    [SerializeField]
    private int lineLengthIncrement;
    [SerializeField]
    private int lineLengthBaseCost;
    [SerializeField]
    private float lineLengthMultiplier;

    [Header("Line Strength")]
    [SerializeField]
    private int lineStrengthDefaultValue;
    [SerializeField]
    private int lineStrengthIncrement;
    [SerializeField]
    private int lineStrengthBaseCost;
    [SerializeField]
    private float lineStrengthMultiplier;

    [Header("Bait")]
    [SerializeField]
    private int baitDefaultValue;
    [SerializeField]
    private int baitIncrement;
    [SerializeField]
    private int baitBaseCost;
    [SerializeField]
    private float baitMultiplier;

    [Header("Idle")]
    [SerializeField]
    private int idleDefaultValue;
    [SerializeField]
    private float idleIncrement;
    [SerializeField]
    private int idleBaseCost;
    [SerializeField]
    private float idleMultiplier;
    [SerializeField]
    private int idleCapAimedLvl;

    /// <summary>
    /// When CheatsOn is set, these inspector values replace the saved levels and money at startup,
    /// and Save writes nothing.
    /// </summary>
    [Header("Cheats")]
    public bool CheatsOn = false;
    public int LengthLevel;
    public int StrengthLevel;
    public int EarningsLevel;
    public int ForcedMoney;

    private DateTime lastConnection;
    private DateTime lastLootBox;
    private DateTime timeWhenResuming;

    private long money;
    public long Money
    {
        get
        {
            return money;
        }
        
        private set
        {
            money = value;
            // MoneyToShow eases from its current value to the new one over one second, so displays
            // lag the real balance.
            DOTween.To(() => MoneyToShow, (i) => { MoneyToShow = i; }, value, 1.0f);
        }
    }

    public long MoneyToShow { get; private set; }

    public int LineLengthOwned { get; private set; }
    public long LineLengthPrice
    {
        get
        {
            // The next level's price is the base cost times the multiplier raised to the owned
            // count, truncated. With base 100, multiplier 1.5 and 2 owned, 100 * 2.25 = 225.
            return (long)(lineLengthBaseCost * Mathf.Pow(lineLengthMultiplier, LineLengthOwned));
        }
    }
    public int LineLengthValue
    {
        get
        {
            // Grows linearly: a default of 10, an increment of 5 and 3 owned give 25.
            return lineLengthDefaultValue + lineLengthIncrement * LineLengthOwned;
        }
    }

	public int LineLengthForLevel(int lvl) {
		return lineLengthDefaultValue + lineLengthIncrement * lvl;
	}

    /// <summary>
    /// Returns a level, not a length. It spends a copy of money on successive levels while each is
    /// affordable. With 400 money, 0 owned, base 100 and multiplier 2, it buys levels 0 (100) and 1
    /// (200), leaves 100, and returns 2.
    /// </summary>
    public int MaxPossibleLineLength
    {
        get
        {
            long tempMoney = money;
            int lvl = LineLengthOwned;
            
            while(tempMoney >= EstimateLengthPrice(lvl))
            {
                tempMoney -= EstimateLengthPrice(lvl);
                lvl++;
            }

            return lvl;
        }
    }

    private int EstimateLengthPrice(int lvl)
    {
        return (int)(lineLengthBaseCost * Mathf.Pow(lineLengthMultiplier, lvl));
    }

    public int LineStrengthOwned { get; private set; }
    public long LineStrengthPrice
    {
        get
        {
            return (long) (lineStrengthBaseCost * Mathf.Pow(lineStrengthMultiplier, LineStrengthOwned));
        }
    }
    public int LineStrengthValue
    {
        get
        {
            return lineStrengthDefaultValue + lineStrengthIncrement * LineStrengthOwned;
        }
    }

    private int EstimateStrengthPrice(int lvl)
    {
        return (int)(lineStrengthBaseCost * Mathf.Pow(lineStrengthMultiplier, lvl));
    }

    public int BaitOwned { get; private set; }
    public long BaitPrice
    {
        get
        {
            return (long) (baitBaseCost * Mathf.Pow(baitMultiplier, BaitOwned));
        }
    }
    public int BaitValue
    {
        get
        {
            return baitDefaultValue + baitIncrement * BaitOwned;
        }
    }

    public int IdleOwned { get; private set; }

    public long IdlePrice
    {
        get
        {
            return (long) (idleBaseCost * Mathf.Pow(idleMultiplier, IdleOwned));
        }
    }

    public int IdleValue
    {
        get
        {
            // Multiplies rather than adds per level and rounds up. A default of 10, an increment
            // of 1.5 and 3 owned give 10 * 3.375 = 33.75, so 34.
            return Mathf.CeilToInt(idleDefaultValue * Mathf.Pow(idleIncrement, IdleOwned));
        }
    }

    private long EstimateIdlePrice(int lvl)
    {
        return (long)(idleBaseCost * Mathf.Pow(idleMultiplier, lvl));
    }

    public long IdleEarningCap
    {
        get
        {
            // The cap is the largest of three prices: the length and strength prices
            // idleCapAimedLvl levels ahead, and the next idle upgrade price. It therefore rises as
            // those levels rise.
            return (long)Mathf.Max(
                EstimateLengthPrice(LineLengthOwned + idleCapAimedLvl), 
                EstimateStrengthPrice(LineStrengthOwned + idleCapAimedLvl), 
                EstimateIdlePrice(IdleOwned+1));
        }
    }
    
    public static DataManager Instance;
    public void CreateInstance()
    {
        // Only the first call takes effect; later calls leave Instance and its data as they are.
        if(null == Instance)
        {
            Instance = this;

            if(!CheatsOn)
            {
                Initialize();
            } 
            else
            {
                InitializeCheats();
            }
        }
    }

    private void Initialize()
    {
        // Money is saved as a string under moneyLong. When that key is empty or not a number, it
        // falls back to the int key money, then to the inspector default. A successful parse
        // writes the backing field directly and skips the tween.
        if(string.IsNullOrEmpty(PlayerPrefs.GetString("moneyLong")))
        {
            Money = PlayerPrefs.GetInt("money", moneyDefaultValue);
        }
        else if(!long.TryParse(PlayerPrefs.GetString("moneyLong"), out money))
        {
            Money = PlayerPrefs.GetInt("money", moneyDefaultValue);
        }

        // Sets the display straight to the loaded amount so it starts there.
        MoneyToShow = Money;

        LineLengthOwned = PlayerPrefs.GetInt("lineLengthOwned");
        LineStrengthOwned = PlayerPrefs.GetInt("lineStrengthOwned");
        BaitOwned = PlayerPrefs.GetInt("baitOwned");
        IdleOwned = PlayerPrefs.GetInt("idleOwned");
    }

    private void InitializeCheats()
    {
        Money = ForcedMoney;
        MoneyToShow = Money;
        LineLengthOwned = LengthLevel;
        LineStrengthOwned = StrengthLevel;
        // Bait has no cheat field, so its saved level is still used here.
        BaitOwned = PlayerPrefs.GetInt("baitOwned");
        IdleOwned = EarningsLevel;
    }

    public void ResetCheatsData()
    {
        // autosave is off in CheatsOn mode
        InitializeCheats();
    }

    public void IncrementMoney(long incrementValue)
    {
        Money += incrementValue;

        Save();
    }

    public void IncrementLength()
    {
        // Charges the price of the current level before raising it; the other upgrades follow the
        // same order.
        Money -= LineLengthPrice;
        LineLengthOwned++;

        Save();
    }

    public void IncrementStrength()
    {
        Money -= LineStrengthPrice;
        LineStrengthOwned++;

        Save();
    }

    public void IncrementBait()
    {
        Money -= BaitPrice;
        BaitOwned++;

        Save();
    }

    public void IncrementIdle()
    {
        Money -= IdlePrice;
        IdleOwned++;

        Save();
    }

    /// <summary>
    /// Used by the debug panel. It does not call Save, so a value lasts only until the next save or
    /// reload. There is no Bait case.
    /// </summary>
    public void Set(CMDataModifier.ControlledParam p, long v)
    {
        switch(p)
        {
            case CMDataModifier.ControlledParam.Cash:
                Money = v;
                break;
            case CMDataModifier.ControlledParam.Length:
                LineLengthOwned = (int)v;
                break;
            case CMDataModifier.ControlledParam.Strength:
                LineStrengthOwned = (int)v;
                break;
            case CMDataModifier.ControlledParam.Offline:
                IdleOwned = (int)v;
                break;
        }
    }

    private void Save()
    {
        // In cheat mode nothing is written, so cheat values never overwrite saved progress.
        if(CheatsOn)
        {
            return;
        }

        PlayerPrefs.SetString("moneyLong", money.ToString());
        PlayerPrefs.SetInt("lineLengthOwned", LineLengthOwned);
        PlayerPrefs.SetInt("lineStrengthOwned", LineStrengthOwned);
        PlayerPrefs.SetInt("baitOwned", BaitOwned);
        PlayerPrefs.SetInt("idleOwned", IdleOwned);

		Dalmevan.mUtility.SaveData();
    }

    public void SaveLootBoxTime()
    {
        lastLootBox = System.DateTime.UtcNow;
        // Stored as JSON of SerializedDateTime and flushed at once with PlayerPrefs.Save.
        PlayerPrefs.SetString("lastLootBox", JsonUtility.ToJson(new SerializedDateTime(lastLootBox)));
        PlayerPrefs.Save();
    }

    public void SaveTime() 
    {
        lastConnection = System.DateTime.UtcNow;
        PlayerPrefs.SetString("lastConnection", JsonUtility.ToJson(new SerializedDateTime(lastConnection)));
        PlayerPrefs.Save();
    }

    public void OnResumeGame()
    {
        timeWhenResuming = System.DateTime.UtcNow;
    }

    public long GetOfflineEarnings()
    {
        // Fewer than 5 minutes away earns nothing. Otherwise the player earns IdleValue per minute
        // up to IdleEarningCap, so 34 per minute for 60 minutes gives 2040 unless the cap is
        // lower.
        if(TimeSinceLastConnection() < 5)
        {
            return 0;
        }

        return (long)Mathf.Min(IdleValue * TimeSinceLastConnection(), IdleEarningCap);
    }

    /// <summary>
    /// Returns whole minutes since the saved loot box time, truncated, or -1 if no time is saved or
    /// it parses to all zeros.
    /// </summary>
    public int TimeSinceLastLootBox()
    {
        if(string.IsNullOrEmpty(PlayerPrefs.GetString("lastLootBox")))
        {
            return -1;
        }
        else
        {
            SerializedDateTime dt = JsonUtility.FromJson<SerializedDateTime>(PlayerPrefs.GetString("lastLootBox"));

            if(dt)
            {
                lastLootBox = dt.ToDateTime();
            }
            else
            {
                return -1;
            }

        }

        return (int)System.DateTime.UtcNow.Subtract(lastLootBox).TotalMinutes;
    }


    /// <summary> Updates the number of minutes since last connection.</summary>
    /// <returns>the time in minutes since last connection. If no time is saved, returns 0.</returns>
    private int TimeSinceLastConnection() 
    {
        // When no valid time is stored, the current time is saved and used as the last connection.
        if(string.IsNullOrEmpty(PlayerPrefs.GetString("lastConnection")))
        {
            // No saved time. Meaning first time playing
            lastConnection = System.DateTime.UtcNow;

            SaveTime();
        }
        else
        {
            SerializedDateTime dt = JsonUtility.FromJson<SerializedDateTime>(PlayerPrefs.GetString("lastConnection"));

            if(dt)
            {
                lastConnection = dt.ToDateTime();
            }
            else
            {
                lastConnection = System.DateTime.UtcNow;
                SaveTime();
            }
        }

        // Measures up to timeWhenResuming, not the current time, so OnResumeGame must run first;
        // otherwise that field holds its default value.
        return (int)timeWhenResuming.Subtract(lastConnection).TotalMinutes;
    }

    private void SetMoneyToShow(long i)
    {
        MoneyToShow = i;
    }
}
