// Stand-in for the phone: the Java classes the scripts reach through AndroidJavaClass, under the
// names they use. The installed apps, their figures and the install logs come from the device file
// (the setting GAME_DEVICE, by default device.json beside the program); what the phone would
// store (activation, registration, usage access, logging) is kept in phone.json in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Android
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public string Name { get; private set; }

        public JavaClassAttribute(string name) { Name = name; }
    }

    /// <summary>The device file and the phone's own stored values.</summary>
    public static class Device
    {
        public static string DeviceFile = Environment.GetEnvironmentVariable("GAME_DEVICE") ?? Path.Combine(AppContext.BaseDirectory, "device.json");

        internal static JsonObject Read() { return JsonNode.Parse(File.ReadAllText(DeviceFile)).AsObject(); }

        internal static IEnumerable<JsonObject> Apps() { return Read()["apps"].AsArray().Select(a => a.AsObject()); }

        internal static JsonObject App(string packageName)
        {
            var app = Apps().FirstOrDefault(a => (string)a["packageName"] == packageName);
            if (app == null) throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + packageName);
            return app;
        }

        static string StateFile { get { return Path.Combine(Application.persistentDataPath, "phone.json"); } }

        internal static JsonObject State()
        {
            return File.Exists(StateFile) ? JsonNode.Parse(File.ReadAllText(StateFile)).AsObject() : new JsonObject();
        }

        internal static void Put(string key, JsonNode value)
        {
            var state = State();
            state[key] = value;
            File.WriteAllText(StateFile, state.ToJsonString());
        }

        internal static void Print(string line) { Host.Print("[phone] " + line); }
    }

    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static Activity currentActivity { get { return new Activity(); } }
    }

    public class Activity
    {
        public Activity getApplicationContext() { return this; }

        public PackageManager getPackageManager() { return new PackageManager(); }

        public void startActivity(Intent intent) { Device.Print("start activity " + intent); }
    }

    public class PackageManager
    {
        public object getApplicationInfo(string packageName, int flags) { return Device.App(packageName); }
    }

    [JavaClass("android.content.Intent")]
    public class Intent
    {
        readonly List<string> parts = new List<string>();

        public Intent setAction(string action) { parts.Add("action=" + action); return this; }
        public Intent setPackage(string packageName) { parts.Add("package=" + packageName); return this; }
        public Intent setType(string type) { parts.Add("type=" + type); return this; }
        public Intent putExtra(string name, object value) { parts.Add(name + "=" + (value is Intent ? "(intent)" : value)); return this; }

        public static Intent createChooser(Intent target, string title)
        {
            var chooser = new Intent().setAction("android.intent.action.CHOOSER");
            chooser.parts.Add("target={" + target + "}");
            return chooser;
        }

        public override string ToString() { return string.Join(", ", parts); }
    }

    [JavaClass("android.net.Uri")]
    public class Uri
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri fromFile(JavaFile file) { return new Uri("file://" + file.Path); }

        public override string ToString() { return text; }
    }

    [JavaClass("java.io.File")]
    public class JavaFile
    {
        public string Path { get; private set; }

        public JavaFile(string path) { Path = path; }
    }

    public class AppInfo
    {
        readonly JsonObject app;

        internal AppInfo(JsonObject app) { this.app = app; }

        public string getPackageName() { return (string)app["packageName"]; }
        public string getApplicationName() { return (string)app["applicationName"]; }
        public byte[] getIconBytes() { return Texture2D.BlankPng; }
        /// <summary>The device file gives the time, or how many days ago the app was installed.</summary>
        public string getFirstInstallTime()
        {
            var daysAgo = app["firstInstallDaysAgo"];
            return daysAgo != null ? DateTime.Now.AddDays(-(double)daysAgo).ToString("yyyy-MM-dd HH:mm:ss") : (string)app["firstInstallTime"];
        }
        public bool isPreinstalled() { return (bool)app["preinstalled"]; }
        public long getCodeSize() { return (long)app["codeSize"]; }
        public long getDataSize() { return (long)app["dataSize"]; }
        public long getCacheSize() { return (long)app["cacheSize"]; }
    }

    public class LogEntry
    {
        readonly JsonObject entry;

        internal LogEntry(JsonObject entry) { this.entry = entry; }

        public string getTimeStamp() { return (string)entry["timeStamp"]; }
        public string getValue() { return entry["value"].ToJsonString(); }
    }

    [JavaClass("jp.co.example.stats_util.appdata.AppDataUtility")]
    public static class AppDataUtility
    {
        public static string[] loadPackageNames(Activity activity) { return Device.Apps().Select(a => (string)a["packageName"]).ToArray(); }

        public static AppInfo loadAppData(Activity activity, string packageName) { return new AppInfo(Device.App(packageName)); }

        public static AppInfo[] loadAppDataArray(Activity activity, string[] packageNames) { return packageNames.Select(p => loadAppData(activity, p)).ToArray(); }

        public static AppInfo loadAppSize(Activity activity, string packageName) { return loadAppData(activity, packageName); }
    }

    [JavaClass("jp.co.fuller.stats_util.logdata.LogDataUtility")]
    public static class LogDataUtility
    {
        public static void startLoggingService(Activity activity)
        {
            Device.Put("logging", true);
            Device.Print("logging service started");
        }

        public static LogEntry[] loadInstallApplicationsArray(Activity activity) { return Log("installLog"); }

        public static LogEntry[] loadUninstallApplicationsArray(Activity activity) { return Log("uninstallLog"); }

        static LogEntry[] Log(string name) { return Device.Read()[name].AsArray().Select(e => new LogEntry(e.AsObject())).ToArray(); }

        public static int getLaunchCount(Activity activity, string packageName) { return (int)Device.App(packageName)["launchCount"]; }

        public static int getCpuUsageValue(Activity activity, string packageName) { return (int)Device.App(packageName)["cpuUsage"]; }

        public static int[] getNetworkUsageValue(Activity activity, string packageName)
        {
            var app = Device.App(packageName);
            return new[] { (int)app["rxBytes"], (int)app["txBytes"] };
        }

        public static bool isNeedPermissionActivate(Activity activity)
        {
            var granted = Device.State()["usageAccess"] ?? Device.Read()["usageAccessGranted"];
            return !(bool)granted;
        }

        /// <summary>The user grants usage access in the settings screen this opens.</summary>
        public static void startUsageAccessSettingsActivity(Activity activity)
        {
            Device.Print("usage access settings opened; access granted");
            Device.Put("usageAccess", true);
        }
    }

    [JavaClass("jp.co.fuller.stats_util.logdata.RegisterUtility")]
    public static class RegisterUtility
    {
        public static void activate(Activity activity) { Device.Put("activated", true); }

        public static bool hasActivated(Activity activity) { return (bool?)Device.State()["activated"] ?? false; }

        public static void registerUser(Activity activity, int birthYear, int sex)
        {
            Device.Put("birthYear", birthYear);
            Device.Put("sex", sex);
        }

        public static bool hasRegisteredUser(Activity activity) { return Device.State()["birthYear"] != null; }

        public static int getSex(Activity activity) { return (int?)Device.State()["sex"] ?? -1; }

        public static int getBirthYear(Activity activity) { return (int?)Device.State()["birthYear"] ?? 0; }
    }
}
