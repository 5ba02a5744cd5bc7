using UnityEngine;
using UnityEngine.UI;

public class ReviewSuggestionView : Window
{
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button reviewButton;

    private void Awake ()
    {
        closeButton.onClick.AddListener (HideImpl);
        reviewButton.onClick.AddListener (OpenAppStore);
    }

    /// <summary>
    /// The window stays open after the link is opened.
    /// </summary>
    private void OpenAppStore ()
    {
        string packageName = "com.example.collectiongame";
        string urlString = string.Format ("market://details?id={0}", packageName);
        Application.OpenURL (urlString);
    }

    public void Show ()
    {
        ShowImpl ();
    }
}
