/*
 * Parses a network usage log entry, made of a timestamp string and a JSON array of [package name,
 * received bytes, transmitted bytes] triples, into a dictionary from package name to NetworkData.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class NetworkUsagesLogData
{
	public NetworkUsagesLogData (string timeStamp,string value)
	{
		TimeStamp = DateTime.Parse(timeStamp);
		Value = value;
        // Each triple needs at least three items, with int values at positions 1 and 2, and a
        // repeated package name makes ToDictionary throw.
        NetworkUsags = LitJson.JsonMapper.ToObject<List<LitJson.JsonData>>(value).ToDictionary(it => (string)it[0], it =>
            {
                var data = new NetworkData();
                data.RxBytes = (int)it[1];
                data.TxBytes = (int)it[2];
                return data;
            });
	}

	public DateTime TimeStamp{ get; private set;}
	public string Value{ get; private set;}
	public Dictionary<string,NetworkData> NetworkUsags{ get; private set;}

    public override String ToString()
    {
        return string.Format("{0} {1}",TimeStamp, Value);
    }

	public static NetworkUsagesLogData FromAndroidJavaObject(UnityEngine.AndroidJavaObject androidJavaObject)
	{
		return new NetworkUsagesLogData(androidJavaObject.Call<string>("getTimeStamp"), androidJavaObject.Call<string>("getValue"));
	}
}
