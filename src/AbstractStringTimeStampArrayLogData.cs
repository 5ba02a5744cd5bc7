/*
 * Turns install and uninstall log entries read from the Android side into C# objects. Each entry
 * holds a timestamp string and a JSON value that lists pairs of strings, and the base constructor
 * parses both at once. The two subclasses differ only in type. Their FromAndroidJavaObject
 * factories call the Java object's getTimeStamp and getValue and pass the two strings to that
 * shared constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PackageNameTimeStamp
{
    public PackageNameTimeStamp(String packageName,String timeStamp)
    {
        PackageName = packageName;
        TimeStamp = DateTime.Parse(timeStamp);
    }

    public DateTime TimeStamp{ get; private set;}

    public String PackageName{ get; private set;}
}

public class UninstallApplicationsLogData:AbstractStringTimeStampArrayLogData
{
    public UninstallApplicationsLogData(String timeStamp,String value):base(timeStamp,value)
    {
    }

    public static UninstallApplicationsLogData FromAndroidJavaObject(UnityEngine.AndroidJavaObject androidJavaObject)
    {
        return new UninstallApplicationsLogData(androidJavaObject.Call<string>("getTimeStamp"), androidJavaObject.Call<string>("getValue"));
    }
}

public class InstallApplicationsLogData:AbstractStringTimeStampArrayLogData
{
    public InstallApplicationsLogData(String timeStamp,String value):base(timeStamp,value)
    {
    }

    public static InstallApplicationsLogData FromAndroidJavaObject(UnityEngine.AndroidJavaObject androidJavaObject)
    {
        return new InstallApplicationsLogData(androidJavaObject.Call<string>("getTimeStamp"), androidJavaObject.Call<string>("getValue"));
    }
}


public abstract class AbstractStringTimeStampArrayLogData
{
    public AbstractStringTimeStampArrayLogData(String timeStamp,String value)
    {
        TimeStamp = DateTime.Parse(timeStamp);
        Value = value;
        // Each inner array is read as [package name, timestamp] and needs at least two strings. A
        // shorter array throws while indexing, and a timestamp that DateTime.Parse rejects throws
        // in the PackageNameTimeStamp constructor.
        Elements = LitJson.JsonMapper.ToObject<List<List<String>>>(Value).Select(list=>new PackageNameTimeStamp(list[0],list[1])).ToList();
    }

    public DateTime TimeStamp{ get; private set;}
    public String Value{ get; private set;}

    /// <summary>
    /// パッケージ名、タイムスタンプ
    /// </summary>
    public List<PackageNameTimeStamp> Elements{ get; private set;}

    public override String ToString()
    {
        return string.Format("{0} {1}",TimeStamp, Value);
    }
}
