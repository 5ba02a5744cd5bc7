/*
 * Menu window whose buttons each close the menu and then run an action supplied by the caller; the
 * close button only hides it. Callers register actions through the Add...ButtonListener methods,
 * and the LineShareMessage image is exposed for them to use.
 */
using UnityEngine;

using UnityEngine.UI;

public class MenuView : Window
{
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button storyButton;

    [SerializeField]
    private Button soundSettingButton;

    [SerializeField]
    private Button plivacyPolicyButton;

    [SerializeField]
    private Button termButton;

    [SerializeField]
    private Button lineSendButton;

    [SerializeField]
    private Image lineSnedMessage;

    /// <summary>
    /// Exposes the serialized lineSnedMessage image as read-only.
    /// </summary>
    public Image LineShareMessage {
        get {
            return this.lineSnedMessage;
        }
    }

    private void Awake ()
    {
        closeButton.onClick.AddListener (HideImpl);
    }

    /// <summary>
    /// The player argument is not used; the method only shows the window.
    /// </summary>
    public void Show (Player player)
    {
        ShowImpl ();
    }

    /// <summary>
    /// Each call adds another listener, so registering the same action twice runs it twice. The
    /// menu hides first, so its OnHiddenEvent handlers run before the action.
    /// </summary>
    public void AddStoryButtonListener (UnityEngine.Events.UnityAction unityAction)
    {
        storyButton.onClick.AddListener (delegate {
            HideImpl ();
            unityAction ();
        });
    }

    public void AddSoundSettingButtonListener (UnityEngine.Events.UnityAction unityAction)
    {
        soundSettingButton.onClick.AddListener (delegate {
            HideImpl ();
            unityAction ();
        });
    }

    public void AddPrivacyPolicyButtonListener (UnityEngine.Events.UnityAction unityAction)
    {
        plivacyPolicyButton.onClick.AddListener (delegate {
            HideImpl ();
            unityAction ();
        });
    }

    public void AddTermButtonListener (UnityEngine.Events.UnityAction unityAction)
    {
        termButton.onClick.AddListener (delegate {
            HideImpl ();
            unityAction ();
        });
    }

    public void AddLineSendButtonListener (UnityEngine.Events.UnityAction unityAction)
    {
        lineSendButton.onClick.AddListener (delegate {
            HideImpl ();
            unityAction ();
        });
    }
}
