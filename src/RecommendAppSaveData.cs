/*
 * Caches a list of recommended app info in PlayerPrefs as JSON, together with the time it was
 * saved. The cache counts as valid only on the same local calendar day. Callers check
 * HasValidRecommendAppInfoList before reading with GetRecommendAppInfoList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using LitJson;

public static class RecommendAppSaveData
{
	const string KeyRecommendAppInfoList = "KeyRecommendAppInfoList";
	const string KeyRecommendAppInfoListSavedAt = "KeyRecommendAppInfoListSavedAt";

	public static bool HasValidRecommendAppInfoList()
	{
		var hasLocalData = PlayerPrefs.HasKey(KeyRecommendAppInfoList);
		if (!hasLocalData)
		{
			return false;
		}

		var savedAt = GetSavedAt();
		return IsValidSavedAt(savedAt);
	}

	public static void PutRecommendAppInfoList(List<GooglePlayAppInfo> recommendAppInfoList)
	{
		var json = JsonMapper.ToJson(recommendAppInfoList);
		PlayerPrefs.SetString(KeyRecommendAppInfoList, json);

		PutSavedAt(DateTime.Now);
	}

	public static List<GooglePlayAppInfo> GetRecommendAppInfoList()
	{
		var json = PlayerPrefs.GetString(KeyRecommendAppInfoList);
		// Each element is read back as raw JsonData and rebuilt through
		// GooglePlayAppInfo.FromJsonData.
		return JsonMapper.ToObject<List<JsonData>>(json).Select(it => GooglePlayAppInfo.FromJsonData(it)).ToList();
	}

	static DateTime GetSavedAt()
	{
		return PlayerPrefsEx.GetDateTime(KeyRecommendAppInfoListSavedAt);
	}

	static void PutSavedAt(DateTime savedAt)
	{
		PlayerPrefsEx.SaveDateTime(KeyRecommendAppInfoListSavedAt, savedAt);
	}

	static bool IsValidSavedAt(DateTime savedAt)
	{
		// Compares dates only, so data saved at 23:59 and checked at 00:01 the next day is
		// invalid, however short the gap.
		return DateTime.Now.Date == savedAt.Date;
	}
}
