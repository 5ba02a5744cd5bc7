// The scenes the scripts load by name, built as the game's scenes would hold them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class Scenes
{
    public const string BalanceChecker = "level_balance_checker";

    public static void Register()
    {
        Host.Scenes["entry"] = Entry;
        Host.Scenes["story"] = Story;
        Host.Scenes["term_agreement"] = () => Make<TermAgreementSceneManager>("Canvas");
        Host.Scenes["tutorial"] = Tutorial;
        Host.Scenes["main"] = MainScene;
        Host.Scenes["app"] = App;
        Host.Scenes["privacy_policy"] = () => Make<PrivacyPolocySceneManager>("Canvas");
        Host.Scenes["term_view"] = () => Make<TermViewSceneManager>("Canvas");
        Host.Scenes[BalanceChecker] = () => Make<LevelBaranceChecker>("Canvas");
    }

    /// <summary>The music and the analytics tracker, kept across loads once the title made them.</summary>
    public static void Persistent()
    {
        if (Object.FindObjectOfType<BgmManager>() != null) return;
        var music = Obj("Music");
        music.AddComponent<DontDestroyObject>();
        var bgm = music.AddComponent<BgmManager>();
        foreach (var source in new[] { "mainSource", "feverSource", "openingSource" })
        {
            var audio = Obj(source, music.transform).AddComponent<AudioSource>();
            audio.clip = new AudioClip { name = source.Replace("Source", "") + " music" };
            Set(bgm, source, audio);
        }
        var analytics = Obj("Analytics");
        analytics.AddComponent<DontDestroyObject>();
        analytics.AddComponent<GoogleAnalyticsV3>();
    }

    static void Entry()
    {
        Persistent();
        Make<EntrySceneManager>("Canvas");
    }

    static void Story()
    {
        Make<StorySceneManager>("Canvas");
    }

    static void SoundEffects()
    {
        Make<SeManager>("SoundEffects");
    }

    static void Tutorial()
    {
        SoundEffects();
        Make<TutorialSceneManager>("Canvas");
    }

    static AppIndicator Indicator(Transform parent)
    {
        var indicator = Make<AppIndicator>("appIndicator", parent, 620, 1150);
        Get<Image>(indicator, "image").gameObject.AddComponent<Button>();
        Get<Image>(indicator, "iconImage").gameObject.AddComponent<Button>();
        return indicator;
    }

    static void MainScene()
    {
        Make<Camera>("Main Camera").gameObject.AddComponent<HorizontalBaseLineCamera>();
        SoundEffects();
        Make<Background>("Background");

        var canvas = Obj("Canvas");
        var indicator = Indicator(canvas.transform);

        var generator = Obj("Generator");
        var cycleCounter = generator.AddComponent<CycleCounter>();
        var collectionGenerator = generator.AddComponent<CollectionGenerator>();
        Set(collectionGenerator, "appIndicator", indicator);
        var crank = Obj("Crank", generator.transform, 360, 300);
        var pistion = crank.AddComponent<CycleDragPistion>();
        var handle = Obj("target", crank.transform, 100, 0).AddComponent<DragTarget>();
        Set(handle, "target", pistion);
        Set(pistion, "target", handle);
        Set(pistion, "center", crank.transform);
        Wire(pistion);
        Set(collectionGenerator, "cycleDragPistion", pistion);
        var spots = Make<CollectionGeneratingSpotsManager>("collectionGeneratingSpotsManager", generator.transform);
        for (var i = 0; i < 4; i++)
        {
            var spot = Obj("Spot" + i, spots.transform, 120 + 160 * i, 800).AddComponent<CollectionGeneratingSpot>();
            Set(spot, "id", i);
            Set(spot, "collectionSortingOrder", i);
            Wire(spot);
        }
        Set(collectionGenerator, "collectionGeneratingSpotsManager", spots);
        Set(collectionGenerator, "collectionCollector", Make<CollectionCollector>("collectionCollector", generator.transform, 360, 520));
        Wire(collectionGenerator);
        Set(Make<RemainingTimeText>("RemainingTimeText", canvas.transform), "cycleCounter", cycleCounter);
        Set(Make<CycleEffectImage>("CycleEffectImage", canvas.transform), "cycleCounter", cycleCounter);

        var gamaManager = canvas.AddComponent<GamaManager>();
        Set(gamaManager, "appIndicator", indicator);
        Set(gamaManager, "collectionGenerator", collectionGenerator);
        var feverModeView = Make<FeverModeView>("feverModeView", canvas.transform);
        var remainingCount = Obj("RemainingCount", feverModeView.transform);
        Get<Text>(feverModeView, "remainingCountText").transform.SetParent(remainingCount.transform, false);
        Set(gamaManager, "feverModeView", feverModeView);
        var levelUpView = Make<LevelUpView>("levelUpView", canvas.transform);
        var collectionLevelUpView = Get<CollectionLevelUpView>(levelUpView, "collectionLevelUpView");
        Set(collectionLevelUpView, "prefabCellInvalidLevelUp", Prefab<CellInvalidLevelUp>("CellInvalidLevelUp").transform);
        Set(collectionLevelUpView, "prefabCellValidLevelUp", Prefab<CellValidLevelUp>("CellValidLevelUp").transform);
        Set(collectionLevelUpView, "prefabCellFixedLevel", Prefab<CellFixLevel>("CellFixLevel").transform);
        Set(collectionLevelUpView, "prefabCellMaxLevel", Prefab<CellMaxLevel>("CellMaxLevel").transform);
        Set(gamaManager, "levelUpView", levelUpView);
        var collectionDisplayView = Make<CollectionDisplayView>("collectionDisplayView", canvas.transform);
        var cell = Prefab<RectTransform>("CollectionCell");
        Host.BuildingAssets = true;
        Obj("Image", cell).AddComponent<Image>();
        Obj("Text", cell).AddComponent<Text>();
        Host.BuildingAssets = false;
        Set(collectionDisplayView, "prefabCell", cell);
        Set(gamaManager, "collectionDisplayView", collectionDisplayView);
        var clouds = Make<SpritesHidingObjectAtFever>("clouds", canvas.transform);
        Make<SpriteRenderer>("cloud", clouds.transform).sprite = Placeholder("cloud");
        Set(gamaManager, "hidingObjectsAtFever", new System.Collections.Generic.List<HidingObjectAtFever> { Make<HidingObjectAtFever>("hidingObjectsAtFever", canvas.transform), clouds });
        Wire(gamaManager);
        var buttons = Get<System.Collections.Generic.List<Button>>(gamaManager, "levelUpButtons").Concat(Get<System.Collections.Generic.List<Button>>(gamaManager, "feverModeButtons"));
        foreach (var button in buttons.Concat(new[] { Get<Button>(gamaManager, "collectionDictionaryButton"), Get<Button>(gamaManager, "menuButton") }))
        {
            button.transform.SetParent(Get<RectTransform>(gamaManager, "baseUi"), false);
        }
        Get<StoryDisplayView>(gamaManager, "storyDisplayView").gameObject.AddComponent<AudioSource>();
    }

    static void App()
    {
        var canvas = Obj("Canvas");
        var manager = canvas.AddComponent<AppSceneManager>();
        var loader = Make<AndroidAppLoader>("androidAppLoader", canvas.transform);
        var tutorialView = Make<TutorialAppView>("tutorialView", canvas.transform);
        var possession = Make<PossessionAppView>("possessionAppView", canvas.transform, p =>
        {
            Set(p, "androidAppLoader", loader);
            Set(p, "tutorialView", tutorialView);
        });
        foreach (var c in Get<System.Collections.Generic.List<PossessionAppCell>>(possession, "possessionAppCellList"))
        {
            Get<Image>(c, "iconImage").gameObject.AddComponent<Button>();
        }
        var recommend = Make<RecommendAppView>("recommendAppView", canvas.transform);
        foreach (var c in Get<System.Collections.Generic.List<RecommendAppCell>>(recommend, "recommendAppCellList"))
        {
            Get<Image>(c, "iconImage").gameObject.AddComponent<Button>();
        }
        Set(manager, "androidAppLoader", loader);
        Set(manager, "tutorialView", tutorialView);
        Set(manager, "possessionAppView", possession);
        Set(manager, "recommendAppView", recommend);
        Set(manager, "recommendAppLoader", Get<RecommendAppLoader>(recommend, "recommendAppLoader"));
        Wire(manager);
    }
}
