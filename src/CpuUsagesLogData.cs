/*
 * Parses a CPU usage log entry, made of a timestamp string and a JSON array of [package name,
 * usage] pairs, into a dictionary keyed by package name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CpuUsagesLogData
{
	public CpuUsagesLogData (string timeStamp,string value)
	{
		TimeStamp = DateTime.Parse(timeStamp);
		Value = value;
		// A package name that appears twice makes ToDictionary throw, since keys must be unique.
		CpuUsages = LitJson.JsonMapper.ToObject<List<LitJson.JsonData>>(value).ToDictionary(it => (string)it[0], it =>(int)it[1]);
	}

	public DateTime TimeStamp{ get; private set;}
	public string Value{ get; private set;}
	public Dictionary<string, int> CpuUsages{ get; private set;}

    public override String ToString()
    {
        return string.Format("{0} {1}",TimeStamp, Value);
    }

	public static CpuUsagesLogData FromAndroidJavaObject(UnityEngine.AndroidJavaObject androidJavaObject)
	{
		return new CpuUsagesLogData(androidJavaObject.Call<string>("getTimeStamp"), androidJavaObject.Call<string>("getValue"));
	}
}
