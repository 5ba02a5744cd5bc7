// Stand-in for the Google Analytics V3 plug-in: the tracker a scene holds prints each hit with its
// category, action, label, value or screen and its custom dimensions.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class HitBuilder<T> where T : HitBuilder<T>
{
    readonly SortedDictionary<int, string> customDimensions = new SortedDictionary<int, string>();

    public T SetCustomDimension(int dimensionNumber, string value)
    {
        customDimensions[dimensionNumber] = value;
        return (T)this;
    }

    internal string Dimensions()
    {
        return string.Join(" ", customDimensions.Select(d => "cd" + d.Key + "=" + d.Value));
    }
}

public class EventHitBuilder : HitBuilder<EventHitBuilder>
{
    internal string category, action, label;
    internal long? value;

    public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
    public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
    public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }
    public EventHitBuilder SetEventValue(long eventValue) { value = eventValue; return this; }
}

public class AppViewHitBuilder : HitBuilder<AppViewHitBuilder>
{
    internal string screenName;

    public AppViewHitBuilder SetScreenName(string screenName) { this.screenName = screenName; return this; }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
    static GoogleAnalyticsV3 instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>The tracker of the scene, or null when none is there.</summary>
    public static GoogleAnalyticsV3 getInstance()
    {
        return instance != null ? instance : null;
    }

    /// <summary>
    /// Only prints the hit, as LogScreen does; the real plug-in sends its hits to Google Analytics.
    /// </summary>
    public void LogEvent(EventHitBuilder builder)
    {
        Host.Print(string.Format("[analytics] event {0}/{1}{2}{3} {4}", builder.category, builder.action,
            builder.label != null ? " label=" + builder.label : "", builder.value != null ? " value=" + builder.value : "", builder.Dimensions()));
    }

    public void LogScreen(AppViewHitBuilder builder)
    {
        Host.Print(string.Format("[analytics] screen {0} {1}", builder.screenName, builder.Dimensions()));
    }
}
