/*
 * Sends analytics hits through the GoogleAnalyticsV3 tracker. The three LogEvent overloads build
 * an event with a category and an action, plus a label and a value where given. Screen builds an
 * app-view hit with a screen name. Each method fetches the tracker instance on every call; when
 * none is available it prints the same fields to the Unity console and sends nothing. When a
 * Player is given, its stats are attached as custom dimensions through the builder extensions
 * before the hit is sent.
 */
using UnityEngine;

public static class AnalyticsWrapper
{
    public static void LogEvent (string eventCategory, string eventAction, Player player)
    {
        var tracker = GoogleAnalyticsV3.getInstance ();
        // A null instance falls back to a multi-line console entry such as
        // "event\ncategory:Main\naction:RectangleAd", so the call is still visible without a
        // tracker.
        if (tracker == null) {
            Debug.Log (string.Format ("event\ncategory:{0}\naction:{1}", eventCategory, eventAction));
            return;
        }

        var builder = new EventHitBuilder ()
            .SetEventCategory (eventCategory)
                .SetEventAction (eventAction);

        // A null player still sends the hit, only without the player custom dimensions.
        if (player != null) {
            builder.SetCustomDimensionWithPlayer (player);
        }

        tracker.LogEvent (builder);
    }

    public static void LogEvent (string eventCategory, string eventAction, string eventLabel, Player player)
    {
        var tracker = GoogleAnalyticsV3.getInstance ();
        if (tracker == null) {
            Debug.Log (string.Format ("event\ncategory:{0}\naction:{1}\nlabel:{2}", eventCategory, eventAction, eventLabel));
            return;
        }

        var builder = new EventHitBuilder ()
            .SetEventCategory (eventCategory)
                .SetEventAction (eventAction)
                .SetEventLabel (eventLabel);

        if (player != null) {
            builder.SetCustomDimensionWithPlayer (player);
        }

        tracker.LogEvent (builder);
    }

    public static void LogEvent (string eventCategory, string eventAction, string eventLabel, long value, Player player)
    {
        var tracker = GoogleAnalyticsV3.getInstance ();
        if (tracker == null) {
            // The long value appears in the fallback console entry as its decimal text.
            Debug.Log (string.Format ("event\ncategory:{0}\naction:{1}\nlabel:{2}\nvalue:{3}", eventCategory, eventAction, eventLabel, value));
            return;
        }

        var builder = new EventHitBuilder ()
            .SetEventCategory (eventCategory)
                .SetEventAction (eventAction)
                .SetEventLabel (eventLabel)
                .SetEventValue (value);

        if (player != null) {
            builder.SetCustomDimensionWithPlayer (player);
        }

        tracker.LogEvent (builder);
    }

    public static void Screen (string title, Player player)
    {
        GoogleAnalyticsV3 tracker = GoogleAnalyticsV3.getInstance ();
        if (tracker == null) {
            Debug.Log (string.Format ("screen:{0}", title));
            return;
        }
        AppViewHitBuilder builder = new AppViewHitBuilder ().SetScreenName (title);
        if (player != null) {
            builder.SetCustomDimensionWithPlayer (player);
        }
        tracker.LogScreen (builder);
    }
}
