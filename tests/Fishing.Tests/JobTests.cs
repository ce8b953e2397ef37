/*
 * Plays the fishing game end to end under xUnit, one job per test. Each test first calls
 * Play.Start, which wipes PlayerPrefs and the static engine state, writes any saved data and loads
 * scene 0. The test then drives the game through Program and the Play helpers with taps, clicks,
 * typed text and frame waits, plus a few direct settings. It checks the results in DataManager,
 * PlayerPrefs, the UI texts and object positions. Because that state is static and shared, the
 * tests run one at a time.
 */
using System;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Fishing.Tests
{
    /// <summary>
    /// One test a job, from the example's start.
    /// </summary>
    public class JobTests
    {
        private static readonly PlayerController.PlayerState None = PlayerController.PlayerState.None;

        [Fact]
        public void StartLoadsTheGameAndSpawnsEachGroupInItsBand()
        {
            Play.Start(() =>
            {
                GameAssets.Ensure();
                // Set inside the callback, which Play.Start runs before the scene loads, so
                // spawning already reads it; the last assertion needs at least one rarity-1 fish.
                GameAssets.Area.RareFishSpawnRate = 1;
            });

            Assert.Equal(1, SceneManager.sceneCount);
            Assert.NotNull(GameManager.Instance);
            Assert.NotNull(Play.Player);
            Fish[] fish = Play.All<Fish>();
            Assert.True(fish.Length >= 21);
            foreach (Fish f in fish.Where(f => f.Rarity != 1))
            {
                // The band comes from the reward: rarity 2 pays double, so it is halved first,
                // then each 5 over 20 is one band. A rarity-0 fish paying 30 gives (30-20)/5 = 2
                // and must lie between y -130 and -90.
                int group = ((f.Rarity == 2 ? f.Reward / 2 : f.Reward) - 20) / 5;
                Assert.InRange(f.transform.position.y, -10 - 40 * (group + 1), -10 - 40 * group);
            }
            Assert.Contains(fish, f => f.Rarity == 1);
        }

        [Fact]
        public void UpgradesTakeTheirPriceAndStopAtTheDeepestLine()
        {
            Play.Start();
            DataManager data = DataManager.Instance;
            data.IncrementMoney(100);
            Program.Wait(0.1f);

            Program.Click("Length");

            // The first length upgrade takes 50 of the 100, is counted in DataManager and saved
            // under lineLengthOwned, and the label moves on to 40m at $75.
            Assert.Equal(50, data.Money);
            Assert.Equal(1, data.LineLengthOwned);
            Assert.Equal(1, PlayerPrefs.GetInt("lineLengthOwned"));
            Assert.False(Play.Get<Button>("Bait").interactable);
            Assert.Contains("40m", Play.Get<TextMeshProUGUI>("LengthLabel").text);
            Assert.EndsWith("$75", Play.Get<TextMeshProUGUI>("LengthLabel").text);

            data.IncrementMoney(10000);
            // Level 10 stands for the deepest line: even with 10,050 in hand the button turns off
            // and the label shows MAX.
            data.Set(CMDataModifier.ControlledParam.Length, 10);
            Program.Wait(0.1f);
            Assert.False(Play.Get<Button>("Length").interactable);
            Assert.EndsWith("MAX", Play.Get<TextMeshProUGUI>("LengthLabel").text);

            // A price of four digits shrinks its text to 103.57%, written alike in every culture.
            data.Set(CMDataModifier.ControlledParam.Strength, 7);
            CultureInfo culture = CultureInfo.CurrentCulture;
            // An invariant culture with a comma as decimal mark is active while frames rebuild the
            // label, and is put back before the check; the text must still hold 103.57 with a
            // point.
            CultureInfo.CurrentCulture = new CultureInfo("") { NumberFormat = { NumberDecimalSeparator = "," } };
            Program.Wait(0.1f);
            CultureInfo.CurrentCulture = culture;
            Assert.Contains("<size=103.57", Play.Get<TextMeshProUGUI>("StrengthUpgradeLabel").text);
        }

        [Fact]
        public void ATripHooksFishUpToTheStrengthAndCollectPaysTheirRewards()
        {
            Play.Start(() => PlayerPrefs.SetString("lastLootBox", Play.MinutesAgo(0)));
            Fish[] before = Play.All<Fish>();

            // Four fish are moved onto the hook, but the test expects only three to stay at the
            // starting strength; Dive returns just the hooked ones.
            Fish[] hooked = Play.Dive(4);

            Assert.Equal(3, hooked.Length);
            Assert.Equal(PlayerController.PlayerState.Rising, Play.Player.state);
            // Until runs up to 30 seconds of 1/60 s frames, then fails the test if the condition
            // still does not hold.
            Play.Until(() => Play.Player.state == PlayerController.PlayerState.Recap);
            Play.Until(() => Program.Find("Rating") != null);
            Assert.Equal("+$" + hooked.Sum(f => f.Reward), Play.Get<TextMeshProUGUI>("Reward").text);
            // Output swaps Console.Out during the collect, so the printed [ads] lines can be
            // checked.
            string output = Play.Output(() => Play.Collect());
            Assert.Equal(hooked.Sum(f => f.Reward), DataManager.Instance.Money);
            Assert.Contains("[ads] interstitial", output);
            Assert.Contains("[ads] game finished: " + hooked.Sum(f => f.Reward), output);
            Program.Wait(0.1f);
            // f && uses Unity's destroyed-object test: every fish that was there before and not
            // hooked is gone, and at least 21 unhooked ones have spawned again.
            Assert.DoesNotContain(before, f => f && !f.Hooked);
            Assert.True(Play.All<Fish>().Count(f => !f.Hooked) >= 21);
        }

        [Fact]
        public void OfflineEarningsPayTheCappedAmountAfterAnHourAway()
        {
            // The last connection is saved as an hour ago, so the start finds 60 minutes away.
            Play.Start(() => PlayerPrefs.SetString("lastConnection", Play.MinutesAgo(60)));
            DataManager data = DataManager.Instance;
            // With an idle value of 5 and a cap of 200, this gives min(300, 200) = 200.
            long expected = Math.Min(data.IdleValue * 60, data.IdleEarningCap);
            Assert.Equal("+$" + expected, Play.Get<TextMeshProUGUI>("OfflineText").text);

            Program.Click("OfflineCollect");
            // The half second lets the payment land and the offline panel leave the scene.
            Program.Wait(0.5f);

            Assert.Equal(expected, data.Money);
            Assert.Null(Program.Find("OfflineEarnings"));
        }

        /// <summary>
        /// Starts with the given save, limits the chest's drops to the skin category, then taps and
        /// clicks OpenButton once it appears.
        /// </summary>
        private static void OpenChest(Action saved)
        {
            Play.Start(saved);
            GameAssets.ChestBox.m_ItemCat = new[] { new CategoryRef { m_ItemCat = GameAssets.SkinCategory } };
            Program.Tap();
            Play.Until(() => Program.Find("OpenButton") != null);
            Program.Click("OpenButton");
        }

        [Fact]
        public void AChestGivesANewSkinAndPutsItOn()
        {
            OpenChest(null);

            // The dropped item is found by its shown name; Single fails if no outfit, or several,
            // share it.
            LootItem item = GameAssets.OutfitItems.Single(i => i.Name == Play.Get<TextMeshProUGUI>("LootName").text);
            // A new outfit is saved as owned under its ID and becomes the current skin, whose
            // entry links back to the item.
            Assert.Equal(1, PlayerPrefs.GetInt(item.ID));
            Assert.Same(item, GameAssets.Skins[PlayerPrefs.GetInt("CurrentSkin")].LinkedLootID);
            Assert.True(Program.Find("NewSkin").activeSelf);
            // OpenLabel reads CLOSE once the reveal ends; the click then closes the chest, and
            // Collect brings the player back.
            Play.Until(() => Program.Find("OpenLabel")?.GetComponent<TextMeshProUGUI>().text == "CLOSE");
            Program.Click("OpenButton");
            Play.Collect();
        }

        [Fact]
        public void ADuplicateFromAChestAddsItsPriceToTheTrip()
        {
            OpenChest(() =>
            {
                // The test counts on the drop being one of these owned outfits, so it pays instead
                // of unlocking.
                PlayerPrefs.SetInt("outfit_pirate", 1);
                PlayerPrefs.SetInt("outfit_diver", 1);
            });
            Fish[] hooked = Play.All<Fish>().Where(f => f.Hooked).ToArray();
            LootItem item = GameAssets.OutfitItems.Single(i => i.Name == Play.Get<TextMeshProUGUI>("LootName").text);

            Play.Until(() => Program.Find("OpenLabel")?.GetComponent<TextMeshProUGUI>().text == "CLOSE");
            // The reward text already adds the item's rarity price: fish worth 30 and 40 with a
            // price of 100 read +$170.
            Assert.Equal("+$" + (hooked.Sum(f => f.Reward) + item.Rarity.Price), Play.Get<TextMeshProUGUI>("Reward").text);
            Program.Click("OpenButton");
            Play.Collect();

            Assert.Equal(hooked.Sum(f => f.Reward) + item.Rarity.Price, DataManager.Instance.Money);
        }

        [Fact]
        public void CyclingSkipsLockedSkinsAndSavedPropsShowAtStart()
        {
            Play.Start(() =>
            {
                PlayerPrefs.SetInt("outfit_diver", 1);
                PlayerPrefs.SetInt("prop_parrot", 1);
            });
            CosmeticsManager cosmetics = UnityEngine.Object.FindObjectOfType<CosmeticsManager>();

            // With only the diver saved, the test expects index 2, so the unsaved skin at index 1
            // is passed over.
            Program.Click("Skins");

            Assert.Equal(2, PlayerPrefs.GetInt("CurrentSkin"));
            Assert.Same(GameAssets.Skins[2].IdleAnim, cosmetics.Body.Animations[0].AllFrames);
            // The saved parrot shows from the start as the first prop; the second prop stays
            // hidden.
            Assert.True(cosmetics.Props[0].gameObject.activeSelf);
            Assert.False(cosmetics.Props[1].gameObject.activeSelf);
        }

        [Fact]
        public void TheEditorKeysPutOnLockedSkinsAndShowPropsOnlyInTheEditor()
        {
            // Runs twice from fresh starts. Outside the editor, S and P leave skin 0 and the prop
            // hidden. In the editor, S puts on skin 1, which was never saved as owned, and P shows
            // the prop.
            foreach (bool editor in new[] { false, true })
            {
                Play.Start(editor: editor);
                CosmeticsManager cosmetics = UnityEngine.Object.FindObjectOfType<CosmeticsManager>();

                Program.Run("key S");
                Program.Run("key P");

                Assert.Equal(editor ? 1 : 0, PlayerPrefs.GetInt("CurrentSkin"));
                Assert.Equal(editor, cosmetics.Props[0].gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheTimeOfDayColoursTheSeaTheSurfaceAndTheTexts()
        {
            Play.Start();
            int part = GameManager.Instance.CurrentDayTime;
            // The day has four parts of six hours: at 14:00, 14 * 4 / 24 = 2.
            Assert.Equal(DateTime.Now.Hour * 4 / 24, part);

            SeaBackgroundController sea = UnityEngine.Object.FindObjectOfType<SeaBackgroundController>();
            Assert.All(sea.colorArray, c => Assert.Equal(c.DayColors[part], c.CurrentColor));
            EnvElement sun = UnityEngine.Object.FindObjectOfType<SurfaceBackgroundController>().VisualElements[1];
            Assert.Equal(sun.DaytimeSprites[part] != null, sun.SpriteObject.gameObject.activeSelf);
            // Stars exist only in parts 0 and 3, the hours 0 to 5 and 18 to 23; only red, green
            // and blue of the text are compared below.
            Assert.Equal(part == 0 || part == 3, Program.Find("Stars") != null);
            Color text = Play.Get<TextMeshProUGUI>("Money").color;
            Color expected = UIManager.Instance.DaytimeColors[part];
            Assert.Equal((expected.r, expected.g, expected.b), (text.r, text.g, text.b));
        }

        [Fact]
        public void TheSeaBackgroundReachesTheBottomAndFollowsTheCamera()
        {
            Play.Start();
            Assert.Contains(Play.All<SpriteRenderer>(), s => s.name == "BackgroundTile(Clone)" && s.transform.position.y < GameManager.Instance.MaxDepth);
            TextMeshPro[] marks = Play.All<TextMeshPro>().Where(t => t.name == "Label").ToArray();
            // The -20m mark has full scale, while the mark at y -25 has empty text and half width.
            Assert.Contains(marks, t => t.text == "-20m" && t.transform.parent.localScale == Vector3.one);
            Assert.Contains(marks, t => t.text == "" && t.transform.parent.position.y == -25 && t.transform.parent.localScale.x == 0.5f);

            Transform sea = UnityEngine.Object.FindObjectOfType<SeaBackgroundController>().transform;
            // While diving, the sea background is a child of the camera; after the recap it is
            // detached and left at y -4.
            Program.Tap();
            Program.Wait(1.5f);
            Assert.Same(Camera.main.transform, sea.parent);
            Play.Dive(3);
            Play.Until(() => Play.Player.state == PlayerController.PlayerState.Recap);
            Program.Wait(0.1f);
            Assert.Null(sea.parent);
            Assert.Equal(-4, sea.position.y);
        }

        [Fact]
        public void FishTurnAtTheEdgesSleepOutOfViewAndGoAfterTheirFlight()
        {
            Play.Start();
            Fish[] fish = Play.All<Fish>();
            // The first fish turns around at edges and is put on the right edge at y -8; half a
            // second later it must be at least 0.5 back inside.
            Fish swimmer = fish[0].Set("edgeTouch", Fish.BordersBehaviour.TurnAround);
            float edge = GameManager.Instance.CameraExtentX;
            swimmer.GetComponent<Rigidbody2D>().position = new Vector2(edge, -8);
            Program.Wait(0.5f);
            Assert.InRange(swimmer.transform.position.x, -edge, edge - 0.5f);

            // A fish below -50 is out of view and its body sleeps, while the swimmer near the
            // surface stays awake.
            Fish deep = Play.All<Fish>().First(f => f.transform.position.y < -50);
            Assert.True(deep.GetComponent<Rigidbody2D>().IsSleeping());
            Assert.False(swimmer.GetComponent<Rigidbody2D>().IsSleeping());

            // Hooking to the player's body enables the hinge; Caught(0) lifts the fish above y 0
            // within half a second, and three seconds later it is destroyed, so its bool test is
            // false.
            Fish caught = fish[1].Set("anim", null);
            caught.Hook(Play.Player.transform.position, Play.Player.GetComponent<Rigidbody2D>());
            Assert.True(caught.GetComponent<HingeJoint2D>().enabled);
            caught.Caught(0);
            Program.Wait(0.5f);
            Assert.True(caught.transform.position.y > 0);
            Program.Wait(3);
            Assert.False(caught);
        }

        [Fact]
        public void TheLineShowsOnlyBelowTheWater()
        {
            Play.Start();
            LineRenderer line = UnityEngine.Object.FindObjectOfType<LineRenderer>();
            // At the surface the line is hidden; after a tap and 1.5 seconds of diving it shows
            // and starts at the player.
            Assert.False(line.enabled);

            Program.Tap();
            Program.Wait(1.5f);

            Assert.True(line.enabled);
            Assert.Equal(Play.Player.transform.position, line.GetPosition(0));
        }

        [Fact]
        public void TheDebugMenuSetsDataAndColoursAndResetsThem()
        {
            // The second argument turns on the host's --cm flag before CMOpen is clicked.
            Play.Start(null, true);
            Program.Click("CMOpen");
            SpriteRenderer wave = Program.Find("WaterWave").GetComponent<SpriteRenderer>();

            // Typing 500 sets the money, and the hex colour tints the wave red; the two reset
            // buttons bring back white and 0.
            Program.Type("Value#1", "500");
            Program.Type("SpriteColor#1", "#FF0000");

            Assert.Equal(500, DataManager.Instance.Money);
            Assert.Equal(new Color(1, 0, 0), wave.color);
            Program.Click("CMResetColors");
            Program.Click("CMResetData");
            Assert.Equal(Color.white, wave.color);
            Assert.Equal(0, DataManager.Instance.Money);
        }

        [Fact]
        public void TheStoreAnswersUnpaidAndTheNoAdBuildSkipsAds()
        {
            Play.Start();
            Program.Click("Options");
            // The store prints that the purchase was not paid, and the no-ad flag stays off.
            string bought = Play.Output(() => Program.Click("NoAds"));
            Assert.Contains("not paid", bought);
            Assert.False(GameManager.NoAdVersion);

            Play.Start(() => PlayerPrefs.SetString("lastLootBox", Play.MinutesAgo(0)));
            // Set after Play.Start, which turns the flag off; the trip and collect then print no
            // [ads] line.
            GameManager.NoAdVersion = true;
            string trip = Play.Output(() =>
            {
                Play.Dive(1);
                Play.Collect();
            });
            Assert.DoesNotContain("[ads]", trip);
            Assert.Equal(None, Play.Player.state);
        }

        [Fact]
        public void SmallComponentsDoTheirPart()
        {
            Play.Start();
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<EmptyGame.Misc.Preload>());
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Contains(GUI.Labels, l => l.EndsWith("fps)"));
            Transform camera = Camera.main.transform;
            camera.position = new Vector3(3, camera.position.y, camera.position.z);
            Transform sun = Program.Find("Sun").transform;
            // The sun should turn 10 degrees in a second, compared to one decimal place;
            // Mathf.DeltaAngle keeps a wrap past 360 from breaking the difference.
            float angle = sun.eulerAngles.z;
            Transform cubeA = new GameObject("CubeA").transform;
            Transform cubeB = new GameObject("CubeB").transform;
            Transform cubeC = new GameObject("CubeC").transform;
            // After a second, cubeA is past x -1, cubeB past y 1 and cubeC at y 2; 7.5 seconds
            // later cubeC is back at the origin with unit scale.
            Basics basics = new GameObject("Basics").AddComponent<Basics>();
            basics.cubeA = cubeA;
            basics.cubeB = cubeB;
            new GameObject("Sequences").AddComponent<Sequences>().target = cubeC;

            Program.Wait(1);

            Assert.Equal(0, camera.position.x);
            Assert.Equal(10, Mathf.DeltaAngle(angle, sun.eulerAngles.z), 1);
            Assert.True(cubeA.position.x < -1 && cubeB.position.y > 1);
            Assert.Equal(2, cubeC.position.y);
            Program.Wait(7.5f);
            Assert.Equal(Vector3.zero, cubeC.position);
            Assert.Equal(Vector3.one, cubeC.localScale);
        }

        [Fact]
        public void ATimerRaisesElapsedAndRestartsWithAutoReset()
        {
            Play.Start();
            Dalmevan.Timer timer = Dalmevan.TimerManager.NewTimer(1, true, false);
            timer.AutoReset = true;
            int elapsed = 0;
            timer.Elapsed += () => elapsed++;
            Dalmevan.Timer once = Dalmevan.TimerManager.NewTimer(1, true, false);
            int onceElapsed = 0;
            once.Elapsed += () => onceElapsed++;

            // At 0.9 s nothing has fired; at 1.1 s the auto-reset timer has fired once and stays
            // enabled; at 2.1 s it has fired twice, the other timer still only once.
            Program.Wait(0.9f);
            Assert.Equal(0, elapsed);
            Program.Wait(0.2f);
            Assert.Equal(1, elapsed);
            Assert.True(timer.Enabled);
            Program.Wait(1);
            Assert.Equal(2, elapsed);
            Assert.Equal(1, onceElapsed);
        }
    }
}
