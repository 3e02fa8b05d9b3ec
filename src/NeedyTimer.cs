using UnityEngine;

/// <summary>
/// A needy module's own countdown, shown in whole seconds on its display. It warns once WarnTime
/// seconds are left and expires at 0. NeedyComponent makes one from Prefabs.NeedyTimerPrefab.
/// </summary>
public class NeedyTimer : MonoBehaviour
{
    public delegate void NeedyTimerEvent();

    public SevenSegDisplay Display;
    public float WarnTime = 5f;

    public NeedyTimerEvent OnTimerExpire;
    public NeedyTimerEvent OnTimerWarn;

    public NeedyComponent ParentComponent { get; set; }
    public float TotalTime { get; set; }

    protected float timeRemaining;
    protected bool isRunning;
    protected bool hasWarned;

    public float TimeRemaining
    {
        get { return timeRemaining; }
        set
        {
            timeRemaining = value;
            Display.DisplayValue = Mathf.CeilToInt(timeRemaining);
        }
    }

    /// <summary>
    /// Back to the full time, with the warning armed again.
    /// </summary>
    public void Reset()
    {
        TimeRemaining = TotalTime;
        hasWarned = false;
    }

    public void StartTimer()
    {
        isRunning = true;
        Display.On = true;
    }

    public void StopTimer()
    {
        isRunning = false;
        Display.On = false;
    }

    protected void Update()
    {
        if (!isRunning)
        {
            return;
        }

        TimeRemaining = Mathf.Max(0f, timeRemaining - Time.deltaTime);

        if (!hasWarned && timeRemaining <= WarnTime)
        {
            hasWarned = true;
            if (OnTimerWarn != null)
            {
                OnTimerWarn();
            }
        }

        if (timeRemaining <= 0f)
        {
            StopTimer();
            if (OnTimerExpire != null)
            {
                OnTimerExpire();
            }
        }
    }
}
