/*
 * Stores tutorial completion flags in PlayerPrefs as the int 1 under fixed keys: one for the
 * general tutorial and four numbered app tutorials. Each Set method writes its flag, and each Has
 * method reads it back through IsFinished. No method here clears a flag.
 */
using UnityEngine;

public static class TutorialSaveData
{
    const string KeyHasFinishedTutorial = "KeyHasFinishedTutorial";

    const string KeyHasFinishedAppTutorial0 = "KeyHasFinishedAppTutorial0";
    const string KeyHasFinishedAppTutorial1 = "KeyHasFinishedAppTutorial1";
    const string KeyHasFinishedAppTutorial2 = "KeyHasFinishedAppTutorial2";
    const string KeyHasFinishedAppTutorial3 = "KeyHasFinishedAppTutorial3";

    /// <summary>
    /// Marker value written for a finished tutorial.
    /// </summary>
    const int HasFinished = 1;

    public static bool HasFinishedTutorial()
    {
        return IsFinished(KeyHasFinishedTutorial);
    }

    public static void SetFinishedTutorial()
    {
        PlayerPrefs.SetInt(KeyHasFinishedTutorial, HasFinished);
    }

    public static bool HasFinishedAppTutorial0()
    {
        return IsFinished(KeyHasFinishedAppTutorial0);
    }

    public static void SetFinisheAppdTutorial0()
    {
        PlayerPrefs.SetInt(KeyHasFinishedAppTutorial0, HasFinished);
    }

    public static bool HasFinishedAppTutorial1()
    {
        return IsFinished(KeyHasFinishedAppTutorial1);
    }

    public static void SetFinisheAppdTutorial1()
    {
        PlayerPrefs.SetInt(KeyHasFinishedAppTutorial1, HasFinished);
    }

    public static bool HasFinishedAppTutorial2()
    {
        return IsFinished(KeyHasFinishedAppTutorial2);
    }

    public static void SetFinisheAppdTutorial2()
    {
        PlayerPrefs.SetInt(KeyHasFinishedAppTutorial2, HasFinished);
    }

    public static bool HasFinishedAppTutorial3()
    {
        return IsFinished(KeyHasFinishedAppTutorial3);
    }

    public static void SetFinisheAppdTutorial3()
    {
        PlayerPrefs.SetInt(KeyHasFinishedAppTutorial3, HasFinished);
    }

    static bool IsFinished(string key)
    {
        // A missing key, or any stored value other than 1, counts as not finished.
        return PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == HasFinished;
    }
}
