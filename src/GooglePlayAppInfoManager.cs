/*
 * Fetches store details for one or more package names as a UniRx observable. The names are
 * comma-joined into the query URL and fetched with ObservableWWW.Get. The response body is parsed
 * as an AppDetailList whose items become a read-only list of GooglePlayAppInfo. An empty name list
 * returns an observable of an empty collection, and no request is made.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LitJson;
using UniRx;

/// <summary>
/// 暫定的対応のため、インスタンスは汚さない。
/// </summary>
public static class GooglePlayAppInfoManager
{
    const string UrlFormat = "https://apps-api.example/1/apps.json?app_ids={0}";

    public static IObservable<ReadOnlyCollection<GooglePlayAppInfo>> LoadGooglePlayAppInfoManager(string packageName)
    {
        var packageNames = new List<string>();
        packageNames.Add(packageName);
        return LoadGooglePlayAppInfoManager(packageNames);
    }

    public static IObservable<ReadOnlyCollection<GooglePlayAppInfo>> LoadGooglePlayAppInfoManager(
        List<string> packageNames)
    {
        if (!packageNames.Any())
        {
            return Observable.Return(new GooglePlayAppInfo[] { }.ToReadOnlyCollection());
        }

        string url = ToUrl(packageNames);
        // If Convert throws while parsing the body, Select passes the exception to subscribers
        // through OnError.
        return ObservableWWW.Get(url).Select(Convert);
    }

    private static ReadOnlyCollection<GooglePlayAppInfo> Convert(string responseString)
    {
        return JsonMapper.ToObject<AppDetailList>(responseString).LoadItems().ToReadOnlyCollection();
    }

    private static string ToUrl(List<string> packageNames)
    {
        // Example: ["a.b", "c.d"] gives ...apps.json?app_ids=a.b,c.d.
        return string.Format(UrlFormat, string.Join(",", packageNames.ToArray()));
    }
}
