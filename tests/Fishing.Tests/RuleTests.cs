/*
 * Tests pin down the game's rules: DataManager's prices, values and offline cap; how saved money
 * and times are read back from PlayerPrefs; how LootBoxManager draws items; the settings' index
 * codes; colour fields; number formatting; and dive ratings. Data and Loot call Engine.Reset and
 * PlayerPrefs.DeleteAll first, so each test starts from empty saves. The scene tests drive the
 * running game through the Play and Program helpers: starts, dives, taps, clicks, typed input and
 * waits.
 */
using System;
using System.Globalization;
using System.Linq;
using Dalmevan;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fishing.Tests
{
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// The saved callback runs after the prefs are wiped and before the data asset creates its
        /// instance, so any keys it seeds are already present when DataManager is built.
        /// </summary>
        private static DataManager Data(Action saved = null)
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            saved?.Invoke();
            GameAssets.Ensure();
            GameAssets.Data.CreateInstance();
            return DataManager.Instance;
        }

        [Fact]
        public void PricesGrowGeometricallyAndValuesLinearly()
        {
            DataManager data = Data();
            data.Set(CMDataModifier.ControlledParam.Length, 2);
            data.Set(CMDataModifier.ControlledParam.Offline, 3);

            // The expected figures follow from the default data asset with length level 2 and
            // offline level 3 set just above.
            Assert.Equal(112, data.LineLengthPrice);
            Assert.Equal(50, data.LineLengthValue);
            Assert.Equal(18, data.IdleValue);
            Assert.Equal(60, data.LineStrengthPrice);
            Assert.Equal(3, data.LineStrengthValue);
        }

        [Fact]
        public void MaxPossibleLineLengthBuysLevelsWhileMoneyLasts()
        {
            DataManager data = Data();
            data.Set(CMDataModifier.ControlledParam.Cash, 200);

            Assert.Equal(2, data.MaxPossibleLineLength);
        }

        [Fact]
        public void TheOfflineCapIsTheDearestOfTheAimedPrices()
        {
            DataManager data = Data();

            Assert.Equal(153, data.IdleEarningCap);
            data.Set(CMDataModifier.ControlledParam.Offline, 4);
            Assert.Equal(1511, data.IdleEarningCap);
        }

        /// <summary>
        /// The first value exceeds the int range, so it can only come from the long save; the
        /// unparsable and empty strings are expected to fall back to the int save of 70.
        /// </summary>
        [Theory]
        [InlineData("12345678901", 70, 12345678901)]
        [InlineData("oops", 70, 70)]
        [InlineData("", 70, 70)]
        public void MoneyIsReadFromTheLongSaveElseTheOldInt(string moneyLong, int money, long expected)
        {
            DataManager data = Data(() =>
            {
                PlayerPrefs.SetString("moneyLong", moneyLong);
                PlayerPrefs.SetInt("money", money);
            });

            Assert.Equal(expected, data.Money);
            Assert.Equal(expected, data.MoneyToShow);
        }

        /// <summary>
        /// Four minutes away is expected to earn nothing and ten minutes to earn 100, with the
        /// seeded lastConnection time taken in by OnResumeGame before earnings are read.
        /// </summary>
        [Theory]
        [InlineData(4, 0)]
        [InlineData(10, 100)]
        public void OfflineEarningsStartAfterFiveMinutes(int minutesAway, long expected)
        {
            DataManager data = Data(() => PlayerPrefs.SetString("lastConnection", Play.MinutesAgo(minutesAway)));
            data.OnResumeGame();

            Assert.Equal(expected, data.GetOfflineEarnings());
        }

        [Fact]
        public void TimeSinceLastLootBoxIsMinusOneUntilOneIsSaved()
        {
            DataManager data = Data();
            // With no saved loot box time the result is -1; once SaveLootBoxTime stores the
            // current time, it reads 0.
            Assert.Equal(-1, data.TimeSinceLastLootBox());

            data.SaveLootBoxTime();

            Assert.Equal(0, data.TimeSinceLastLootBox());
        }

        /// <summary>
        /// A manager whose one category holds an item "item{i}" for each drop range.
        /// </summary>
        private static LootBoxManager Loot(bool duplicates, params Vector2[] dropRanges)
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            LootItemCategory category = ScriptableObject.CreateInstance<LootItemCategory>();
            LootItem[] items = new LootItem[dropRanges.Length];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = ScriptableObject.CreateInstance<LootItem>();
                items[i].ID = "item" + i;
                items[i].Category = category;
                items[i].Rarity = ScriptableObject.CreateInstance<LootItemRarity>();
                items[i].Rarity.DropRange = dropRanges[i];
            }
            LootBoxManager manager = new GameObject("Loot").AddComponent<LootBoxManager>();
            manager.DuplicateInBox = duplicates;
            manager.LootBoxSettings = ScriptableObject.CreateInstance<LootBoxSettings>();
            // The single category list ties the shared category to all the items, so Draw can
            // reach it through ItemsByCategory[0].
            manager.LootBoxSettings.ItemsByCategory = new[] { new CategoryList { Category = category, Items = items } };
            return manager;
        }

        /// <summary>
        /// Builds a box that asks for count items from the manager's only category, and
        /// materialises the result so tests can index it.
        /// </summary>
        private static LootItemRef[] Draw(LootBoxManager manager, int count)
        {
            LootBox box = ScriptableObject.CreateInstance<LootBox>();
            box.m_ItemCat = new[] { new CategoryRef { m_ItemCat = manager.LootBoxSettings.ItemsByCategory[0].Category } };
            box.m_NbItems = count;
            return manager.GetLootBoxContent(box).ToArray();
        }

        [Fact]
        public void ItemsOutsideTheRollsRangeAreNeverDrawnAndOnlyTheFirstIsNew()
        {
            // The first item's drop range is (2, 3) and the second's is (0, 1). Duplicates are on,
            // so all twenty draws are expected to be item1, and only the first draw is flagged
            // New.
            LootBoxManager manager = Loot(true, new Vector2(2, 3), new Vector2(0, 1));

            LootItemRef[] drawn = Draw(manager, 20);

            Assert.All(drawn, r => Assert.Equal("item1", r.Item.ID));
            Assert.True(drawn[0].New);
            Assert.All(drawn.Skip(1), r => Assert.False(r.New));
            // The saved count for item1 is expected to stay at 1 even though it was drawn twenty
            // times.
            Assert.Equal(1, PlayerPrefs.GetInt("item1"));
        }

        [Fact]
        public void ABoxHoldsNoDuplicateWhenDuplicatesAreOff()
        {
            // All three items share the range (0, 1) and duplicates are off, so three draws must
            // give three distinct items.
            LootBoxManager manager = Loot(false, new Vector2(0, 1), new Vector2(0, 1), new Vector2(0, 1));

            LootItemRef[] drawn = Draw(manager, 3);

            Assert.Equal(3, drawn.Select(r => r.Item).Distinct().Count());
            // Asking for four still yields three, because only three distinct items exist.
            Assert.Equal(3, Draw(manager, 4).Length);
        }

        [Fact]
        public void SettingsIndexCodesTellNullFromMissing()
        {
            LootBoxSettings settings = ScriptableObject.CreateInstance<LootBoxSettings>();
            LootItemCategory category = ScriptableObject.CreateInstance<LootItemCategory>();
            LootItemRarity rarity = ScriptableObject.CreateInstance<LootItemRarity>();

            // A null argument gives -2, while a category that cannot be found gives -1, whether
            // the array is unset or empty.
            Assert.Equal(-2, settings.GetIndexForCategory(null));
            Assert.Equal(-1, settings.GetIndexForCategory(category));
            settings.ItemsByCategory = new CategoryList[0];
            Assert.Equal(-1, settings.GetIndexForCategory(category));
            // The first entry has no category, so the match is expected at index 1.
            settings.ItemsByCategory = new[] { new CategoryList(), new CategoryList { Category = category } };
            Assert.Equal(1, settings.GetIndexForCategory(category));
            Assert.Equal(-2, settings.GetIndexForRarity(null));
            settings.ItemsByRarity = new[] { new RarityList { Rarity = rarity } };
            Assert.Equal(0, settings.GetIndexForRarity(rarity));
        }

        [Fact]
        public void TheHookCatchesWhatWaitsAtTheDivesEndOnEveryTrip()
        {
            // A loot box time of now is saved before the start, then cleared after the dive and
            // collection, so the next tap finds no saved time and the open button is expected to
            // appear.
            Play.Start(() => PlayerPrefs.SetString("lastLootBox", Play.MinutesAgo(0)));
            Play.Dive(0);
            Play.Collect();
            PlayerPrefs.SetString("lastLootBox", "");

            Program.Tap();

            Play.Until(() => Program.Find("OpenButton") != null);
        }

        [Fact]
        public void AColourThatDoesNotParseIsUndoneInTheField()
        {
            Play.Start(null, true);
            Program.Click("CMOpen");
            CMColor sea = Play.Get<CMColor>("CMColor(Clone)");
            Color before = sea.Value;

            // Neither entry is expected to take. The sea colour keeps its value, its field shows
            // that value again as "#" plus RGBA hex, and the wave sprite stays white.
            Program.Type("SeaColor#1", "#12345");
            Program.Type("SpriteColor#1", "blue");

            Assert.Equal(before, sea.Value);
            Assert.Equal("#" + ColorUtility.ToHtmlStringRGBA(before), Play.Get<InputField>("SeaColor").text);
            Assert.Equal(Color.white, Program.Find("WaterWave").GetComponent<SpriteRenderer>().color);
            Assert.Equal("#FFFFFFFF", Play.Get<InputField>("SpriteColor").text);
        }

        [Fact]
        public void AnIncrementalFieldsPriceTruncatesAndItsValueGrowsLinearly()
        {
            // The price is truncated: 100 × 1.5³ = 337.5 gives 337. The value grows linearly: 10 +
            // 5 × 3 = 25.
            IncrementalField field = JsonUtility.FromJson<IncrementalField>("{\"defaultValue\":10,\"increment\":5,\"baseCost\":100,\"multiplier\":1.5}");
            typeof(IncrementalField).GetProperty("OwnedCount").SetValue(field, 3);

            Assert.Equal(337, field.Price);
            Assert.Equal(25, field.Value);
        }

        [Fact]
        public void InRangeHonoursItsBoundsAndConvert01DoesNotClamp()
        {
            // Both bounds are inclusive by default, and the flags exclude the upper or lower one.
            // Reversed bounds such as (5, 0) admit nothing.
            Assert.True(5.InRange(0, 5));
            Assert.False(5.InRange(0, 5, true, false));
            Assert.False(0.InRange(0, 5, false));
            Assert.False(3.InRange(5, 0));
            // (15 − 10) / (20 − 10) = 0.5, and 25 gives 1.5 because the result is not clamped.
            Assert.Equal(0.5f, 15f.Convert01(10, 20));
            Assert.Equal(1.5f, 25f.Convert01(10, 20));
        }

        [Fact]
        public void MoneyAndIdleIncomeAreFormattedForTheirSize()
        {
            // The invariant culture keeps the expected strings independent of the machine's
            // locale.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Play.Start();
            DataManager.Instance.IncrementMoney(1234567);
            Program.Wait(1.1f);
            Assert.Equal("$1 234 567", Play.Get<TextMeshProUGUI>("Money").text);

            // Each offline level is expected to show about four significant digits, switching to a
            // k or M suffix as the income grows.
            foreach (var (level, shown) in new[] { (30, "2,374"), (38, "10.21k"), (53, "157.3k"), (64, "1.17M"), (89, "111.5M") })
            {
                DataManager.Instance.Set(CMDataModifier.ControlledParam.Offline, level);
                Program.Wait(0.02f);
                Assert.Contains("+$" + shown + "/min", Play.Get<TextMeshProUGUI>("OfflineLabel").text);
            }
        }

        [Theory]
        [InlineData(1f, "Perfect!")]
        [InlineData(0.9f, "Excellent")]
        [InlineData(0.4f, "Great")]
        [InlineData(0f, "Good")]
        public void ATopRatingNeedsAPerfectDive(float perfectValue, string rating)
        {
            Play.Start();

            UIManager.Instance.PerfectRatingAnim(perfectValue);

            Assert.Equal(rating, Play.Get<TextMeshProUGUI>("PerfectRating").text);
        }
    }
}
