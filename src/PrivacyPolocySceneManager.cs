/*
 * Shows a privacy policy page bundled as an Android asset in a UniWebView, revealing it only after
 * a successful load. The close button tears the view down and loads the "main" scene. A saved
 * player is loaded only to pass to the analytics screen call, and is null when no save data
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PrivacyPolocySceneManager : MonoBehaviour
{
    UniWebView _webView;
    [SerializeField]
    Button closeButton;

    void Awake()
    {
        var player = Player.HasSaveData() ? Player.Load() : null;
        AnalyticsWrapper.Screen("PrivacyPolicy", player);

        closeButton.onClick.AddListener(OnClickCloseButton);

        var webViewObj = new GameObject();
        _webView = webViewObj.AddComponent<UniWebView>();
        _webView.OnLoadComplete += OnLoadComplete;
        _webView.OnWebViewShouldClose += OnWebViewShouldClose;

        // need to consider status bar height
        int top_offset = (int)(UniWebViewHelper.screenHeight * 0.1f);
        // Inset is 10% of screen height, e.g. 1920 gives 192 pixels.
        _webView.insets = new UniWebViewEdgeInsets(top_offset, 0, 0, 0);

        _webView.url = "file:///android_asset/html/privacy_policy.html";
        _webView.Load();
    }

    void OnClickCloseButton()
    {
        HideWebView();
        Application.LoadLevel("main");
    }

    void HideWebView()
    {
        // Returns early once the view is gone, such as after OnWebViewShouldClose cleared the
        // field.
        if (_webView == null)
        {
            return;
        }
        _webView.Hide();
        // Handlers are detached before the view's GameObject is destroyed.
        _webView.OnLoadComplete -= OnLoadComplete;
        _webView.OnWebViewShouldClose -= OnWebViewShouldClose;
        Destroy(_webView.gameObject);
        _webView = null;
    }

    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            webView.Show();
        }
    }

    bool OnWebViewShouldClose(UniWebView webView)
    {
        if (webView == _webView)
        {
            // Clearing the field makes a later HideWebView call return early.
            _webView = null;
            return true;  // CRITICAL: must return true（otherwise will end up with memory leak）
        }
        return false;
    }
}
