using UnityEngine;

/// <summary>
/// Wraps the native RegisterUtility class; the stored values live on the Java side.
/// </summary>
public static class RegisterUtility
{
	private const string KeyHasActivated = "KeyHasActivated";

    /// <summary>
    /// Not referenced in this class.
    /// </summary>
    private const int IntTrue = 1;

    /// <summary>
    /// アクティべートする。(ローディング画面で行う。)
    /// </summary>
	public static void Activate()
	{
        GetRegisterUtilityClass().CallStatic("activate", AndroidNativePlugin.GetCurrentActivity());
	}

    /// <summary>
    /// アクティベートされているか判別する。
    /// </summary>
    /// <returns><c>true</c>, アクティベートされている, <c>false</c> アクティベートされていない.</returns>
	public static bool HasActivated()
	{
		return GetRegisterUtilityClass().CallStatic<bool>("hasActivated",AndroidNativePlugin.GetCurrentActivity());
	}

    /// <summary>
    /// 初期登録を行う
    /// </summary>
    /// <param name="birthYear">誕生年.</param>
    /// <param name="sex">性別.</param>
    public static void RegisterUser(int birthYear,Sex sex)
    {
        // Converted to the integer code the native side stores.
        var sexValue=SexToInt(sex);
        GetRegisterUtilityClass().CallStatic("registerUser", AndroidNativePlugin.GetCurrentActivity(), birthYear, sexValue);
    }

    /// <summary>
    /// 初期登録されているか判別する
    /// </summary>
    /// <returns><c>true</c>, 初期登録されている <c>false</c> 初期登録されていない.</returns>
    public static bool HasRegisteredUser()
	{
		return GetRegisterUtilityClass().CallStatic<bool>("hasRegisteredUser", AndroidNativePlugin.GetCurrentActivity());
	}



    /// <summary>
    /// 性別を取得する。
    /// </summary>
    /// <returns>The sex.</returns>
	public static Sex GetSex()
	{
		int sex = GetRegisterUtilityClass().CallStatic<int>("getSex", AndroidNativePlugin.GetCurrentActivity());
        return IntToSex(sex);
	}

    /// <summary>
    /// 誕生年を取得する
    /// </summary>
    /// <returns>The birth year.</returns>
	public static int GetBirthYear()
	{
		// Returns whatever the native side has stored; callers should check HasRegisteredUser
		// first.
		return GetRegisterUtilityClass().CallStatic<int>("getBirthYear", AndroidNativePlugin.GetCurrentActivity());
	}

    private static AndroidJavaClass GetRegisterUtilityClass()
    {
        return new AndroidJavaClass("jp.co.fuller.stats_util.logdata.RegisterUtility");
    }

	private static int SexToInt(Sex sex)
	{
		// Stored as 0 for Male and 1 for any other value.
		return sex == Sex.Male ? 0 : 1;
	}

	private static Sex IntToSex(int sex)
	{
		// Any stored value other than 0 reads back as Female, including an unset or unexpected
		// value.
		return sex == 0 ? Sex.Male : Sex.Female;
	}
}
