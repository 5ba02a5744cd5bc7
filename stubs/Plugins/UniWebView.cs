// Stand-in for the UniWebView plug-in: Load reads the page at url (file:///android_asset/ is the
// game's Android assets folder, src/Plugins/Android/assets/, copied beside the program) and
// reports through OnLoadComplete; Show and Hide print what would be shown.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public static class UniWebViewHelper
{
    public static int screenHeight { get { return Screen.height; } }
}

public class UniWebView : MonoBehaviour
{
    const string AssetPrefix = "file:///android_asset/";

    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event LoadCompleteDelegate OnLoadComplete;
    /// <summary>
    /// This event is never raised in this stub, while the real plug-in raises it when the user asks
    /// to close the view.
    /// </summary>
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    public string url;
    public UniWebViewEdgeInsets insets;
    string page;

    /// <summary>
    /// This stub reads the page synchronously and raises OnLoadComplete before Load returns; the
    /// real plug-in loads into a native web view and reports later.
    /// </summary>
    public void Load()
    {
        string error = null;
        try
        {
            var path = url.StartsWith(AssetPrefix)
                ? Path.Combine(AppContext.BaseDirectory, "Plugins", "Android", "assets", url.Substring(AssetPrefix.Length))
                : new Uri(url).LocalPath;
            page = File.ReadAllText(path);
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        if (OnLoadComplete != null) OnLoadComplete(this, error == null, error);
    }

    public void Show()
    {
        var title = Regex.Match(page ?? "", "<title>(.*?)</title>").Groups[1].Value;
        Host.Print(string.Format("[webview] show {0} \"{1}\" (top inset {2})", url, title, insets != null ? insets.top : 0));
    }

    public void Hide()
    {
        Host.Print("[webview] hide " + url);
    }
}
