/*
 * Holds one installed app's package name, label, icon, first-install time and pre-install flag,
 * built from a Java object by FromAndroidJavaObject. The install time is kept as the string the
 * Java side returned and is parsed only when FirstInstallTime is read.
 */
using System;

using UnityEngine;

[Serializable]
public class AppData
{
	[SerializeField] Sprite icon;
	[SerializeField] string packageName;
	[SerializeField] string applicationName;
	[SerializeField] string firstInstallTime;
	[SerializeField] bool isPreInstalled;

	public AppData(string packageName, string applicationName, Sprite icon, string firstInstallTime, bool isPreInstalled)
	{
		this.packageName = packageName;
		this.applicationName = applicationName;
		this.icon = icon;
		this.firstInstallTime = firstInstallTime;
		this.isPreInstalled = isPreInstalled;
	}

	public Sprite Icon { get { return icon; } }

	public string PackageName { get { return packageName; } }

	public string ApplicationName { get { return applicationName; } }

	/// <summary>
	/// DateTime.Parse runs on every read and throws FormatException if the stored string is not a
	/// recognised date.
	/// </summary>
	public DateTime FirstInstallTime { get { return DateTime.Parse(firstInstallTime); } }

	public bool IsPreInstalled { get { return isPreInstalled; } }

	public static AppData FromAndroidJavaObject(AndroidJavaObject androidJavaObject)
	{
		var packageName = androidJavaObject.Call<string>("getPackageName");
		var applicationName = androidJavaObject.Call<string>("getApplicationName");
		var icon = ToSprite(androidJavaObject.Call<byte[]>("getIconBytes"));
		var firstInstallTime = androidJavaObject.Call<string>("getFirstInstallTime");
		var isPreInstalled = androidJavaObject.Call<bool>("isPreinstalled");

		return new AppData(packageName, applicationName, icon, firstInstallTime, isPreInstalled);
	}

	static Sprite ToSprite(byte[] iconBytes)
	{
		// LoadImage replaces the 128x128 starting size with the decoded image's own size, and the
		// sprite covers the whole texture with its pivot at the bottom-left corner.
		var texture2D = new Texture2D(128, 128);
		texture2D.LoadImage(iconBytes);
		return Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.zero);
	}
}
