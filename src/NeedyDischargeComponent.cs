/*
 * Drives a needy module whose countdown is refilled while the player holds a spring-loaded lever.
 * OnPush and OnRelease are subscribed in OnEnable and removed in OnDisable, and they only set
 * buttonHeld. Each Update then adds time to the base class timer while the lever is held and
 * redraws the death bar as the fraction of time used. It also lights DischargeLight from that bar
 * and raises a warning tone as the bar fills. When the timer expires, the module takes a strike,
 * explodes the capacitor and silences the tone.
 */
using UnityEngine;

public class NeedyDischargeComponent : NeedyComponent
{
    public DeathBarParent DeathBarParent;
    public SpringedSwitch DischargeButton;
    public float DischargeSpeed = 5;
    private bool buttonHeld;

    public LightBulb DischargeLight;

    public Capacitor Capacitor;

    public ToneGenerator ToneGenerator;
    public float MaxTone;
    public float MinTone;
    public float ToneStartTime;

    protected DeathBar deathBarCountdown;

    protected override void Awake()
    {
        base.Awake();
        ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.NeedyCapacitor;
    }

    protected override void Start()
    {
        base.Start();

        shouldReset = false;

        deathBarCountdown = DeathBarParent.DeathBar;
        deathBarCountdown.Value = 0;

        DischargeLight.Brightness = 0;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        DischargeButton.OnPush += OnPush;
        DischargeButton.OnRelease += OnRelease;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        DischargeButton.OnPush -= OnPush;
        DischargeButton.OnRelease -= OnRelease;
    }

    protected override void Update()
    {
        base.Update();

        // no countdown if destroyed or the bomb is done
        if (!Capacitor.Intact() || state == NeedyStateEnum.BombComplete)
        {
            return;
        }

        // Holding the lever adds time back, DischargeSpeed seconds per second held, and only while
        // the timer is not already above full.
        if (buttonHeld && timer.TimeRemaining <= timer.TotalTime)
        {
            // With DischargeSpeed 5 the charge falls by 4 seconds' worth per second held, against
            // the timer's own 1 s.
            timer.TimeRemaining = timer.TimeRemaining + (Time.deltaTime * DischargeSpeed);

            UpdateDeathBar();

            DischargeLight.Brightness = deathBarCountdown.Value;

            // Holding can push TimeRemaining past TotalTime, which makes UpdateDeathBar's result
            // negative, so the bar is held at 0.
            if (deathBarCountdown.Value < 0)
            {
                deathBarCountdown.Value = 0;
            }
        }
        else
        {
            DischargeLight.Brightness = 0;
            UpdateDeathBar();
        }

        // No tone plays while the timer is full or above full.
        if (timer.TimeRemaining < timer.TotalTime)
        {
            float time = timer.TotalTime - timer.TimeRemaining;
            // t stays 0 until ToneStartTime seconds have been used, then rises to 1 as the timer
            // runs out. For example, TotalTime 40, ToneStartTime 20 and 30 s used give t = 0.5: a
            // pitch halfway from MinTone to MaxTone at volume 0.125.
            float t = Mathf.Clamp((time - ToneStartTime) / (timer.TotalTime - ToneStartTime), 0, 1);
            float tone = (t * (MaxTone - MinTone)) + MinTone;

            ToneGenerator.SetVolume(t / 4f);
            ToneGenerator.PlayFrequency(tone);
        }
    }

    void UpdateDeathBar()
    {
        // The bar reads 0 with a full timer and 1 when the timer reaches zero.
        deathBarCountdown.Value = 1 - (timer.TimeRemaining / timer.TotalTime);
    }

    protected override void OnTimerExpired()
    {
        HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.Needy);
        
        Capacitor.Explode();

        ToneGenerator.StopTune();

        base.OnTimerExpired();
    }

    public override void TurnOff(bool solved)
    {
        base.TurnOff(solved);
        ToneGenerator.StopTune();
    }

    /// <summary>
    /// Left empty, so this module does nothing on the timer warning.
    /// </summary>
    protected override void OnTimerWarn()
    {

    }

    [ContextMenu("Start")]
    protected override void ResetAndStart()
    {
        base.ResetAndStart();

        DischargeLight.Brightness = 0;
        UpdateDeathBar();
    }

    public void OnPush()
    {
        buttonHeld = true;
    }

    public void OnRelease()
    {
        buttonHeld = false;
    }
}
