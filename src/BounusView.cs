/*
 * Shows a message in a window; clicking accept hides the window, clears the text and runs the
 * callback stored by the latest Show call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BounusView : Window
{
    [SerializeField] private Button acceptButton;
    [SerializeField] private Text text;

    private UnityAction action;

    private void Awake()
    {
        acceptButton.onClick.AddListener(() =>
        {
            HideImpl();
            text.text = string.Empty;
            // A null callback is allowed; the click then only hides the window and clears the
            // text.
            if (action != null)
            {
                action();
            }
        });
    }

    public void Show(string message, UnityAction action)
    {
        text.text = message;
        this.action = action;
        ShowImpl();
    }
}
