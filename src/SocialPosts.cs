/*
 * Shares text and screenshots to the Twitter and LINE apps on Android. Twitter sharing builds an
 * Android SEND intent through the Java bridge and shows a chooser. LINE sharing opens a URL scheme
 * instead. Capture sharing starts a coroutine on a temporary GameObject, which writes a screenshot
 * file, waits a caller-given delay, shares the file path and then destroys the GameObject. The
 * static fields are filled on first use of the class and reach the current Unity activity, so this
 * only works inside an Android player.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;


public static class SocialPosts
{
    /// <summary>
    /// The Unity player class and its current activity. startActivity is called on this activity.
    /// </summary>
    static AndroidJavaObject clazz = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    static AndroidJavaObject activity = clazz.GetStatic<AndroidJavaObject>("currentActivity");

    /// <summary>
    /// Creates an ACTION_SEND intent limited to one app package. The MIME type starts as text/plain
    /// and switches to image/png when an image path is given. The image is attached as a file Uri
    /// in EXTRA_STREAM, and the message goes in EXTRA_TEXT. Null or empty arguments are left out.
    /// </summary>
    static void SendByIntent(string packageName, string message = null, string imagePath = null)
    {
        using (var intent = new AndroidJavaObject("android.content.Intent"))
        {
            intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
            intent.Call<AndroidJavaObject>("setPackage", packageName);
            intent.Call<AndroidJavaObject>("setType", "text/plain");

            var mime = "text/plain";
            if (!string.IsNullOrEmpty(message))
            {
                intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", message);
            }
            if (!string.IsNullOrEmpty(imagePath))
            {
                using (var uriClass = new AndroidJavaClass("android.net.Uri"))
                using (var file = new AndroidJavaObject("java.io.File", imagePath))
                using (var uri = uriClass.CallStatic<AndroidJavaObject>("fromFile", file))
                {
                    intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uri);
                }
                mime = "image/png";
            }

            intent.Call<AndroidJavaObject>("setType", mime);

            // Wraps the intent in a chooser with an empty title. The same intent is also passed as
            // EXTRA_INITIAL_INTENTS before the chooser activity starts.
            var chooser = intent.CallStatic<AndroidJavaObject>("createChooser", intent, string.Empty);
            chooser.Call<AndroidJavaObject>("putExtra", "android.intent.extra.INITIAL_INTENTS", intent);
            activity.Call("startActivity", chooser);
        }
    }

    /// <summary>
    /// スクリーンショット取得。
    /// </summary>
    /// <returns>The screenshot.</returns>
    static IEnumerator ScreenshotCoroutine(Action<byte[]> callback)
    {
        // Waits until rendering of the frame is finished, so that ReadPixels copies a complete
        // image from the screen.
        yield return new WaitForEndOfFrame();

        var width = Screen.width;
        var height = Screen.height;
        // RGB24 has no alpha channel, so the PNG has none either. The size is the full screen at
        // the time of capture.
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        var screenshot = tex.EncodeToPNG();
        callback(screenshot);
    }

    /// <summary>
    /// スクリーン・ショットをかくとく。
    /// </summary>
    static void CaptureScreenshot(Action<byte[]> callback)
    {
        // A temporary GameObject hosts the coroutine, because a static class cannot start one. It
        // is destroyed before the callback runs.
        var game = new GameObject();
        Action<byte[]> action = ((screenshot) => {
            GameObject.Destroy(game);
            callback(screenshot);
        });
        game.AddComponent<MonoBehaviour>().StartCoroutine(ScreenshotCoroutine(action));
    }

    /// <summary>
    /// ツイート！
    /// </summary>
    public static void SendByTwitter(string message)
    {
        Debug.Log(string.Format("Share the message '{0}' by Twitter.", message));
        SendByIntent("com.twitter.android", message);
    }

    public static void SendImageByTwitter(string message, string imagePath)
    {
        SendByIntent("com.twitter.android", message, imagePath);
    }

    /// <summary>
    /// The delay is how long, in seconds, to wait after starting the capture before sharing its
    /// path. It must be long enough for the file to be written.
    /// </summary>
    public static void SendCaptureByTwitter(string message, float delay)
    {
        var game = new GameObject();
        game.AddComponent<MonoBehaviour>().StartCoroutine(SendCaptureByTwitterCoroutine(game, message, delay));
    }

    static IEnumerator SendCaptureByTwitterCoroutine(GameObject dispatcher, string message, float delay)
    {
        yield return new WaitForEndOfFrame();

        var name = "capture.png";
        var imagePath = ImagePath(name);
        Debug.Log(string.Format("Share the message '{0}' and the capture '{1}' by Twitter.", message, imagePath));
        // Writes the file under a bare file name. ImagePath gives the path under
        // persistentDataPath where the code expects to find it.
        Application.CaptureScreenshot(name);

        yield return new WaitForSeconds(delay);

        SocialPosts.SendImageByTwitter(message, imagePath);
        GameObject.Destroy(dispatcher);
    }

    static public void SendImageByLINE(string imagePath)
    {
        Debug.Log(string.Format("Share the image '{0}' by LINE.", imagePath));
        // The image path goes into the URL unchanged.
        var url = string.Format("line://msg/image/{0}", imagePath);
        Application.OpenURL(url);
    }

    static public void SendCaptureByLINE(float delay)
    {
        var game = new GameObject();
        game.AddComponent<MonoBehaviour>().StartCoroutine(SendCaptureByLINECoroutine(game, delay));
    }

    static IEnumerator SendCaptureByLINECoroutine(GameObject dispatcher, float delay)
    {
        yield return new WaitForEndOfFrame();

        var name = "capture.png";
        var imagePath = ImagePath(name);
        Debug.Log(string.Format("Share the capture '{0}' by LINE.", imagePath));
        Application.CaptureScreenshot(name);
        Application.CaptureScreenshot(name);

        yield return new WaitForSeconds(delay);

        SocialPosts.SendImageByLINE(imagePath);
        GameObject.Destroy(dispatcher);
    }

    static public void SendByLINE(string message)
    {
        Debug.Log(string.Format("Share the message '{0}' by LINE.", message));
        // The message goes into the URL as is, with no encoding.
        var url = string.Format("line://msg/text/{0}", message);
        Application.OpenURL(url);
    }

    static public bool HasLINE()
    {
        return CheckInstallByPackageName("jp.naver.line.android");
    }

    static public bool HasTwitter()
    {
        return CheckInstallByPackageName("com.twitter.android");
    }

    /// <summary>
    /// Asks the PackageManager for the application info of the given package. A missing package
    /// makes the Java call throw, which reaches C# as an AndroidJavaException and gives false.
    /// </summary>
    static bool CheckInstallByPackageName(string packageName)
    {
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getApplicationContext");
        var pm = context.Call<AndroidJavaObject>("getPackageManager");
        try
        {
            pm.Call<AndroidJavaObject>("getApplicationInfo", packageName, 0);
            return true;
        }
        catch(AndroidJavaException)
        {
            return false;
        }
    }

    static string ImagePath(string name)
    {
        return System.IO.Path.Combine(Application.persistentDataPath, name);
    }
}
