using UnityEngine;

/// <summary>
/// Tutorial screen: shows the tutorial each time the scene loads, and loads main when it is
/// finished.
/// </summary>
public class TutorialSceneManager : MonoBehaviour
{
    [SerializeField]
    TutorialView tutorialView;

    void Awake()
    {
        AnalyticsWrapper.Screen(AnalyticsConstants.Screen.Tutorial, null);
        AnalyticsWrapper.LogEvent(AnalyticsConstants.Category.Tutorial, AnalyticsConstants.Action.Tutorial.Begin, null);
        // 規約から来てない状態での起動は本来はあり得ないけどフォールバック
        if (!RegisterUtility.HasActivated())
        {
            AnalyticsWrapper.LogEvent(AnalyticsConstants.Category.Tutorial, AnalyticsConstants.Action.Tutorial.LaunchButNotAcceptedTerm, null);
            Application.Quit();
        }

        // The finish button hides the view; only then is the tutorial marked finished.
        tutorialView.OnHiddenEvent = _ =>
        {
            TutorialSaveData.SetFinishedTutorial();
            AnalyticsWrapper.LogEvent(AnalyticsConstants.Category.Tutorial, AnalyticsConstants.Action.Tutorial.Finish, null);
            Application.LoadLevel("main");
        };
        tutorialView.ShowWithAnimation();
    }
}
