/*
 * Times how long one object stays focused, using the realtime clock, and reports focus, strike and
 * pass events to the manager it was created with. ObjectFocused sets the start point that every
 * other method measures from, and each defocus adds the finished span to the running total.
 */
using UnityEngine;
using log4net;

public class AnalyticsTracker
{
    private float timeElapsed;
    private float lastFocused;
    private AnalyticsManager manager;
    public string ObjectId;

    public AnalyticsTracker(AnalyticsManager aManager)
    {
        manager = aManager;
        timeElapsed = 0f;
    }

    public void ObjectFocused()
    {
        lastFocused = Time.realtimeSinceStartup;
    }

    public void ObjectDefocused()
    {
        manager.PublishEvent("ObjectFocused", ObjectId, 0, TimeFocused(), TimeElapsedTotal());
        timeElapsed += TimeFocused();
    }

    public void StrikeOccurred()
    {
        manager.PublishEvent("ObjectStrike", ObjectId, 0, TimeFocused(), TimeElapsedTotal());
    }

    public void PassOccurred()
    {
        manager.PublishEvent("ObjectPass", ObjectId, 0, TimeFocused(), TimeElapsedTotal());
    }

    /// <summary>
    /// Adds the current span to earlier ones: 12 seconds accumulated plus 3 seconds now gives 15.
    /// </summary>
    public float TimeElapsedTotal()
    {
        return timeElapsed + TimeFocused();
    }

    public float TimeFocused()
    {
        return Time.realtimeSinceStartup - lastFocused;
    }
}
