/*
 * Wraps static methods of a Java log utility class, passing the current activity to each call.
 * Through them it starts logging, reads install and uninstall logs, launch counts and CPU and
 * network usage, and checks or requests usage access. IsReInstalledApp is the one method with
 * logic on the C# side: it fetches both logs, flattens their package entries and compares the last
 * install of one package with its last uninstall. The Java class handle is created on first use
 * and kept in a static field.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public static class LogDataUtility
{
    public static void StartLoggingService()
    {
        GetLogDataUtilityClass().CallStatic("startLoggingService", AndroidNativePlugin.GetCurrentActivity());
    }

    /// <summary>
    /// アンインストールされて再インストールされたアプリか判別する
    /// </summary>
    /// <returns><c>true</c>, アンインストールされて再インストールされた, <c>false</c> 再インストールされていない.</returns>
    /// <param name="packageName">判別するアプリのパッケージ名.</param>
    public static bool IsReInstalledApp(string packageName)
    {
        // Both logs are read fresh from the Java side on every call, and nothing here caches them.
        List<InstallApplicationsLogData> installaList = LoadInstallApplicationsArray();

        List<UninstallApplicationsLogData> unintallList = LoadUninstallApplicationsArray();

        return IsReInstalledApp(packageName, installaList, unintallList);
    }

    /// <summary>
    /// アンインストールされて再インストールされたアプリか判別する
    /// </summary>
    /// <returns><c>true</c>, アンインストールされて再インストールされた, <c>false</c> 再インストールされていない.</returns>
    /// <param name="packageName">パッケージ名.</param>
    /// <param name="installList">インストールされたアプリのリスト.</param>
    /// <param name="unintallList">アンインストールされたアプリのリスト.</param>
    private static bool IsReInstalledApp(string packageName, List<InstallApplicationsLogData> installList, List<UninstallApplicationsLogData> unintallList)
    {
        // Flattens the elements of every log entry into one sequence, keeping the order of the
        // returned logs and then the element order within each.
        bool hasUnInstall = unintallList.SelectMany(it => it.Elements).Any(it => it.PackageName == packageName);

        // 一度もアンインストールされていない
        if (!hasUnInstall)
        {
            return false;
        }

        bool hasInstall =installList.SelectMany(it=>it.Elements).Any(it=>it.PackageName==packageName);


        // インストールが一度もなかったら、再インストールされていない
        if (!hasInstall)
        {
            return false;
        }

        // 最後のアンインストールから1分より後にインストールされているか
        PackageNameTimeStamp lastInstallElement = installList.SelectMany(it=>it.Elements).Last(it=>it.PackageName==packageName);

        PackageNameTimeStamp lastUnInstallElement = unintallList.SelectMany(it=>it.Elements).Last(it=>it.PackageName==packageName);

        // Example: an uninstall at 10:00:00 and an install at 10:00:30 differ by 30 seconds, which
        // is not over one minute, so the result is false; an install at 10:01:30 gives true. An
        // install before the uninstall gives a negative span and false.
        return lastInstallElement.TimeStamp - lastUnInstallElement.TimeStamp > TimeSpan.FromMinutes(1);
    }

    /// <summary>
    /// アンインストールログのリストを読み込む
    /// </summary>
    /// <returns>アンインストールログのリスト</returns>
    private static List<UninstallApplicationsLogData> LoadUninstallApplicationsArray()
    {
        // Each Java object becomes a log data object that parses its JSON value at once, so
        // malformed log JSON throws here.
        return GetLogDataUtilityClass().CallStatic<AndroidJavaObject[]>("loadUninstallApplicationsArray",AndroidNativePlugin.GetCurrentActivity()).Select(UninstallApplicationsLogData.FromAndroidJavaObject).ToList();
    }

    /// <summary>
    /// インストールログのリストを読み込む
    /// </summary>
    /// <returns>インストールログのリスト</returns>
    private static List<InstallApplicationsLogData> LoadInstallApplicationsArray()
    {
        return GetLogDataUtilityClass().CallStatic<AndroidJavaObject[]>("loadInstallApplicationsArray",AndroidNativePlugin.GetCurrentActivity()).Select(InstallApplicationsLogData.FromAndroidJavaObject).ToList();
    }

    /// <summary>
    /// 起動回数を取得する。
    /// </summary>
    /// <returns>起動回数</returns>
    /// <param name="targetPackageName">起動回数を取得する対象のパッケージ名</param>
    public static int GetLaunchCount(String targetPackageName)
    {
        return GetLogDataUtilityClass().CallStatic<int>("getLaunchCount", AndroidNativePlugin.GetCurrentActivity(), targetPackageName);
    }


    /// <summary>
    /// 1回あたりのCPUの平均使用率
    /// </summary>
    /// <returns>The cpu usage value.</returns>
    /// <param name="packageName">Package name.</param>
    public static int GetCpuUsageValue(string packageName)
    {
        return GetLogDataUtilityClass().CallStatic<int>("getCpuUsageValue", AndroidNativePlugin.GetCurrentActivity(), packageName);
    }


    /// <summary>
    /// 1回あたりのネットワーク利用量
    /// </summary>
    /// <returns>The network usage value.</returns>
    /// <param name="packageName">Package name.</param>
    public static NetworkData GetNetworkUsageValue(string packageName)
    {
        int[] result=GetLogDataUtilityClass().CallStatic<int[]>("getNetworkUsageValue", AndroidNativePlugin.GetCurrentActivity(), packageName);

        var data = new NetworkData();
        // Index 0 is received bytes and index 1 is transmitted bytes; an array shorter than two
        // throws IndexOutOfRangeException.
        data.RxBytes = result[0];
        data.TxBytes = result[1];

        return data;
    }

    /// <summary>
    /// 記録に必要な権限が許可されているか判別する。
    /// </summary>
    /// <returns><c>true</c>, 必要な権限が許可された <c>false</c>  必要な権限が許可されていない</returns>
    public static bool IsNeedPermissionActivate()
    {
        return GetLogDataUtilityClass().CallStatic<bool>("isNeedPermissionActivate",AndroidNativePlugin.GetCurrentActivity());
    }

    /// <summary>
    /// 利用状況へのアクセスを許可するモダンへ誘導する
    /// </summary>
    public static void StartUsageAccessSettingsActivity()
    {
        GetLogDataUtilityClass().CallStatic("startUsageAccessSettingsActivity",AndroidNativePlugin.GetCurrentActivity());
    }

    private static AndroidJavaClass logDataUtilityClass;

    private static AndroidJavaClass GetLogDataUtilityClass()
    {
        // One Java class handle, made on the first call, serves every call.
        return logDataUtilityClass ?? (logDataUtilityClass = new AndroidJavaClass("jp.co.fuller.stats_util.logdata.LogDataUtility"));
    }


}
