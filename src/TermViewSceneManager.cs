using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Terms shown from the menu; close returns to main.
/// </summary>
public class TermViewSceneManager : MonoBehaviour
{
    [SerializeField]
    Button closeButton;

    void Awake()
    {
        var player = Player.HasSaveData() ? Player.Load() : null;
        AnalyticsWrapper.Screen(AnalyticsConstants.Screen.TermView, player);

        closeButton.onClick.AddListener(() => Application.LoadLevel("main"));
    }
}
