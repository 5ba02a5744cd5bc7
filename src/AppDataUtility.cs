/*
 * Static wrappers over one Java utility class. Each call builds a fresh class handle, passes the
 * current activity as the first argument, and converts the returned Java objects into AppData or
 * AppSize.
 */
using System.Linq;

using UnityEngine;

public static class AppDataUtility
{
	public static string[] LoadPackageNames()
	{
		return GetAppDataUtilityClass().CallStatic<string[]>("loadPackageNames", AndroidNativePlugin.GetCurrentActivity());
	}

	public static AppData LoadAppData(string packageName)
	{
		var androidJavaObject = GetAppDataUtilityClass().CallStatic<AndroidJavaObject>("loadAppData", AndroidNativePlugin.GetCurrentActivity(), packageName);
		return AppData.FromAndroidJavaObject(androidJavaObject);
	}

	public static AppData[] LoadAppDataArray(string[] packageNames)
	{
		// The cast to object makes the string array a single Java argument instead of having it
		// spread into the params list. Each returned object is converted in order.
		var androidJavaObjectArray = GetAppDataUtilityClass().CallStatic<AndroidJavaObject[]>("loadAppDataArray", AndroidNativePlugin.GetCurrentActivity(), (object)packageNames);
		return androidJavaObjectArray.Select(AppData.FromAndroidJavaObject).ToArray();
	}

	public static AppSize LoadAppSize(string packageName)
	{
		var androidJavaObject = GetAppDataUtilityClass().CallStatic<AndroidJavaObject>("loadAppSize", AndroidNativePlugin.GetCurrentActivity(), packageName);
		return AppSize.FromAndroidJavaObject(androidJavaObject);
	}

	static AndroidJavaClass GetAppDataUtilityClass()
	{
		return new AndroidJavaClass("jp.co.example.stats_util.appdata.AppDataUtility");
	}
}
