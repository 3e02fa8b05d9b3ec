using System.Collections.Generic;

using UnityEngine;

using DarkTonic.MasterAudio;
using log4net;

using Assets.Scripts.Records;
using Events;

/// <summary>
/// The bomb case: its faces, the modules placed on them and the round's strikes. Strikes and passes
/// reach it from the modules (OnStrike/OnPass); it ends the round by detonating (strike limit or
/// time) or by being defused (every solvable module solved).
/// </summary>
public class Bomb : MonoBehaviour
{
    protected static readonly ILog logger = LogManager.GetLogger(typeof(Bomb));

    public List<BombFace> Faces;
    public List<GameObject> WidgetAreas;

    // Modules are parented to this and it carries the bomb's scale.
    public Transform visualTransform;

    public List<BombComponent> BombComponents = new List<BombComponent>();

    public WidgetManager WidgetManager { get; set; }
    public StrikeIndicator StrikeIndicator { get; set; }

    public int Seed { get; set; }
    public int NumStrikes { get; protected set; }
    public int NumStrikesToLose { get; set; }
    public float TotalTime { get; protected set; }
    public bool HasDetonated { get; protected set; }

    protected bool isDefused;
    protected Vector3 spawnPoint;
    protected TimerComponent timer;

    public void SetSpawnPoint(Vector3 position)
    {
        spawnPoint = position;
    }

    public void SetTotalTime(float seconds)
    {
        TotalTime = seconds;
        GetTimer().TimeRemaining = seconds;
    }

    public TimerComponent GetTimer()
    {
        if (timer == null)
        {
            foreach (BombComponent component in BombComponents)
            {
                if (component is TimerComponent)
                {
                    timer = (TimerComponent)component;
                    break;
                }
            }
        }
        return timer;
    }

    public void ActivateComponents()
    {
        foreach (BombComponent component in BombComponents)
        {
            component.Activate();
        }
    }

    public int GetSolvableComponentCount()
    {
        int count = 0;
        foreach (BombComponent component in BombComponents)
        {
            if (component.IsSolvable)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// True when no solvable module is left unsolved; needy modules, the timer and empty slots do
    /// not count.
    /// </summary>
    public bool IsSolved()
    {
        foreach (BombComponent component in BombComponents)
        {
            if (component.IsSolvable && !component.IsSolved)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A module's strike. Returns true when it was the final strike, which detonates the bomb.
    /// </summary>
    public bool OnStrike(BombComponent source)
    {
        // Once the round is over (a module still finishing an animation, say) strikes change
        // nothing.
        if (HasDetonated || isDefused)
        {
            return false;
        }

        NumStrikes++;
        logger.InfoFormat("Strike from {0}: {1} of {2}", source.GetType().Name, NumStrikes, NumStrikesToLose);
        MasterAudio.PlaySoundAndForget("strike");

        if (StrikeIndicator != null)
        {
            StrikeIndicator.StrikeCount = NumStrikes;
        }

        if (NumStrikes >= NumStrikesToLose)
        {
            Detonate(GameResultEnum.ExplodedDueToStrikes);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A module's pass. Returns true when no solvable module is left unsolved, which defuses the
    /// bomb.
    /// </summary>
    public bool OnPass(BombComponent source)
    {
        if (HasDetonated || isDefused)
        {
            return false;
        }

        if (IsSolved())
        {
            isDefused = true;
            logger.Info("Bomb defused");
            GetTimer().StopTimer();

            if (BombEvents.OnBombSolved != null)
            {
                BombEvents.OnBombSolved();
            }
            SceneManager.Instance.GameplayState.OnWin();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called by the timer when it reaches 0.
    /// </summary>
    public void OnTimerExpired()
    {
        if (HasDetonated || isDefused)
        {
            return;
        }
        Detonate(GameResultEnum.ExplodedDueToTime);
    }

    protected void Detonate(GameResultEnum cause)
    {
        HasDetonated = true;
        logger.InfoFormat("Bomb detonated: {0}", cause);

        TimerComponent timerComponent = GetTimer();
        timerComponent.StopTimer();

        // The result is recorded before the gameplay state hears of it, since the exploded page
        // reads the cause from the record.
        RecordManager.Instance.SetResult(cause, timerComponent.TimeElapsed, SceneManager.Instance.GameplayState.GetElapsedRealTime());

        if (BombEvents.OnBombDetonated != null)
        {
            BombEvents.OnBombDetonated();
        }
        SceneManager.Instance.GameplayState.OnDetonate();
    }
}
