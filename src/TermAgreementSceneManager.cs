using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Terms screen: accepting needs the agree check; it then activates the app, starts logging and
/// loads the tutorial.
/// </summary>
public class TermAgreementSceneManager : MonoBehaviour
{
    const int CurrentTermVersion = 1;

    [SerializeField]
    Button agreeButton;
    [SerializeField]
    Button acceptButton;
    [SerializeField]
    Sprite checkedSprite;
    [SerializeField]
    Sprite uncheckedSprite;

    bool isChecked;

    void Awake()
    {
        AnalyticsWrapper.Screen(AnalyticsConstants.Screen.TermAgreement, null);

        agreeButton.GetComponent<Image>().sprite = uncheckedSprite;
        agreeButton.onClick.AddListener(() =>
        {
            isChecked = !isChecked;
            agreeButton.GetComponent<Image>().sprite = isChecked ? checkedSprite : uncheckedSprite;
            AnalyticsWrapper.LogEvent(AnalyticsConstants.Category.TermAgreement,
                isChecked ? AnalyticsConstants.Action.TermAgreement.CheckAgree : AnalyticsConstants.Action.TermAgreement.UncheckAgree, null);
        });
        acceptButton.onClick.AddListener(() =>
        {
            if (!isChecked)
            {
                AnalyticsWrapper.LogEvent(AnalyticsConstants.Category.TermAgreement, AnalyticsConstants.Action.TermAgreement.AcceptButNotChecked, null);
                return;
            }
            AnalyticsWrapper.LogEvent(AnalyticsConstants.Category.TermAgreement, AnalyticsConstants.Action.TermAgreement.Accept, null);
            ConfigData.PutTermVersion(CurrentTermVersion);
            RegisterUtility.Activate();
            LogDataUtility.StartLoggingService();
            Application.LoadLevel("tutorial");
        });

        AnalyticsWrapper.LogEvent(AnalyticsConstants.Category.TermAgreement, AnalyticsConstants.Action.TermAgreement.Begin, null);
    }
}
