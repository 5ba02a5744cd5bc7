/*
 * Stores an app's code, data and cache sizes as reported by a Java object. FromAndroidJavaObject
 * reads the three getters, and the values are fixed after construction.
 */
using System;

using UnityEngine;

[Serializable]
public class AppSize
{
	/// <summary>
	/// These fields are serialized by Unity, and the properties below expose them read-only.
	/// </summary>
	[SerializeField] long codeSize;
	[SerializeField] long dataSize;
	[SerializeField] long cacheSize;

	public long CodeSize { get { return codeSize; } }
	public long DataSize { get { return dataSize; } }
	public long CacheSize { get { return cacheSize; } }

	public AppSize(long codeSize, long dataSize, long cacheSize)
	{
		this.codeSize = codeSize;
		this.dataSize = dataSize;
		this.cacheSize = cacheSize;
	}

	public static AppSize FromAndroidJavaObject(AndroidJavaObject androidJavaObject)
	{
		var codeSize = androidJavaObject.Call<long>("getCodeSize");
		var dataSize = androidJavaObject.Call<long>("getDataSize");
		var cacheSize = androidJavaObject.Call<long>("getCacheSize");

		return new AppSize(codeSize, dataSize, cacheSize);
	}
}
