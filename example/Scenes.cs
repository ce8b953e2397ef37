using DG.Tweening;
using EmptyGame.Misc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes, built in code as Unity's scene files would hold them: scene 0 preloads
/// and loads scene 1, the game.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The debug (CM) build: GameManager.CMVersion on and the debug menu.
    /// </summary>
    public static bool CMVersion;

    public static void Register()
    {
        SceneManager.Register(0, Preload);
        SceneManager.Register(1, Game);
    }

    public static void Preload()
    {
        GameAssets.Ensure();
        GameObject keep = new GameObject("Preload", typeof(DontDestroyOnLoad), typeof(FPSManager), typeof(LootBoxManager), typeof(EmptyGame.Misc.Preload), typeof(FPSDisplayer));
        keep.GetComponent<LootBoxManager>().LootBoxSettings = GameAssets.LootSettings;
    }

    public static void Game()
    {
        GameAssets.Ensure();
        new GameObject("ForcePreload", typeof(ForcePreload));
        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();

        // The hook, with the camera.
        GameObject hook = new GameObject("Hook");
        hook.AddComponent<Rigidbody2D>().isKinematic = true;
        CircleCollider2D hookCollider = hook.AddComponent<CircleCollider2D>();
        hookCollider.isTrigger = true;
        hookCollider.enabled = false;
        PlayerController player = hook.AddComponent<PlayerController>();
        GameObject cam = Make("MainCamera", hook.transform, new Vector3(0, -2, -10));
        cam.AddComponent<Camera>().orthographicSize = 10;
        cam.AddComponent<CameraController>();
        cam.AddComponent<ScreenShaker>();

        // The fisherman on the boat.
        GameObject fisherman = Make("Fisherman", null, new Vector3(0, 1.5f, 0));
        Animator fishermanAnimator = fisherman.AddComponent<Animator>();
        GameObject body = Make("Body", fisherman.transform, Vector3.zero);
        body.AddComponent<SpriteRenderer>();
        GenericSpriteSheet sheet = body.AddComponent<GenericSpriteSheet>();
        sheet.Animations = new[] { new GenericSpriteSheet.SpriteAnimation(), new GenericSpriteSheet.SpriteAnimation(), new GenericSpriteSheet.SpriteAnimation() };
        CosmeticsManager cosmetics = fisherman.AddComponent<CosmeticsManager>();
        cosmetics.Skins = GameAssets.Skins;
        cosmetics.PropsItems = GameAssets.PropItems;
        cosmetics.Body = sheet;
        cosmetics.Legs = new[] { Sprite("LeftLeg", fisherman.transform, 32, 32), Sprite("RightLeg", fisherman.transform, 32, 32) };
        cosmetics.Props = new[] { Sprite("Hat", fisherman.transform, 32, 32), Sprite("Parrot", fisherman.transform, 32, 32) };
        foreach (SpriteRenderer prop in cosmetics.Props)
            prop.gameObject.SetActive(false);
        Transform chestHigh = Make("ChestHigh", null, new Vector3(0, 5, 0)).transform;
        Transform chestEnd = Make("ChestEnd", null, new Vector3(1.5f, 1.5f, 0)).transform;

        SpriteRenderer wave = Sprite("WaterWave", null, 1200, 50);
        GameObject line = new GameObject("FishingLine");
        line.AddComponent<LineRenderer>();
        FishingLineController lineController = line.AddComponent<FishingLineController>().Set("waterY", 0f).Set("attachPoint", hook.transform);
        lineController.TotalPoints = 10;
        lineController.TopLerpValue = 5;
        TextMeshPro strengthText = Make("StrengthText", cam.transform, new Vector3(0, 3, 10)).AddComponent<TextMeshPro>();
        TextMeshPro depthText = Make("DepthText", cam.transform, new Vector3(0, -3, 10)).AddComponent<TextMeshPro>();

        SeaBackgroundController sea = Sea();
        SpriteRenderer sun = Surface();

        // The UI.
        Transform canvas = UI("Canvas", null).transform;
        UIManager ui = new GameObject("UI").AddComponent<UIManager>();
        Button("Tap", canvas, player.NextStep);
        CanvasGroup buttons = Group("Buttons", canvas, true);
        Button lengthButton = Button("Length", buttons.transform, null);
        Button strengthButton = Button("StrengthUpgrade", buttons.transform, null);
        Button baitButton = Button("Bait", buttons.transform, null);
        Button idleButton = Button("Offline", buttons.transform, null);
        CanvasGroup perfect = Group("Perfect", canvas, false);
        RectTransform perfectBar = (RectTransform)UI("PerfectBar", perfect.transform).transform;
        perfectBar.sizeDelta = new Vector2(600, 40);
        TextMeshProUGUI rating = Text("PerfectRating", canvas);
        rating.alpha = 0;
        Make("RatingParticles", rating.transform, Vector3.zero).AddComponent<ParticleSystem>();
        CanvasGroup recaps = Group("Recaps", canvas, false);
        TextMeshProUGUI reward = Text("Reward", recaps.transform);
        reward.gameObject.SetActive(false);
        TextMeshProUGUI ratingText = Text("Rating", recaps.transform);
        ratingText.gameObject.SetActive(false);
        CanvasGroup collect = Group("CollectButtons", canvas, false);
        Button("Collect", collect.transform, () => player.OnFinishedRewardedAd(false));
        Button collectDouble = Button("CollectX2", collect.transform, () => DalmevanSauce.ShowRewardedVideo(player.OnFinishedRewardedAd));
        CanvasGroup offline = Group("OfflineEarnings", canvas, false);
        offline.gameObject.SetActive(false);
        TextMeshProUGUI offlineText = Text("OfflineText", offline.transform);
        Button("OfflineCollect", offline.transform, () => ui.OnFinishedRewardedAd(false));
        Button offlineDouble = Button("OfflineX2", offline.transform, () => DalmevanSauce.ShowRewardedVideo(ui.OnFinishedRewardedAd));
        Toggle options = UI("Options", canvas).AddComponent<Toggle>();
        GameObject optionsPanel = UI("OptionsPanel", canvas);
        optionsPanel.SetActive(false);
        options.onValueChanged.AddListener(optionsPanel.SetActive);
        Button noAds = Button("NoAds", optionsPanel.transform, ui.BuyNoAds);
        Button("Restore", optionsPanel.transform, ui.RestorePurchases);
        ui.DaytimeColors = new[] { new Color(0.8f, 0.85f, 1f), Color.white, new Color(1f, 0.95f, 0.8f), new Color(1f, 0.8f, 0.6f) };
        ui.PerfectGroup = perfect;
        ui.PerfectBar = perfectBar;
        ui.PerfectIndicator = (RectTransform)UI("PerfectIndicator", perfectBar).transform;
        ui.PerfectDir = Image.FillMethod.Horizontal;
        ui.PerfectOrigin = Image.Origin360.Right;
        ui.PerfectRating = rating;
        ui.Ratings = new[] { "Good", "Great", "Excellent", "Perfect!" };
        ui.doubleRewardParticles = Make("DoubleParticles", canvas, Vector3.zero).AddComponent<ParticleSystem>();
        ui.offlineEarningsPopup = offline;
        ui.Set("moneyTextMesh", Text("Money", canvas)).Set("buttonsGroup", buttons)
            .Set("lineLengthButton", lengthButton).Set("lineStrengthButton", strengthButton).Set("baitButton", baitButton).Set("idleButton", idleButton)
            .Set("recapPrefab", RecapPrefab()).Set("recapParent", recaps).Set("maxRecaps", 5).Set("rewardMoney", reward).Set("ratingText", ratingText)
            .Set("rarityParticles", new[] { Make("RareParticles", canvas, Vector3.zero).AddComponent<ParticleSystem>(), Make("EpicParticles", canvas, Vector3.zero).AddComponent<ParticleSystem>() })
            .Set("collectButtons", collect).Set("rewardedAdButton", collectDouble)
            .Set("offlineEarningsText", offlineText).Set("doubleOfflineEarnings", offlineDouble)
            .Set("noAdsButton", noAds.gameObject).Set("optionsToggle", options);

        // The loot box screen: LootChestVisual stays active and shows its UILootBox.
        LootChestVisual lootScreen = UI("LootScreen", canvas).AddComponent<LootChestVisual>();
        GameObject lootBox = UI("LootBox", lootScreen.transform);
        lootBox.SetActive(false);
        GameObject openButton = UI("OpenButton", lootBox.transform);
        openButton.SetActive(false);
        UILootChestButton chestButton = openButton.AddComponent<UILootChestButton>();
        chestButton.buttonUI = openButton.AddComponent<Animator>();
        chestButton.buttonText = Text("OpenLabel", openButton.transform);
        chestButton.lootChestVisual = lootScreen;
        UILootBox uiLootBox = lootBox.AddComponent<UILootBox>();
        uiLootBox.animator = lootBox.AddComponent<Animator>();
        uiLootBox.lootImage = UI("LootImage", lootBox.transform).AddComponent<Image>();
        uiLootBox.type = Text("LootType", lootBox.transform);
        uiLootBox.name = Text("LootName", lootBox.transform);
        uiLootBox.button = openButton;
        uiLootBox.skin = GameAssets.SkinCategory;
        uiLootBox.buttonAnimator = chestButton.buttonUI;
        uiLootBox.moneyText = Text("LootMoney", lootBox.transform);
        uiLootBox.duplicateAnimator = UI("Duplicate", lootBox.transform).AddComponent<Animator>();
        uiLootBox.playerController = player;
        uiLootBox.cosmeticManager = cosmetics;
        lootScreen.Box = GameAssets.ChestBox;
        lootScreen.UiLootBox = uiLootBox;
        ui.UiLootBox = uiLootBox;

        Button skins = Button("Skins", canvas, () => cosmetics.CycleSkin());
        GameObject badge = UI("NewSkin", skins.transform);
        badge.SetActive(false);
        Pulsator pulse = badge.AddComponent<Pulsator>();
        pulse.Frequency = 2 * Mathf.PI;
        pulse.OtherScale = 1.2f;
        ui.uiSkins = skins.gameObject.AddComponent<UISkins>().Set("newBadge", badge);

        player.DiveBubbles = Make("DiveBubbles", hook.transform, Vector3.zero).AddComponent<ParticleSystem>();
        player.PerfectParticles = Make("PerfectParticles", hook.transform, Vector3.zero).AddComponent<ParticleSystem>();
        player.PerfectCycleAnimation.postWrapMode = WrapMode.PingPong;
        player.incrementalMenu = ui;
        player.ChestAnimHigh = chestHigh;
        player.ChestAnimEnd = chestEnd;
        player.Set("diveDuration", 1.5f).Set("diveEase", Ease.InOutSine).Set("perfectDiveEase", Ease.OutBack)
            .Set("fishingVerticalSpeed", 3f).Set("fishingHorizontalSpeed", 0.01f).Set("startFishingDuration", 1f).Set("startFishingEase", Ease.Linear)
            .Set("riseDuration", 1f).Set("riseEase", Ease.InOutSine)
            .Set("playerGraphicsAnimator", fishermanAnimator).Set("waterWaveSpriteRenderer", wave)
            .Set("strengthTextMesh", strengthText).Set("depthTextMesh", depthText);

        game.Data = GameAssets.Data;
        game.Area = GameAssets.Area;
        game.FishPrefab = FishPrefab();
        game.ChestPrefab = ChestPrefab();
        game.ChestCooldown = 10;
        game.Player = player;
        game.UI = ui;
        game.CMVersion = CMVersion;
        game.MinDepth = -10;
        game.StartRiseDepth = -8;

        if (CMVersion)
            Cheats(canvas, sea, new[] { wave, body.GetComponent<SpriteRenderer>(), sun });
    }

    private static SeaBackgroundController Sea()
    {
        GameObject sea = Make("Sea", null, new Vector3(0, -4, 10));
        sea.AddComponent<SpriteRenderer>();
        SeaBackgroundController controller = sea.AddComponent<SeaBackgroundController>();
        controller.colorArray = new[]
        {
            Daytime(new Color(0.1f, 0.2f, 0.4f), new Color(0.3f, 0.6f, 0.9f), new Color(0.2f, 0.7f, 1f), new Color(0.3f, 0.5f, 0.7f)),
            Daytime(new Color(0.05f, 0.1f, 0.25f), new Color(0.1f, 0.3f, 0.6f), new Color(0.1f, 0.4f, 0.8f), new Color(0.1f, 0.3f, 0.5f)),
            Daytime(new Color(0f, 0.02f, 0.1f), new Color(0.02f, 0.05f, 0.2f), new Color(0.05f, 0.1f, 0.3f), new Color(0.02f, 0.05f, 0.2f)),
        };
        GameObject mark = Make("DepthMark", null, Vector3.zero);
        Engine.MarkPrefab(mark);
        Make("Label", mark.transform, Vector3.zero).AddComponent<TextMeshPro>();
        GameObject bubbles = Make("Bubbles", null, Vector3.zero);
        Engine.MarkPrefab(bubbles);
        bubbles.AddComponent<ParticleSystem>();
        controller.Set("useBackgrounds", true).Set("useBackgroundDetails", true)
            .Set("backgroundSpritePrefab", Prefab<SpriteRenderer>("BackgroundTile")).Set("backgroundDetailsPrefab", Prefab<SpriteRenderer>("BackgroundDetail"))
            .Set("backgroundSprites", new[] { GameAssets.Blank(1200, 4000), GameAssets.Blank(1200, 4000) })
            .Set("backgroundDetailsSprites", new[] { GameAssets.Blank(200, 200), GameAssets.Blank(300, 150) })
            .Set("depthIndicatorPrefab", mark).Set("depthMeasurements", 10).Set("depthSubMeasurements", 2)
            .Set("bubblesPrefab", bubbles).Set("bubblesSpawnTime", new Vector2(1, 3));
        return controller;
    }

    private static DaytimeColor Daytime(params Color[] colors)
    {
        return new DaytimeColor { DayColors = colors };
    }

    private static SpriteRenderer Surface()
    {
        SurfaceBackgroundController surface = new GameObject("Surface").AddComponent<SurfaceBackgroundController>();
        SpriteRenderer sky = Sprite("Sky", surface.transform, 1200, 1000);
        SpriteRenderer sun = Sprite("Sun", surface.transform, 200, 200);
        sun.gameObject.AddComponent<Rotator>().RotationSpeed = 10;
        surface.VisualElements = new[]
        {
            new EnvElement { SpriteObject = sky, DaytimeSprites = new[] { GameAssets.Blank(1200, 1000), GameAssets.Blank(1200, 1000), GameAssets.Blank(1200, 1000), GameAssets.Blank(1200, 1000) } },
            new EnvElement { SpriteObject = sun, DaytimeSprites = new[] { null, GameAssets.Blank(200, 200), GameAssets.Blank(200, 200), GameAssets.Blank(200, 200) } },
        };
        DaytimeObjects daytime = new GameObject("DaytimeObjects").AddComponent<DaytimeObjects>();
        daytime.Targets = new[] { new DayTimeObj { TargetObjects = new[] { Sprite("Stars", null, 1200, 600).gameObject }, ActiveTimes = new[] { true, false, false, true } } };
        return sun;
    }

    private static GameObject FishPrefab()
    {
        GameObject score = UI("Score", null);
        Engine.MarkPrefab(score);
        score.AddComponent<TextMeshPro>().alpha = 0;
        score.AddComponent<ScoreIncrementEffect>().Set("relativeMoveY", 1f).Set("relativeMoveDuration", 1f)
            .Set("fadeInDuration", 0.2f).Set("fadeOutDuration", 0.3f).Set("intervalDuration", 0.5f);

        GameObject fish = new GameObject("Fish");
        Engine.MarkPrefab(fish);
        fish.AddComponent<Rigidbody2D>().gravityScale = 0;
        fish.AddComponent<HingeJoint2D>().enabled = false;
        Animator animator = fish.AddComponent<Animator>();
        SpriteRenderer sprite = Sprite("FishSprite", fish.transform, 128, 64);
        Transform rarity = Make("Rarity", fish.transform, Vector3.zero).transform;
        foreach (string level in new[] { "Rare", "Shiny" })
        {
            GameObject effect = Make(level, rarity, Vector3.zero);
            effect.SetActive(false);
            Make("Particles", effect.transform, Vector3.zero).AddComponent<ParticleSystem>();
        }
        fish.AddComponent<Fish>().Set("caughtForce", 8f).Set("caughtDeltaAngle", 20f).Set("edgeTouch", Fish.BordersBehaviour.Random)
            .Set("scoreIncrementPrefab", score).Set("rarityParent", rarity).Set("spriteRenderer", sprite).Set("anim", animator);
        return fish;
    }

    private static LootChest ChestPrefab()
    {
        SpriteRenderer chest = Sprite("Chest", null, 64, 64);
        Engine.MarkPrefab(chest.gameObject);
        chest.gameObject.AddComponent<CircleCollider2D>();
        chest.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        return chest.gameObject.AddComponent<LootChest>();
    }

    private static FishRecap RecapPrefab()
    {
        GameObject card = UI("Recap", null);
        Engine.MarkPrefab(card);
        FishRecap recap = card.AddComponent<FishRecap>();
        recap.FishImage = UI("FishImage", card.transform).AddComponent<Image>();
        recap.FishQuantity = Text("Quantity", card.transform);
        recap.ShowRewardValue = true;
        recap.AnimationLength = 0.5f;
        recap.Animate = true;
        return recap;
    }

    private static void Cheats(Transform canvas, SeaBackgroundController sea, SpriteRenderer[] controlled)
    {
        GameObject cm = UI("CMCheats", canvas);
        GameObject menu = UI("CMMenu", cm.transform);
        menu.SetActive(false);
        CMCheats cheats = cm.AddComponent<CMCheats>();
        cheats.MenuParent = (RectTransform)UI("CMContent", menu.transform).transform;
        Button("CMOpen", canvas, cheats.Open);
        Button("CMResetColors", menu.transform, cheats.ResetColors);
        Button("CMResetData", menu.transform, cheats.ResetData);
        cheats.ControlledSprites = controlled;
        cheats.SeaObject = sea;

        cheats.TitlePrefab = Text("CMTitle", null);
        Engine.MarkPrefab(cheats.TitlePrefab.gameObject);

        GameObject data = UI("CMData", null);
        Engine.MarkPrefab(data);
        cheats.DataModifierPrefab = data.AddComponent<CMDataModifier>();
        cheats.DataModifierPrefab.ParamName = Text("Param", data.transform);
        cheats.DataModifierPrefab.ValueField = Field("Value", data.transform, cheats.DataModifierPrefab.SetValue);

        GameObject control = UI("CMSprite", null);
        Engine.MarkPrefab(control);
        CMSpriteController sprite = control.AddComponent<CMSpriteController>();
        sprite.NameLabel = Text("SpriteName", control.transform);
        sprite.EnabledToggle = UI("SpriteEnabled", control.transform).AddComponent<Toggle>();
        sprite.EnabledToggle.onValueChanged.AddListener(sprite.SetEnabled);
        sprite.SilhouetteToggle = UI("SpriteSilhouette", control.transform).AddComponent<Toggle>();
        sprite.SilhouetteToggle.onValueChanged.AddListener(sprite.SetSilhouette);
        sprite.ColorField = Field("SpriteColor", control.transform, sprite.UpdateColor);
        sprite.ColorPreview = UI("SpritePreview", control.transform).AddComponent<Image>();
        sprite.SilhouetteMat = new Material { name = "Silhouette" };
        sprite.UISilhouetteMat = new Material { name = "UISilhouette" };
        sprite.DefaultMat = new Material { name = "Default" };
        cheats.SpriteControllerPrefab = sprite;

        GameObject colour = UI("CMColor", null);
        Engine.MarkPrefab(colour);
        CMColor color = colour.AddComponent<CMColor>();
        color.Label = Text("ColorName", colour.transform);
        color.ColorField = Field("SeaColor", colour.transform, color.UpdateColor);
        color.ColorPreview = UI("ColorPreview", colour.transform).AddComponent<Image>();
        cheats.ColorControlPrefab = color;
    }

    private static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static GameObject UI(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    private static SpriteRenderer Sprite(string name, Transform parent, int width, int height)
    {
        SpriteRenderer sr = Make(name, parent, Vector3.zero).AddComponent<SpriteRenderer>();
        sr.sprite = GameAssets.Blank(width, height);
        return sr;
    }

    private static T Prefab<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        Engine.MarkPrefab(go);
        return go.AddComponent<T>();
    }

    private static TextMeshProUGUI Text(string name, Transform parent)
    {
        return UI(name, parent).AddComponent<TextMeshProUGUI>();
    }

    private static CanvasGroup Group(string name, Transform parent, bool shown)
    {
        CanvasGroup group = UI(name, parent).AddComponent<CanvasGroup>();
        group.alpha = shown ? 1 : 0;
        group.interactable = shown;
        group.blocksRaycasts = shown;
        return group;
    }

    private static Button Button(string name, Transform parent, UnityAction onClick)
    {
        GameObject go = UI(name, parent);
        Button button = go.AddComponent<Button>();
        button.image = go.AddComponent<Image>();
        Text(name + "Label", go.transform).text = name;
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    private static InputField Field(string name, Transform parent, UnityAction<string> onEndEdit)
    {
        InputField field = UI(name, parent).AddComponent<InputField>();
        field.onEndEdit.AddListener(onEndEdit);
        return field;
    }
}
