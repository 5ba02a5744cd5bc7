/*
 * Maps a JSON app-details response into plain objects. AppDetailList holds the response's items
 * array as raw LitJson nodes, and LoadItems passes each node through FromJsonData.
 * ResponsePackages only carries a list of strings. GooglePlayAppInfo's property names are the JSON
 * keys themselves, so JsonMapper.ToJson writes them back under the same keys that FromJsonData
 * reads.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

internal class AppDetailList
{
    public List<JsonData> items;

    public List<GooglePlayAppInfo> LoadItems()
    {
        // ToList forces every item to be converted at once, so a malformed item throws during this
        // call rather than later.
        return items.Select(GooglePlayAppInfo.FromJsonData).ToList();
    }
}

internal class ResponsePackages
{
    public List<string> items;
}

public class GooglePlayAppInfo
{
    public string category { get; set; }
    public string icon_url { get; set; }
    public string name { get; set; }
    public string package_name { get; set; }
    public int rating_count { get; set; }
    public double rating_value { get; set; }
    public long total_downloads_lower { get; set; }
    public long total_downloads_upper { get; set; }

    /// <summary>
    /// The four numeric fields fall back to 0 and the four string fields to null when the key's
    /// value is null.
    /// </summary>
    public static GooglePlayAppInfo FromJsonData(JsonData jsonData)
    {
        // Each value is turned back into text and reparsed. A number sent as a JSON string
        // therefore parses the same as a bare JSON number. Text that is not numeric throws
        // FormatException. Example: "rating_count": "42" and "rating_count": 42 both give 42.
        int rating_count = jsonData["rating_count"] != null ? int.Parse(jsonData["rating_count"].ToString()) : 0;
        double rating_value = jsonData["rating_value"] != null ? double.Parse(jsonData["rating_value"].ToString()) : 0;
        long total_downloads_lower = jsonData["total_downloads_lower"] != null
            ? long.Parse(jsonData["total_downloads_lower"].ToString())
            : 0;
        long total_downloads_upper = jsonData["total_downloads_upper"] != null
            ? long.Parse(jsonData["total_downloads_upper"].ToString())
            : 0;
        return new GooglePlayAppInfo
        {
            category = jsonData["category"] != null ? jsonData["category"].ToString() : null,
            icon_url = jsonData["icon_url"] != null ? jsonData["icon_url"].ToString() : null,
            name = jsonData["name"] != null ? jsonData["name"].ToString() : null,
            package_name = jsonData["package_name"] != null ? jsonData["package_name"].ToString() : null,
            rating_count = rating_count,
            rating_value = rating_value,
            total_downloads_lower = total_downloads_lower,
            total_downloads_upper = total_downloads_upper
        };
    }
}
