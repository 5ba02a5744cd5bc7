/*
 * Runs the app screen, switching one panel between installed apps and recommended apps while
 * keeping a permission prompt in step with the device setting. Awake loads any saved player for
 * analytics, quits when activation is missing, shows the installed-apps panel first and records
 * whether usage permission is needed. On resume from pause, that recorded flag is compared with
 * the current one to log when permission was granted. Choosing recommendations either shows them
 * at once from the registered sex and birth year, or first asks for demographics, whose decision
 * registers the user and then shows them. The close button and the permission prompt's finish
 * button both return to the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UniRx;

public class AppSceneManager : MonoBehaviour {

    [SerializeField]
    Button closeButton;
    [SerializeField]
    PossessionAppView possessionAppView;
    [SerializeField]
    RecommendAppView recommendAppView;
    [SerializeField]
    AndroidAppLoader androidAppLoader;
    [SerializeField]
    RecommendAppLoader recommendAppLoader;
    [SerializeField]
    DemographicInputView demographicInputView;
    [SerializeField]
    Button recommendButton;
    [SerializeField]
    Button possessionButton;
    [SerializeField]
    Image switchImage;
    [SerializeField]
    Sprite recommendSprite;
    [SerializeField]
    Sprite possessionSprite;
    [SerializeField]
    TutorialAppView tutorialView;
    [SerializeField]
    PermissionSuggestionView permissionSuggestionView;
    [SerializeField]
    VibrateArrow recommendSuggestionArrow;

    /// <summary>
    /// True while the installed-apps panel is showing; SetRecommend and SetPossession return early
    /// when it already matches, so repeated taps on the same tab do nothing.
    /// </summary>
    bool isPossession;
    /// <summary>
    /// Null when no save data exists; only passed along to analytics calls.
    /// </summary>
    Player player;
    /// <summary>
    /// Permission need seen at the last check, kept so a resume can detect the change from needed
    /// to granted.
    /// </summary>
    bool needPermission;

    void Awake()
    {
        player = Player.HasSaveData() ? Player.Load() : null;

        AnalyticsWrapper.Screen("App", player);
        AnalyticsWrapper.LogEvent("App", "Begin", player);

        if (!RegisterUtility.HasActivated())
        {
            AnalyticsWrapper.LogEvent("App", "LaunchButNotAcceptedTerm", player);
            Application.Quit();
        }


        closeButton.onClick.AddListener(OnClickCloseButton);

        // Recommendは最初は表示しない
        recommendAppView.Hide();
        recommendButton.onClick.AddListener(SetRecommend);


        // Possessionは最初から表示
        possessionAppView.Initilize();
        possessionAppView.Show();
        possessionButton.onClick.AddListener(SetPossession);

        isPossession = true;

        // The first app tutorial shows until its callback hides it and marks it finished, so it
        // appears only until that callback runs.
        if (!TutorialSaveData.HasFinishedAppTutorial1()) {
            tutorialView.Show(() =>
                {
                    tutorialView.gameObject.SetActive(false); 
                    TutorialSaveData.SetFinisheAppdTutorial1();
                });
        }


        UpdatePermissionView();
        // Baseline for OnApplicationPause; without it a grant made in the settings screen would
        // not be logged on return.
        needPermission = LogDataUtility.IsNeedPermissionActivate();
        if (needPermission) {
            AnalyticsWrapper.LogEvent("App", "ShowNeedPermissionView", player);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // 戻ってきたタイミング
        if (!pauseStatus) {
            UpdatePermissionView();

            var prevNeedPermission = needPermission;
            var currentNeedPermission = LogDataUtility.IsNeedPermissionActivate();
            // Only the needed-to-granted transition is logged: true then false logs once, while
            // false then false or false then true logs nothing.
            var isActivatedPermission = prevNeedPermission && !currentNeedPermission;
            if (isActivatedPermission) {
                AnalyticsWrapper.LogEvent("App", "ActivatedPermission", player);
            }
            needPermission = currentNeedPermission;
        }
    }

    void UpdatePermissionView()
    {
        if (LogDataUtility.IsNeedPermissionActivate()) {
            // Finishing the prompt leaves the scene just like the close button.
            permissionSuggestionView.PutFinishButtonListenr(() =>
                {
                    AnalyticsWrapper.LogEvent("App", "CloseOnNeedPermissionView", player);
                    OnClickCloseButton();
                });
            permissionSuggestionView.PutToSettingButtonListenr(LogDataUtility.StartUsageAccessSettingsActivity);

            permissionSuggestionView.Show();
        }
        else {
            permissionSuggestionView.Hide();
        }
    }

    void Start()
    {
        // The arrow points at the recommend tab only after the second app tutorial is done, and
        // only until the first switch to recommendations marks the third as done.
        var shouldShowRecommendArrow = TutorialSaveData.HasFinishedAppTutorial2() && !TutorialSaveData.HasFinishedAppTutorial3();

        recommendSuggestionArrow.gameObject.SetActive(shouldShowRecommendArrow);
        if (shouldShowRecommendArrow) {
            recommendSuggestionArrow.StartAnimation();
        }
    }

    void SetRecommend()
    {
        if (!isPossession) {
            return;
        }

        // The first switch completes the third tutorial step and hides the arrow started in Start.
        if (!TutorialSaveData.HasFinishedAppTutorial3()) {
            TutorialSaveData.SetFinisheAppdTutorial3();
            recommendSuggestionArrow.gameObject.SetActive(false);
        }

        AnalyticsWrapper.LogEvent("App", "Recommends", player);

        possessionAppView.Hide();
        switchImage.sprite = recommendSprite;

        if (RegisterUtility.HasRegisteredUser()) {
            var sex = RegisterUtility.GetSex();
            var birthYear = RegisterUtility.GetBirthYear();
            // Age is the calendar-year difference, so a user whose birthday has not yet come this
            // year counts one year older.
            var age = System.DateTime.Now.Year - birthYear;

            // 登録されていれば即リクエスト
            recommendAppView.Show(sex, age);
        }
        else {
            // Cancelling the demographic input calls SetPossession, which passes its guard because
            // isPossession is cleared below in both branches.
            AnalyticsWrapper.LogEvent("App", "ShowDemographicWindow", player);

            // 登録されていなければ登録画面を出す
            demographicInputView.Show(SetPossession, OnDecisionDemographic);
        }

        // Cleared after either branch, so the demographic window counts as the recommend tab and
        // its cancel path can switch back.
        isPossession = false;
    }

    void OnDecisionDemographic(Sex sex, int age)
    {
        AnalyticsWrapper.LogEvent("App", "RegisterDemographic", player);

        // Inverse of the age computed in SetRecommend: an age of 30 stores the year 30 before the
        // current one, which reads back as 30 within the same year.
        var birthYear = System.DateTime.Now.Year - age;

        // ユーザーを登録する
        RegisterUtility.RegisterUser (birthYear, sex);

        // おすすめアプリの取得を開始
        recommendAppView.Show(sex, age);
    }

    void SetPossession()
    {
        if (isPossession) {
            return;
        }

        AnalyticsWrapper.LogEvent("App", "Possessions", player);

        possessionAppView.Show();
        // Hiding the recommend view also stops any loader poll it is running.
        recommendAppView.Hide();
        switchImage.sprite = possessionSprite;
        isPossession = true;
    }

    void OnClickCloseButton()
    {
        // Loads the main scene by name; both the close button and the permission prompt's finish
        // button end here.
        Application.LoadLevel("main");   
    }
}
