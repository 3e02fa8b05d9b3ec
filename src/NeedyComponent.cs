using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Needy modules are modules that "come online" and are active for a short time before going dormant again. Examples include Vents,
/// Capacitors, Venting Gas, etc. Future (or mod provided) needy components should derive from this class.
/// </summary>
public class NeedyComponent : BombComponent
{
    public float CountdownTime = 40f;           // How long the component is active before firing OnTimerExpired
    public float ResetDelayMin = 10f;           // The minimum amount of time to wait after being solved/expiring before activating again 
    public float ResetDelayMax = 40f;           // The maximum amount of time to wait after being solved/expiring before activating again 
    /// <summary>
    /// In Update the animator speed is 1 + elapsed fraction * 3: 1.0 at full time, 2.5 halfway and
    /// 4.0 at expiry.
    /// </summary>
    protected float PanicFlashMaxSpeed = 3f;    // The component's speed-up factor when the ticker is about to expire

    protected bool shouldReset = true;          // Whether the needy will repeatedly activate after being solved/expiring

    /// <summary>
    /// Used only for the first change event; the second one always activates.
    /// </summary>
    protected float activationChanceAfterFirstChange = 0.85f;   // the chance the needy will activate after the first 
    // strike/pass of another component
    protected int secondsBeforeForcedActivation = 90;           // the elapsed bomb time at which the game will start the 
    // needy regardless of whether the player has passed/struck another module at least twice 

    protected NeedyTimer timer;
    /// <summary>
    /// StartRunning acts only while this is false; later activations come from WaitAndResetRoutine.
    /// </summary>
    protected bool hasStarted;                  // Needies will stop activating randomly after the first activation
    /// <summary>
    /// Prevents overlapping PlayerChangedBomb responses; events arriving during the delay are
    /// dropped.
    /// </summary>
    protected bool changedBombResponseInProgress;
    protected Animator animator;

    /// <summary>
    /// This is the sound that will play when the timer is about to expire. We need a reference to it so we can stop it playing
    /// when the needy is solved or destroyed.
    /// </summary>
    private SoundGroupVariation warningSound;

    /// <summary>
    /// The states a needy goes through: initial setup, awaiting its first activation, running, cooling down before the next
    /// activation, terminated (no further activations), and bomb complete (the bomb was solved or detonated).
    /// </summary>
    protected enum NeedyStateEnum
    {
        InitialSetup,
        AwaitingActivation,
        Running,
        Cooldown,
        Terminated,
        BombComplete
    }

