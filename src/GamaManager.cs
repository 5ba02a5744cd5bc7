/*
 * Drives the main game scene. Awake loads or creates the player and the generator state, wires the
 * buttons and views to their handlers, and subscribes to player and counter streams that toggle
 * notification icons, suggest a review or offer an ad. Shipped collections flow from the
 * CollectionGenerator into the player, and a collection of a new kind opens a get view. While the
 * timed fever mode runs, those views wait in actionQueue and run after fever ends. Player and
 * generator data are saved on pause and before each scene switch, and on resume the generator
 * state is recalculated for the current time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UniRx;
using LitJson;
using System.Linq;

public class GamaManager : AbstractGameManager
{
    /// <summary>
    /// Length of one fever mode in seconds; FeverModeCoroutine waits this long before the normal UI
    /// returns.
    /// </summary>
    private const float FeverModeDurationSeconds = 15f;
    [SerializeField] private List<Button> levelUpButtons;
    [SerializeField] private List<Button> feverModeButtons;
    [SerializeField] private Button collectionDictionaryButton;
    [SerializeField] private Button menuButton;
    [SerializeField] private Button currentAppDetailButton;
    [SerializeField] private AppIndicator appIndicator;
    [SerializeField] private CurrentAppDetailView currentAppDetailView;
    [SerializeField] private CollectionDisplayView collectionDisplayView;
    [SerializeField] private LevelUpView levelUpView;
    [SerializeField] private FeverModeView feverModeView;
    [SerializeField] private SoundSettingView soundSettingView;
    [SerializeField] private CollectionGetView collectionGetView;
    [SerializeField] private StoryDisplayView storyDisplayView;
    [SerializeField] private MenuView menuView;
    [SerializeField] private BounusView bounusView;
    [SerializeField] private ReviewSuggestionView reviewSuggestionView;
    [SerializeField] private CollectionGenerator collectionGenerator;
    [SerializeField] private RectTransform baseUi;
    [SerializeField] private InfoDisplay infoDisplay;
    [SerializeField] private List<HidingObjectAtFever> hidingObjectsAtFever;
    [SerializeField] private List<AppearingObjectAtFever> appearingObjectsAtFever;
    [SerializeField] private Image notificationLevelUpIcon;
    [SerializeField] private Image notificationFeverIcon;
    [SerializeField] private SlideDownAd slideDownAd;
    [SerializeField] private VibrateArrow appSuggestionArrow;
    /// <summary>
    /// Holds work deferred while IsFeverMode is true; FeverModeCoroutine drains it in FIFO order
    /// when fever ends.
    /// </summary>
    private Queue<Action> actionQueue;
    private Player player;

    /// <summary>
    /// True only during the fever wait in FeverModeCoroutine; the collection handler reads it to
    /// decide whether to queue the get view.
    /// </summary>
    public override bool IsFeverMode { get; protected set; }

    private void Awake()
    {
        // Load Data
        player = !Player.HasSaveData() ? Player.Default() : Player.Load();

        // Active
        AnalyticsWrapper.Screen("Main", player);
        AnalyticsWrapper.LogEvent("Main", "Begin", player);
        // 規約から来てない状態での起動は本来はあり得ないけどフォールバック
        if (!RegisterUtility.HasActivated())
        {
            AnalyticsWrapper.LogEvent("Main", "LaunchButNotAcceptedTerm", player);
            Application.Quit();
        }

        // BGM開始
        // NOTE : メインシーンから起動するなら、本来はいらない
        BgmManager bgmManager = FindObjectOfType<BgmManager>();
        if (bgmManager != null)
        {
            bgmManager.PlayMainAudio();
        }

        // フィーバータイム中に発生したイベント用
        actionQueue = new Queue<Action>();

        // Set Event
        this.collectionGenerator.OnShippedCollectionObservable.Subscribe(collection =>
        {
            // The count is checked before player.Collect, so 0 here means this id is being
            // collected for the first time. releasedTypeCount adds 1 for the same reason: with 3
            // types released so far, a new type logs "4".
            if (player.GetCollecedCount(collection.Id) == 0)
            {
                var releasedTypeCount = 1 + player.ReleasedCollectionTypeCount;
                AnalyticsWrapper.LogEvent("Main", "CollectNewType", releasedTypeCount.ToString(), player);
                var shareAction = new UnityEngine.Events.UnityAction(collectionGenerator.FullRecoveryCount);
                if (IsFeverMode)
                {
                    // During fever the view is not shown right away; it waits in the queue until
                    // FeverModeCoroutine drains it.
                    this.actionQueue.Enqueue(() => collectionGetView.Show(collection.Id, player, shareAction));
                }
                else
                {
                    collectionGetView.Show(collection.Id, player, shareAction);
                }
            }
            player.Collect(collection);
        });

        // Initial Show
        var genertorData = !GeneratorData.HasSaveData()
            ? GeneratorData.Default(DateTime.Now, FindObjectsOfType<CollectionGeneratingSpot>().Select(it => it.Id).ToList())
            : GeneratorData.CalculateCurrentData(GeneratorData.Load(), DateTime.Now);
        // With no saved data, the generator starts from the current time and the ids of all
        // CollectionGeneratingSpot objects in the scene; otherwise the saved state is brought
        // forward to now.
        collectionGenerator.LoadGeneratorDate(genertorData);
        this.infoDisplay.Initialize(player);
        // The current app counts as registered only if a package name is stored and that name is
        // still among the package names AppDataUtility loads. Otherwise the generator starts
        // without app data and the detail button is hidden.
        var isRegisteredByApp = CurrentApp.HasCurrentAppPackageName() && AppDataUtility.LoadPackageNames().Contains(CurrentApp.GetCurrentAppPackageName());
        if (isRegisteredByApp)
        {
            collectionGenerator.Initialize(player, CurrentApp.GetCurrentAppData(), CurrentApp.GetCurrentAppGooglePlayInfo());
        }
        else
        {
            collectionGenerator.Initialize(player);
        }


        // App詳細ボタン周りの設定
        if (isRegisteredByApp)
        {
            // App data, Google Play info and set count are read once here and captured by the
            // listener, so the detail view shows these Awake-time values.
            var currentApp = CurrentApp.GetCurrentAppData();
            var googlePlayAppInfo = CurrentApp.GetCurrentAppGooglePlayInfo();
            var setCount = CurrentApp.GetSetCount(CurrentApp.GetCurrentAppPackageName());
            currentAppDetailButton.gameObject.SetActive(true);
            currentAppDetailButton.onClick.AddListener(() => currentAppDetailView.Show(currentApp, googlePlayAppInfo, setCount));
        }
        else
        {
            currentAppDetailButton.gameObject.SetActive(false);
        }

        this.collectionDictionaryButton.onClick.AddListener(() =>　this.collectionDisplayView.Show(player));
        foreach (var feveButton in feverModeButtons)
        {
            feveButton.onClick.AddListener(() => this.feverModeView.Show(player));
        }
        foreach (var levelUpBotton in levelUpButtons)
        {
            levelUpBotton.onClick.AddListener(() => this.levelUpView.Show(player));
        }
        this.menuButton.onClick.AddListener(() => this.menuView.Show(player));
        this.menuView.AddSoundSettingButtonListener(() => this.soundSettingView.Show());
        this.menuView.AddStoryButtonListener(() => this.storyDisplayView.Show());
        this.menuView.AddPrivacyPolicyButtonListener(() => SaveAndLoadAppScene("privacy_policy"));
        this.menuView.AddTermButtonListener(() => SaveAndLoadAppScene("term_view"));
        this.menuView.AddLineSendButtonListener(() =>
        {
            if(SocialPosts.HasLINE()) {
                var message = "おじさんが大量発生中。一緒に収穫して出荷してください。してくれないと・・・世界が・・・"
                           + " Android→ http://android.app.example/ iphone→ http://ios.app.example/";
                SocialPosts.SendByLINE(message);
                // Sending through LINE refills the generator count only when a full recovery is
                // available at this moment. In that case the recovery time is saved before the
                // refill and the share hint is hidden.
                if (player.IsAbleFullRecovery(DateTime.Now))
                {
                    player.SaveLastFullRecoveryDateTime(DateTime.Now);
                    this.menuView.LineShareMessage.gameObject.SetActive(false);
                    this.collectionGenerator.FullRecoveryCount();
                }
                AnalyticsWrapper.LogEvent("Main", "SendLine", player);
            }
            else
            {
                // Without LINE, ShareUtility.OpenLine is called instead and no recovery is
                // granted.
                ShareUtility.OpenLine();
            }
        });
        this.menuView.LineShareMessage.gameObject.SetActive(player.IsAbleFullRecovery(DateTime.Now));
        this.appIndicator.PutAppButtonClickListener(() =>
        {
            // Opening the app scene marks the app tutorial as finished, which hides
            // appSuggestionArrow on the next Awake.
            if (!TutorialSaveData.HasFinishedAppTutorial0())
            {
                TutorialSaveData.SetFinisheAppdTutorial0();
            }
            SaveAndLoadAppScene("app");
        });
        this.feverModeView.OnClickFeverButton.AddListener(() => this.StartCoroutine(FeverModeCoroutine()));

        player.OnStateChangedObservable.Select(_ => player.IsExistsLevelUpCollection() || player.IsAbleToLevelUpEquipment()).Subscribe(this.notificationLevelUpIcon.gameObject.SetActive);
        // Also set once directly, so the icon matches the player's state at startup without
        // waiting for a state change.
        notificationLevelUpIcon.gameObject.SetActive(player.IsExistsLevelUpCollection() || player.IsAbleToLevelUpEquipment());

        // おじレベルを4から5にあげたら
        player.EquipmentProperty.Buffer(2, 1).Where(equipments =>
        {
            // Buffer(2, 1) emits each pair of consecutive equipment values. Levels 3, 4, 5 give
            // (3, 4) and then (4, 5), and only the second pair opens the review suggestion.
            var current = equipments[0];
            var next = equipments[1];
            return current.Level == 4 && next.Level == 5;
        }).Subscribe(_ =>
        {
            reviewSuggestionView.Show();
        });

        player.FerverModeCountPropety.Select(feverCount => feverCount > 0).Subscribe(notificationFeverIcon.gameObject.SetActive);
        // The icon shows while at least one fever is available; it is set from the current value
        // here as well as on each change.
        notificationFeverIcon.gameObject.SetActive(player.FerverModeCountPropety.Value > 0);
        var cycleCounter = FindObjectOfType<CycleCounter>();
        // Pairs consecutive counter values and reacts only when the count falls to exactly 5:
        // going from 6 to 5 starts the ad coroutine, going from 4 to 5 does not.
        cycleCounter.CountProperty.Buffer(2, 1)
        .Select(counts => new { prev = counts[0], current = counts[1] }).Where(info => info.current == 5 && info.current < info.prev)
        .Subscribe(_ =>
        {
            this.StartCoroutine(ShowAdsIfAbleCoroutine());
        });

        if (TutorialSaveData.HasFinishedAppTutorial0())
        {
            appSuggestionArrow.gameObject.SetActive(false);
        }
        else
        {
            appSuggestionArrow.StartAnimation();
        }
    }

    private IEnumerator ShowAdsIfAbleCoroutine()
    {
        // Waits 3 seconds after the trigger, then offers the ad only if a full recovery is
        // available and an ad is ready; otherwise it ends without showing anything.
        yield return new WaitForSeconds(3f);
        if (!player.IsAbleFullRecovery(DateTime.Now))
        {
            yield break;
        }
        if (!Advertisement.isReady())
        {
            yield break;
        }
        // The refill happens only after both the ad callback and the bonus view's callback have
        // run. The recovery time is saved first, then the count is refilled, then the LINE hint is
        // refreshed from the new state.
        slideDownAd.Show(() =>
        {
            AnalyticsWrapper.LogEvent("Main", "RecoverCountFromAd", player);
            bounusView.Show("回せる回数が\n全回復したおじ！", () =>
            {
                player.SaveLastFullRecoveryDateTime(DateTime.Now);
                collectionGenerator.FullRecoveryCount();
                menuView.LineShareMessage.gameObject.SetActive(player.IsAbleFullRecovery(DateTime.Now));
                FindObjectOfType<SeManager>().PlayLevelUpSound();
            });
        });
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Pausing writes generator and player data, so the progress is persisted while the app is
        // in the background.
        if (pauseStatus)
        {
            this.collectionGenerator.SaveGeneratorData();
            Player.SavePlayer(player);
        }
        else
        {
            // On resume the generator is reset and reloaded with data recalculated for the current
            // time, built the same way as in Awake.
            var genertorData = !GeneratorData.HasSaveData()
                ? GeneratorData.Default(DateTime.Now, FindObjectsOfType<CollectionGeneratingSpot>().Select(it => it.Id).ToList())
                : GeneratorData.CalculateCurrentData(GeneratorData.Load(), DateTime.Now);
            collectionGenerator.Reset();
            collectionGenerator.LoadGeneratorDate(genertorData);
        }
    }

    private void SaveAndLoadAppScene(string sceneName)
    {
        // Both saves happen before the scene switch, because the in-memory player and generator
        // state are held only by this scene's objects.
        collectionGenerator.SaveGeneratorData();
        Player.SavePlayer(player);
		Application.LoadLevel(sceneName);
    }

    private IEnumerator FeverModeCoroutine()
    {
        // Switches the music, generator, background and fever-only objects into fever mode before
        // setting IsFeverMode, and reverses each step after FeverModeDurationSeconds.
        var bgmManager = FindObjectOfType<BgmManager>();
        bgmManager.PlayFeverMode();
        this.collectionGenerator.StartFeverMode();
        this.baseUi.gameObject.SetActive(false);
        FindObjectOfType<Background>().ShowFeverBackground();

        foreach (var hidingObject in hidingObjectsAtFever)
        {
            hidingObject.Hide();
        }
        foreach (var appearingObject in appearingObjectsAtFever)
        {
            appearingObject.Show();
        }

        IsFeverMode = true;

        yield return new WaitForSeconds(FeverModeDurationSeconds);
        // IsFeverMode is cleared before the UI returns, so from here on a new collection shows its
        // get view directly instead of being queued.
        IsFeverMode = false;
        bgmManager.StopFeverMode();

        this.collectionGenerator.StopFeverMode();
        this.baseUi.gameObject.SetActive(true);
        FindObjectOfType<Background>().ShowNormalBackground();

        foreach (var hidingObject in hidingObjectsAtFever)
        {
            hidingObject.Show();
        }
        foreach (var appearingObject in appearingObjectsAtFever)
        {
            appearingObject.Hide();
        }

        // After a 0.5 second pause the queued actions run in the order they were enqueued, and
        // then the app indicator animation restarts.
        yield return new WaitForSeconds(0.5f);

        while (this.actionQueue.Any())
        {
            var action = this.actionQueue.Dequeue();
            action();
        }

        FindObjectOfType<AppIndicator>().StartAnimation();
    }
}
