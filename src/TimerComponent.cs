using UnityEngine;

using TMPro;

using Assets.Scripts.Missions;

/// <summary>
/// The bomb's countdown. It sits in a module slot but is never solved. Once started it counts the
/// bomb's time down, shows it as "MM:SS", raises TimerTick on each whole second and makes the bomb
/// detonate at 0.
/// </summary>
public class TimerComponent : BombComponent
{
    public delegate void TimerTickEvent(int elapsed, int remaining);

    public TextMeshPro text;
    public Renderer LightGlow;
    public StrikeIndicator StrikeIndicator;

    public TimerTickEvent TimerTick;

    protected bool isRunning;
    protected float timeRemaining;
    protected int lastTickSecond;

    public float TimeRemaining
    {
        get { return timeRemaining; }
        set
        {
            timeRemaining = value;
            UpdateDisplay();
        }
    }

    /// <summary>
    /// Bomb seconds gone since the start of the countdown.
    /// </summary>
    public float TimeElapsed
    {
        get { return Bomb.TotalTime - timeRemaining; }
    }

    protected override void Awake()
    {
        base.Awake();
        ComponentType = ComponentTypeEnum.Timer;
        IsSolvable = false;
    }

    /// <summary>
    /// Bomb seconds per real second: a quarter faster for each of the bomb's strikes.
    /// </summary>
    public float GetRate()
    {
        return 1f + 0.25f * Bomb.NumStrikes;
    }

    public void StartTimer()
    {
        isRunning = true;
    }

    public void StopTimer()
    {
        isRunning = false;
    }

    protected void Update()
    {
        if (!isRunning)
        {
            return;
        }

        timeRemaining = Mathf.Max(0f, timeRemaining - Time.deltaTime * GetRate());
        UpdateDisplay();

        // One tick per whole second passed, even when a long frame passes several.
        int elapsedSeconds = Mathf.FloorToInt(TimeElapsed);
        while (lastTickSecond < elapsedSeconds)
        {
            lastTickSecond++;
            if (TimerTick != null)
            {
                TimerTick(lastTickSecond, Mathf.Max(0, Mathf.CeilToInt(Bomb.TotalTime - lastTickSecond)));
            }
        }

        if (timeRemaining <= 0f)
        {
            StopTimer();
            Bomb.OnTimerExpired();
        }
    }

    protected void UpdateDisplay()
    {
        int seconds = Mathf.FloorToInt(timeRemaining);
        text.text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }
}
