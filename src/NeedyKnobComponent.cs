/*
 * Runs a needy module that picks a random target direction and LED pattern each time it resets.
 * When its timer runs out, the knob's current direction is checked against the solution from the
 * rule manager's NeedyKnobRuleSet. LEDConfiguration holds the chosen pattern, one flag per LED,
 * and MatchLEDsToConfig draws it in one of three modes. Setting it to null turns every LED off.
 * The LEDs switch to blinking once the displayed seconds reach PanicSecondsRemaining, and a pass,
 * a strike or TurnOff clears the pattern.
 */
using Assets.Scripts.Rules;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NeedyKnobComponent : NeedyComponent
{
    static protected new log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(NeedyKnobComponent));

    public Rotater RotationBacking;
    public PointingKnob PointingKnob;
    public NeedyKnobLED[] LEDs;
    public bool[] LEDConfiguration { get; protected set; }
    public int PanicSecondsRemaining = 5;

    protected override void Awake()
    {
        base.Awake();
        ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.NeedyKnob;
    }

    protected override void Start()
    {
        // The module starts with no pattern, which MatchLEDsToConfig shows as all LEDs off.
        LEDConfiguration = null;
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // Equality test: panic starts on the frame the display shows exactly
        // PanicSecondsRemaining. StartPanic ignores repeat calls while a blink is already running.
        if (timer.Display.DisplayValue == PanicSecondsRemaining)
        {
            MatchLEDsToConfig(LEDState.Panic);
        }
    }

    protected override void OnTimerExpired()
    {
        // LEDConfiguration is still set at this point; both branches clear it only after the knob
        // has been checked.
        if (PointingKnob.CurrentRotation == RuleManager.Instance.NeedyKnobRuleSet.GetSolution(this))
        {
            LEDConfiguration = null;
            HandlePass();
            MatchLEDsToConfig(LEDState.Normal);
        }
        else
        {
            LEDConfiguration = null;
            HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.Needy);
            MatchLEDsToConfig(LEDState.Normal);
        }

        base.OnTimerExpired();
    }

    public override void TurnOff(bool solved)
    {
        base.TurnOff(solved);
        StopAllCoroutines();
        LEDConfiguration = null;
        MatchLEDsToConfig(LEDState.Normal);
    }

    [ContextMenu("Start")]
    protected override void ResetAndStart()
    {
        base.ResetAndStart();

        // Skips picking a new target and pattern once the bomb reports solved.
        if (!SceneManager.Instance.GameplayState.Bomb.IsSolved())
        {
            Randomize();
        }
    }

    protected void Randomize()
    {
        System.Array values = System.Enum.GetValues(typeof(BombGame.Direction));
        // Picks any Direction value with equal chance; Random.Range with int arguments excludes
        // the upper bound.
        RotationBacking.TargetRotation = (BombGame.Direction)values.GetValue(UnityEngine.Random.Range(0, values.Length));
        List<bool[]> configs = RuleManager.Instance.NeedyKnobRuleSet.LEDConfigurations;
        LEDConfiguration = configs[UnityEngine.Random.Range(0, configs.Count)];
        // Uses <= here, unlike Update's ==, so a reset that happens with few seconds shown starts
        // blinking at once.
        if (timer.Display.DisplayValue <= PanicSecondsRemaining)
        {
            MatchLEDsToConfig(LEDState.Panic);
        }
        else
        {
            MatchLEDsToConfig(LEDState.Normal);
        }
    }

    protected void MatchLEDsToConfig(LEDState ledState)
    {
        if (LEDConfiguration == null)
        {
            foreach (NeedyKnobLED light in LEDs)
            {
                light.SetInactive();
            }
        }
        else
        {
            // The loop walks LEDConfiguration, not LEDs, so a pattern must have no more entries
            // than there are LEDs. LEDs beyond the pattern's length are left as they were.
            for (int i = 0; i < LEDConfiguration.Length; i++)
            {
                if (LEDConfiguration[i])
                {
                    switch (ledState)
                    {
                        case LEDState.Panic:
                            {
                                LEDs[i].StartPanic();
                                break;
                            }
                        case LEDState.Strike:
                            {
                                LEDs[i].StopPanic();
                                LEDs[i].SetStrike();
                                break;
                            }
                        // Normal, and any value not listed, shows the LED lit steadily.
                        case LEDState.Normal:
                        default:
                            {
                                LEDs[i].StopPanic();
                                LEDs[i].SetPass();
                                break;
                            }
                    }
                }
                else
                {
                    LEDs[i].SetInactive();
                }
            }
        }
    }

    protected enum LEDState
    {
        Normal,
        Panic,
        Strike
    }
}
