using UnityEngine;

public static class ShareUtility
{
    public static void OpenTwitter ()
    {
        OpenGooglePlay ("com.twitter.android");
    }

    public static void OpenLine ()
    {
        OpenGooglePlay ("jp.naver.line.android");
    }

    private static void OpenGooglePlay (string packageName)
    {
        Application.OpenURL (string.Format ("market://details?id={0}", packageName));
    }

    /// <summary>
    /// Copies the full screen area of the active render target into a new RGB texture; the sprite's
    /// pivot is its bottom-left corner.
    /// </summary>
    public static Sprite CreateScreenShotSprite ()
    {
        var texture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply ();

        return Sprite.Create (texture, new Rect (0, 0, Screen.width, Screen.height), Vector2.zero);
    }
}
