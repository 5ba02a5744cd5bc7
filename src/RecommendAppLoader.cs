/*
 * Fetches recommended apps once and caches them. A request posts the user's sex, age bracket and
 * installed package names as JSON and reads back a list of package names. Those names are resolved
 * through GooglePlayAppInfoManager, and the result is saved in RecommendAppSaveData. Callers poll
 * HasFinished, which reads that saved list, and HasErrored, while isLoading blocks overlapping
 * requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using LitJson;
using UniRx;

public class RecommendAppLoader : MonoBehaviour {
    const string RecommendAppUrl = "https://recommend-api.example/1/recommendations.json";

    bool isLoading;

    public bool HasFinished {
        get {
            // Finished means valid saved data exists, not that this instance's request completed.
            return RecommendAppSaveData.HasValidRecommendAppInfoList();
        }
    }

    /// <summary>
    /// Set by any failed step; nothing in this class clears it.
    /// </summary>
    public bool HasErrored {
        get;
        private set;
    }

    public void StartLoadRecommendApp(Sex sex, int age)
    {
        if (isLoading) {
            return;
        }
        // A valid saved list makes a new request unnecessary, so nothing starts.
        if (RecommendAppSaveData.HasValidRecommendAppInfoList()) {
            return;
        }

        StartCoroutine(LoadRecommendAppCoroutine(sex, age));
    }

    IEnumerator LoadRecommendAppCoroutine(Sex sex, int age)
    {
        isLoading = true;

        // Asks for at most 16 recommendations.
        var www = CreateRecommendAppWwwOperator(SexToString(sex), AgeToString(age), 16, GetPackageNames());
        yield return www;

        // A network failure ends the load with HasErrored set, and releases isLoading so a later
        // call can start again.
        if (www.error != null) {
            Debug.LogError(www.error);
            HasErrored = true;
            isLoading = false;
            yield break;
        }

        List<string> recommendAppPackageNames;
        // A body that does not map to ResponsePackages is handled the same way as a network
        // failure.
        try {
            var recommendResponse = JsonMapper.ToObject<ResponsePackages>(www.text);
            recommendAppPackageNames = recommendResponse.items.ToList();
        }
        catch (Exception e) {
            Debug.LogError(e.Message);
            HasErrored = true;
            isLoading = false;
            yield break;
        }

        // GooglePlayAppInfoをストレージからロードしてなければサーバーにリクエスト
        yield return GooglePlayAppInfoManager.LoadGooglePlayAppInfoManager(recommendAppPackageNames).StartAsCoroutine(
            result => 
            {
                // Success saves the list, which turns HasFinished true for pollers.
                isLoading = false;
                RecommendAppSaveData.PutRecommendAppInfoList(result.ToList());
            },
            exception => 
            {
                isLoading = false;
                HasErrored = true;
            });

    }


    WWW CreateRecommendAppWwwOperator(string sex, string age, int limit, List<string> packageNames)
    {
        var data = new Data
        {
            sex = sex, age = age, package_names = packageNames, limit = limit
        };
        var headers = new Hashtable
        {
            { "Content-Type", "application/json; charset=UTF-8" }
        };

        var jsonString = JsonMapper.ToJson(data);
        var jsonBytes = System.Text.Encoding.Default.GetBytes(jsonString);
        // Supplying a body makes WWW send a POST with these headers.
        return new WWW(RecommendAppUrl, jsonBytes, headers);
    }


    string SexToString(Sex sex)
    {
        return sex == Sex.Male ? "male" : "female";
    }

    string AgeToString(int age)
    {
        // Ten-year brackets by upper bound: 19 gives "10", 35 gives "30", and 60 or more gives
        // "over50".
        if (age <= 19) {
            return "10";
        }
        else if (age <= 29)
        {
            return "20";
        }
        else if (age <= 39)
        {
            return "30";
        }
        else if (age <= 49)
        {
            return "40";
        }
        else if (age <= 59)
        {
            return "50";
        }
        else
        {
            return "over50";
        }

    }

    List<string> GetPackageNames()
    {
        return AppDataUtility.LoadPackageNames().ToList();
    }
}

/// <summary>
/// Request body; LitJson writes public fields under their own names, so these names become the JSON
/// keys.
/// </summary>
class Data
{
    public string sex;
    public string age;
    public List<string> package_names = null;
    public int limit;
}
