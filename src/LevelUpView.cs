/*
 * Level-up hub window that opens the equipment and collection level-up views for the current
 * player. It shows a notification icon on each button when that kind of level-up is available.
 * Show must come first, because it stores the player that the sub-view buttons and the icon
 * refresh use. Back in a sub-view refreshes the icons; close in a sub-view refreshes them and also
 * hides this window.
 */
using UnityEngine;

using UnityEngine.UI;

public class LevelUpView : Window
{
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button equipmentLevelUpButton;

    [SerializeField]
    private Button collectionLevelUpButton;

    [SerializeField]
    private Button rectangleButton;

    [SerializeField]
    private Image equipmentNotificationIcon;

    [SerializeField]
    private Image collectionNotificationIcon;

    [SerializeField]
    private EquipmentLevelUpView equipmentLevelUpView;

    [SerializeField]
    private CollectionLevelUpView collectionLevelUpView;

    private Player player;

    /// <summary>
    /// Listeners are added once here; the handlers read the player field at click time, so they
    /// follow the latest Show.
    /// </summary>
    public void Awake ()
    {
        closeButton.onClick.AddListener (HideImpl);

        // 装備強化
        equipmentLevelUpButton.onClick.AddListener (delegate {
            equipmentLevelUpView.Show (player);
        });

        equipmentLevelUpView.AddBackButtonClickListener (delegate {
            UpdateNotificationIcons ();
        });

        equipmentLevelUpView.AddCloseButtonClickListener (delegate {
            UpdateNotificationIcons ();
            HideImpl ();
        });

        // コレクション強化
        collectionLevelUpButton.onClick.AddListener (delegate {
            collectionLevelUpView.Show (player);
        });

        collectionLevelUpView.AddBackButtonClickListener (delegate {
            UpdateNotificationIcons ();
        });

        collectionLevelUpView.AddCloseButtonClickListener (delegate {
            UpdateNotificationIcons ();
            HideImpl ();
        });

        // 宣伝
        rectangleButton.onClick.AddListener (delegate {
            AnalyticsWrapper.LogEvent ("Main", "RectangleAd", player);
            Application.OpenURL ("market://details?id=com.example.promotedapp");
        });
    }

    public void Show (Player player)
    {
        this.player = player;

        // The icons are refreshed before the window becomes visible, so it never appears with
        // stale badges.
        UpdateNotificationIcons ();

        ShowImpl ();
    }

    /// <summary>
    /// This dereferences player, so it throws if it runs before any Show.
    /// </summary>
    private void UpdateNotificationIcons ()
    {
        bool isActiveEquipmentNotification = player.IsAbleToLevelUpEquipment ();
        equipmentNotificationIcon.gameObject.SetActive (isActiveEquipmentNotification);

        bool isActiveCollectionNotification = player.IsExistsLevelUpCollection ();
        collectionNotificationIcon.gameObject.SetActive (isActiveCollectionNotification);
    }
}
