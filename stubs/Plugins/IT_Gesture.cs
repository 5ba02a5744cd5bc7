// Stand-in for the IT_Gesture input plug-in: the static gesture events the scripts listen to. The
// host raises them for typed taps and swipes.
using UnityEngine;

public class SwipeInfo
{
    public Vector2 startPoint;
    public Vector2 endPoint;
    public Vector2 direction;

    public SwipeInfo(Vector2 startPoint, Vector2 endPoint)
    {
        this.startPoint = startPoint;
        this.endPoint = endPoint;
        direction = endPoint - startPoint;
    }
}

public class IT_Gesture
{
    public delegate void ShortTapHandler(Vector2 pos);

    public delegate void SwipeHandler(SwipeInfo sw);

    public static event ShortTapHandler onShortTapE;
    public static event SwipeHandler onSwipingE;
    public static event SwipeHandler onSwipeEndE;

    public static void ShortTap(Vector2 pos)
    {
        if (onShortTapE != null) onShortTapE(pos);
    }

    /// <summary>A finger moving from start to end: onSwipingE at points along the way, then onSwipeEndE.</summary>
    public static void Swipe(Vector2 startPoint, Vector2 endPoint)
    {
        const int steps = 30;
        for (var i = 1; i <= steps; i++)
        {
            if (onSwipingE != null) onSwipingE(new SwipeInfo(startPoint, startPoint + (float)i / steps * (endPoint - startPoint)));
        }
        if (onSwipeEndE != null) onSwipeEndE(new SwipeInfo(startPoint, endPoint));
    }
}