    protected int playerChangedBombEventCount;  // Used to determine whether its appropriate to activate the component after the player changes the bomb
    protected NeedyStateEnum state;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(NeedyComponent));

    protected override void Awake()
    {
        base.Awake();
        animator = GetComponent<Animator>();
        ChangeState(NeedyStateEnum.InitialSetup);
        IsSolvable = false;
        // The timer copies CountdownTime here in Awake; changing CountdownTime later does not
        // change the timer.
        timer = Instantiate(Prefabs.Instance.NeedyTimerPrefab, Vector3.zero, transform.rotation) as NeedyTimer;
        timer.transform.parent = transform;
        timer.transform.localPosition = Vector3.zero;
        timer.transform.localRotation = Quaternion.identity;
        timer.transform.localScale = Vector3.one;
        timer.ParentComponent = this;
        timer.TotalTime = CountdownTime;
        timer.TimeRemaining = CountdownTime;
        timer.OnTimerExpire += OnTimerExpired;
        timer.OnTimerWarn += OnTimerWarn;
    }

    protected override void Start()
    {
        base.Start();
        timer.Display.On = false;
        ChangeState(NeedyStateEnum.AwaitingActivation);

        // Without a SceneManager the forced activation by elapsed bomb time never happens.
        if (SceneManager.Instance != null)
        {
            SceneManager.Instance.GameplayState.Bomb.GetTimer().TimerTick += OnBombTimerTick;
        }
    }

    protected void ChangeState(NeedyStateEnum newState)
    {
        // The state is set before the animator is updated; every state except Running resets the
        // speed to 1, because Update changes it only while Running.
        state = newState;
        switch (state)
        {
            case NeedyStateEnum.Running:
                animator.SetBool("isActive", true);
                break;
            case NeedyStateEnum.InitialSetup:
            case NeedyStateEnum.AwaitingActivation:
            case NeedyStateEnum.Cooldown:
            case NeedyStateEnum.Terminated:
            case NeedyStateEnum.BombComplete:
                animator.speed = 1.0f;
                animator.SetBool("isActive", false);
                break;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribing in OnEnable and unsubscribing in OnDisable means a disabled needy ignores
        // bomb events.
        Events.BombComponentEvents.OnComponentStrike += ComponentStrikeEvent;
        Events.BombComponentEvents.OnComponentPass += ComponentPassEvent;
        Events.BombEvents.OnBombSolved += BombSolved;
        Events.BombEvents.OnBombDetonated += BombDetonated;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Events.BombComponentEvents.OnComponentStrike -= ComponentStrikeEvent;
        Events.BombComponentEvents.OnComponentPass -= ComponentPassEvent;
        Events.BombEvents.OnBombSolved -= BombSolved;
        Events.BombEvents.OnBombDetonated -= BombDetonated;
    }

    protected virtual void Update()
    {
        switch (state)
        {
            case NeedyStateEnum.Running:
                animator.speed = 1.0f + (1.0f - timer.TimeRemaining / timer.TotalTime) * PanicFlashMaxSpeed;
                break;
        }
    }

    protected virtual void ResetAndStart()
    {
        // On a solved bomb nothing restarts, and the state remains whatever it was before.
        if (!SceneManager.Instance.GameplayState.Bomb.IsSolved())
        {
            timer.Reset();
            timer.StartTimer();
            MasterAudio.PlaySound3DFollowTransformAndForget("needy_activated", transform);
            ChangeState(NeedyStateEnum.Running);
        }
    }

    protected virtual void OnSolved()
    {
        timer.StopTimer();
        StopWarningSound();
        // Unity cannot start a coroutine on an inactive GameObject, so an inactive needy
        // terminates instead.
        if (shouldReset && gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAndResetRoutine());
        }
        else
        {
            ChangeState(NeedyStateEnum.Terminated);
        }
    }

    protected virtual void OnTimerExpired()
    {
        StopWarningSound();
        if (shouldReset && !Bomb.HasDetonated)
        {
            StartCoroutine(WaitAndResetRoutine());
        }
        else
        {
            ChangeState(NeedyStateEnum.Terminated);
        }
    }

    protected virtual void OnTimerWarn()
    {
        var result = MasterAudio.PlaySound3DAtTransform("needy_warning", transform);
        // Kept so StopWarningSound can cut the warning short when the needy is solved or turned
        // off.
        warningSound = result.ActingVariation;
    }

    protected void OnBombTimerTick(int elapsed, int remaining)
    {
        // Forces the first activation once the bomb has run 90 seconds, even if no other module
        // has changed.
        if (!hasStarted && elapsed >= secondsBeforeForcedActivation)
        {
            logger.DebugFormat("Elapsed time >= secondsBeforeActivation ({0} >= {1}). Activating!", elapsed, secondsBeforeForcedActivation);
            StartRunning();
        }
    }

    protected IEnumerator WaitAndResetRoutine()
    {
        ChangeState(NeedyStateEnum.Cooldown);
        // The float overload of Random.Range includes both ends, so the cooldown lasts 10 to 40
        // seconds by default.
        yield return new WaitForSeconds(Random.Range(ResetDelayMin, ResetDelayMax));
        ResetAndStart();
    }

    protected IEnumerator PlayerChangedBomb(float secondsDelay)
    {
        logger.Debug("PlayerChangedBomb");
        if (!changedBombResponseInProgress && state == NeedyStateEnum.AwaitingActivation)
        {
            changedBombResponseInProgress = true;

            // Delay for a short moment because handling the strike can lead to this being called when a module is disarmed
            yield return new WaitForSeconds(secondsDelay);
            // The count is raised after the delay, so the first event activates with an 85% chance
            // and the second always activates.
            playerChangedBombEventCount++;
            if (playerChangedBombEventCount <= 1)
            {
                float randVal = UnityEngine.Random.value;
                if (randVal <= activationChanceAfterFirstChange)
                {
                    logger.DebugFormat("Random.value {0} <= {1}. Activating!", randVal, activationChanceAfterFirstChange);
                    StartRunning();
                }
                else
                {
                    logger.DebugFormat("Random.value {0} > {1}. Not activating.", randVal, activationChanceAfterFirstChange);
                }
            }
            else
            {
                logger.DebugFormat("Second PlayerChangedBomb event. Activating!");
                StartRunning();
            }
            changedBombResponseInProgress = false;
        }
    }

    private void StartRunning()
    {
        if (!hasStarted)
        {
            hasStarted = true;
            ResetAndStart();
        }
    }

    protected void ComponentStrikeEvent(BombComponent component, bool finalStrike)
    {
        // Ignores this needy's own strikes and the final strike, and only responds before the
        // first activation.
        if (component != this && !finalStrike && state == NeedyStateEnum.AwaitingActivation)
        {
            // Strikes wait 0.75 s and passes 0.25 s before the response runs.
            StartCoroutine(PlayerChangedBomb(0.75f));
        }
    }
    protected void ComponentPassEvent(BombComponent component, bool finalPass)
    {
        if (component != this && !finalPass && state == NeedyStateEnum.AwaitingActivation)
        {
            StartCoroutine(PlayerChangedBomb(0.25f));
        }
    }

    protected void BombSolved()
    {
        TurnOff(true);
    }

    protected void BombDetonated()
    {
        TurnOff(false);
    }

    public virtual void TurnOff(bool solved)
    {
        // Stopping coroutines cancels any pending cooldown so the needy does not restart after the
        // bomb is finished.
        StopAllCoroutines();
        timer.StopTimer();
        StopWarningSound();
        ChangeState(NeedyStateEnum.BombComplete);
    }

    private void StopWarningSound()
    {
        // Unity's bool conversion is false for a destroyed object as well as for null.
        if (warningSound)
        {
            warningSound.Stop();
        }
    }
}
