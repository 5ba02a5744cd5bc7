/*
 * Parses a running-process log entry, made of a timestamp string and a JSON array of package
 * names, at construction. Its factory reads both strings from an Android Java object through
 * getTimeStamp and getValue.
 */
using System;
using System.Collections.Generic;

public class RunningAppProcessLogData
{

	public RunningAppProcessLogData (string timeStamp,string value)
	{
		TimeStamp = DateTime.Parse(timeStamp);
		Value = value;
		PackageNames = LitJson.JsonMapper.ToObject<List<string>>(Value);
	}

	public DateTime TimeStamp{ get; private set;}
	public string Value{ get; private set;}
	public List<string> PackageNames{ get; private set;}

    public override String ToString()
    {
		return string.Format("{0} {1}",TimeStamp, Value);
    }

	public static RunningAppProcessLogData FromAndroidJavaObject(UnityEngine.AndroidJavaObject androidJavaObject)
	{
		return new RunningAppProcessLogData(androidJavaObject.Call<string>("getTimeStamp"), androidJavaObject.Call<string>("getValue"));
	}
}
