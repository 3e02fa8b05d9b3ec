/*
 * Base behaviour for a bomb module. It tracks whether the module is active and solved, and reports
 * strikes and passes in several places: the OnStrike and OnPass delegates, the global
 * BombComponentEvents, and the record, stats, progression and analytics singletons. Subclasses
 * override the empty virtual lifecycle and batch hooks, and call HandleStrike or HandlePass from
 * their own interaction code.
 */
using Assets.Scripts.Records;
using Events;
using Assets.Scripts.Stats;
using Assets.Scripts.Progression;
using Assets.Scripts.Missions;
using UnityEngine;

public class BombComponent : MonoBehaviour
{
    protected static log4net.ILog BombComponentLogger = log4net.LogManager.GetLogger(typeof(BombComponent));

    //Not every component will be solvable, for the purpose of a puzzle that demands attention while active, but it shouldn't be solved until later.
    public bool IsSolvable = true;
    public Bomb Bomb;
    public ComponentTypeEnum ComponentType;

    public StrikeEvent OnStrike;
    public PassEvent OnPass;

    public StatusLightParent StatusLightParent;
    public bool IsActive = false;
    public bool IsSolved = false;

    // Some BombComponents want their element to stay on top of the normal display
    public bool RequiresTimerVisibility = false;

    // Some BombComponents want their element to stay on the deep recessed backing and not sit on top of other elements.
    public bool RequiresDeepBackingGeometry = false;

    /// <summary>
    /// Created lazily by the AnalyticsTracker property, so SceneManager.Instance must exist at the
    /// first access, not when the module is built.
    /// </summary>
    private AnalyticsTracker _analyticsTracker;

    public AnalyticsTracker AnalyticsTracker
    {
        get
        {
            if (_analyticsTracker == null)
            {
                // The tracker is keyed by the concrete subclass's type name, so each module type
                // reports under its own name rather than under BombComponent.
                _analyticsTracker = SceneManager.Instance.AnalyticsManager.CreateTracker(GetType().Name);
            }
            return _analyticsTracker;
        }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        Selectable selectable = GetComponent<Selectable>();
        if (selectable != null)
        {
            selectable.FocusOnInteraction = true;
        }
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
        // Disabling the object stops every coroutine on this behaviour, so any timed sequence a
        // subclass started is cut off and does not resume on re-enable.
        StopAllCoroutines();
    }

    public virtual void Activate()
    {
        // Only flips the flag. Repeated calls change nothing here.
        if (!IsActive)
        {
            IsActive = true;
        }
    }

    protected void HandleStrike(InteractionTypeEnum interactionType)
    {
        // The strike is recorded first, with the bomb timer's elapsed time, so Bomb must be
        // assigned and have a timer before any strike.
        RecordManager.Instance.RecordStrike(new StrikeSource
        {
            ModuleType = GetType().Name,
            InteractionType = interactionType,
            Time = Bomb.GetTimer().TimeElapsed
        });

        // With no OnStrike handler the strike stays uncounted for the global listeners, and the
        // status light does not flash.
        bool countStrike = false;
        if (OnStrike != null)
        {
            countStrike = OnStrike(this);
            if (StatusLightParent != null)
                StatusLightParent.StatusLight.FlashStrike();
        }
        if (BombComponentEvents.OnComponentStrike != null)
            BombComponentEvents.OnComponentStrike(this, countStrike);

        // Stats and analytics count every strike, whether or not the handler counted it.
        StatsManager.Instance.RecordStatChange(StatsIDs.STAT_STRIKES, 1);
        AnalyticsTracker.StrikeOccurred();
    }

    [ContextMenu("HandlePass")]

    protected void HandlePass()
    {
        // For solvable modules this guard makes the pass happen once. When IsSolvable is false,
        // IsSolved never becomes true, so each later call repeats the whole pass reporting below.
        if (!IsSolved)
        {
            if (IsSolvable)
            {
                IsSolved = true;
            }
            BombComponentLogger.Info("Pass");
            bool countPass = false;
            if (OnPass != null)
            {
                // The light shows the pass before the handler runs, which is the reverse of the
                // strike order, and only when an OnPass handler exists.
                if (StatusLightParent != null)
                    StatusLightParent.StatusLight.SetPass();
                countPass = OnPass(this);
            }
            if (BombComponentEvents.OnComponentPass != null)
                BombComponentEvents.OnComponentPass(this, countPass);

            // Progression, stats and analytics count every call that gets past the guard, whatever
            // countPass came back as.
            ProgressionManager.Instance.RecordDisarmedComponent(ComponentType);
            StatsManager.Instance.RecordStatChange(StatsIDs.STAT_MODULES_DISARMED, 1);
            AnalyticsTracker.PassOccurred();
        }
    }
    public void Focused()
    {
        AnalyticsTracker.ObjectFocused();
    }
    public void Defocused()
    {
        AnalyticsTracker.ObjectDefocused();
    }
    public virtual void PrepareForBatch()
    {
    }
    public virtual void BatchComplete()
    {
    }
}
