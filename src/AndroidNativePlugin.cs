/*
 * Reaches the running Android activity through the static currentActivity field of Unity's player
 * class, creating a new Java class handle on every call.
 */
using UnityEngine;

public static class AndroidNativePlugin
{
	public static AndroidJavaClass GetNativePlayer()
	{
		return new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	}

	public static AndroidJavaObject GetCurrentActivity()
	{
		return GetNativePlayer().GetStatic<AndroidJavaObject>("currentActivity");
	}
}
