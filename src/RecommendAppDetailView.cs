/*
 * Popup showing one recommended app's icon, name and tags. Show must run before the decision
 * button is pressed, because that button opens the store page for the package stored by the last
 * Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecommendAppDetailView : MonoBehaviour {

    [SerializeField]
    Image iconImage;
    [SerializeField]
    Text appNameText;
    [SerializeField]
    Button decisionButton;
    [SerializeField]
    Button closeButton;
    [SerializeField]
    TagViewGroup tagViewGroup;

    GooglePlayAppInfo appDetail;

    void Awake()
    {
        closeButton.onClick.AddListener(() => {
            Hide();
        });

        decisionButton.onClick.AddListener(() => {
            Hide();
            // Uses the market URI scheme to open the app's store listing.
            Application.OpenURL(string.Format("market://details?id={0}", appDetail.package_name));
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show(GooglePlayAppInfo googlePlayAppInfo, Sprite sprite)
    {
        gameObject.SetActive(true);
        appDetail = googlePlayAppInfo;
        iconImage.sprite  = sprite;
        appNameText.text = googlePlayAppInfo.name;
        tagViewGroup.Set(googlePlayAppInfo);
    }
}
