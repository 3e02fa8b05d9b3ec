/*
 * Runs a rhythm module in which the player must interact with the shown part on the beat, or leave
 * it alone when told to. A RhythmMaker drives each cycle: registered sounds play at fixed
 * fractions of the cycle, and timed events swap the shown part from actionQueue, open and close
 * the input window, and stop the run on a missed interaction. Pressing the start part resets the
 * counters, starts the rhythm and fills the queue, and every interaction is counted and judged by
 * the rule set. A failure stops and resets to the start part, while leaving the last part alone
 * ends in a pass.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using UnityEngine;

namespace Assets.Scripts.Components
{
  public class RhythmHeavenComponent : BombComponent
  {
    public SubComponentMachine SubComponents;
    public ScrollingIndicator Indicator;
    public Animator ActionFeedback;
    public VertexColor ActionFeedbackGlow;
    public Animator LightGlowAnimator;
    public double TimePerCycle;

    public AudioClip TickClip;
    public double TickLeadInTime;

    public AudioClip QuarterTickClip;
    public double QuarterTickLeadInTime;

    public AudioClip HitClip;
    public double HitLeadInTime;

    public AudioClip FillerClip;
    public double FillerLeadInTime;

    public double HitValue;
    /// <summary>
    /// Width of the input window in cycle units, centred on the hit at 2/3 of the cycle; Awake also
    /// scales the indicator marker by it.
    /// </summary>
    public double ValidRegion;

    /// <summary>
    /// True only between the window-opening and window-closing events of each cycle; an interaction
    /// outside that span stops the run.
    /// </summary>
    protected bool isValidTime;
    /// <summary>
    /// Set by StopAndReset and read by the switch event to decide whether reaching the start part
    /// counts as a pass.
    /// </summary>
    protected bool leftLastPartAlone;
    protected RhythmMaker rhythmMaker;
    /// <summary>
    /// Holds Action entries naming the part to show at each cycle switch; the window-closing event
    /// and StopAndReset peek at its head.
    /// </summary>
    protected Queue actionQueue;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(RhythmHeavenComponent));

    protected override void Awake()
    {
      base.Awake();

      this.actionQueue = new Queue();

      var localScale = this.Indicator.IndicatorMarker.localScale;
      // Scales the marker relative to a third of a cycle: ValidRegion 0.1 gives 0.1 / (1/3) = 0.3
      // times the indicator's own y scale.
      localScale.y = this.Indicator.transform.localScale.y * ((float)this.ValidRegion / (1.0f / 3.0f));
      this.Indicator.IndicatorMarker.localScale = localScale;

      // Created before the registrations below, all of which go through it.
      this.rhythmMaker = new RhythmMaker(TimePerCycle, RhythmMaker.SchedulingType.None);

      Indicator.Init(rhythmMaker);

      //Register sounds
      SetupAndRegisterClip(0.0, FillerClip, FillerLeadInTime);
      // Filler sounds fall on each sixth of the cycle, from 0 to 5/6; each registration adds its
      // own AudioSource to this object.
      SetupAndRegisterClip(1.0 / 6.0, FillerClip, FillerLeadInTime);
      SetupAndRegisterClip(1.0 / 3.0, FillerClip, FillerLeadInTime);
      SetupAndRegisterClip(1.0 / 2.0, FillerClip, FillerLeadInTime);
      SetupAndRegisterClip(2.0 / 3.0, FillerClip, FillerLeadInTime);
      SetupAndRegisterClip(5.0 / 6.0, FillerClip, FillerLeadInTime);

      // The tick marks the cycle start at value 0.
      SetupAndRegisterClip(0.0, TickClip, TickLeadInTime);

      // Schedules the part switch TickLeadInTime before the end of the cycle, converted to cycle
      // units: if that lead-in equals 0.1 of a cycle, switchTime is 1.0 - 0.1 = 0.9.
      double switchTime = 0.0 - rhythmMaker.TimeToValue(TickLeadInTime) + 1.0;

      this.rhythmMaker.AddRhythmEvent(switchTime, (passedValue, newValue, beatStartDSPTime, currentDSPTime) =>
      {
        // Each switch consumes one queued action, so the queue order is the order in which parts
        // appear.
        var nextSubComponent = GetNextSubCompoent();
        SubComponents.SwitchToComponent(nextSubComponent, true, (float)TickLeadInTime, 0.0f);

        // Dequeuing the start button counts as solving the module only when the run was stopped by
        // leaving its last part alone.
        if (nextSubComponent == RhythmSubComponent.SubComponentType.StartButton && leftLastPartAlone)
        {
          HandlePass();
          rhythmMaker.StopRhythm();
        }
      });

      // The quarter ticks at 1/3 and 1/2 lead up to the hit at 2/3.
      SetupAndRegisterClip(1.0 / 3.0, QuarterTickClip, QuarterTickLeadInTime);
      SetupAndRegisterClip(1.0 / 2.0, QuarterTickClip, QuarterTickLeadInTime);

      SetupAndRegisterClip(2.0 / 3.0, HitClip, HitLeadInTime);
      // Opens the input window half a ValidRegion before the hit: with ValidRegion 0.1 it opens at
      // 2/3 - 0.05 ≈ 0.617 and closes at ≈ 0.717.
      this.rhythmMaker.AddRhythmEvent(2.0 / 3.0 - (ValidRegion / 2.0), (passedValue, newValue, beatStartDSPTime, currentDSPTime) =>
      {
        isValidTime = true;
      });

      double inputDisableTime = 2.0 / 3.0 + (ValidRegion / 2.0);
      this.rhythmMaker.AddRhythmEvent(inputDisableTime, (passedValue, newValue, beatStartDSPTime, currentDSPTime) =>
      {
        // Closing the window without an interaction fails the run, unless the next action is the
        // start part, which means a stop already happened this cycle. When the untouched part is
        // the last pool entry, the head is the idle action and StopAndReset records the part as
        // left alone.
        if(!SubComponents.CurrentSubComponent.Interacted && ((Action)actionQueue.Peek()).NextComponent != RhythmSubComponent.SubComponentType.StartButton)
        {
          logger.Info("Failed to interact. Stopping.");
          StopAndReset();
        }

        isValidTime = false;
      });

      // The miss check must come before the switch within a cycle; otherwise the part changes
      // before a missed interaction is detected, so this order is reported at error level.
      if(inputDisableTime >= switchTime)
      {
        logger.ErrorFormat("Switching components will occur before we know if the user has made an incorrect interaction because the end of valid input is {0} and the components will be scheduled to switch at {1}", inputDisableTime, switchTime);
      }
    }

    /// <summary>
    /// Gives every registration its own AudioSource with Doppler pitch shift off and no playback on
    /// awake, then hands it to the rhythm maker with its lead-in time; Awake calls it ten times.
    /// </summary>
    private void SetupAndRegisterClip(double value, AudioClip clip, double leadInTime)
    {
      var tickSource = gameObject.AddComponent<AudioSource>();
      tickSource.clip = clip;
      tickSource.playOnAwake = false;
      tickSource.dopplerLevel = 0.0f;

      rhythmMaker.RegisterSound(value, new RhythmMaker.Sound
      {
        Source = tickSource,
        LeadInTime = leadInTime
      });
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      // OnEnable and OnDisable pair the subscription, so re-enabling does not add a second
      // handler.
      this.SubComponents.OnInteract += this.OnSubComponentInteract;
    }

    protected override void OnDisable()
    {
      base.OnDisable();
      this.SubComponents.OnInteract -= this.OnSubComponentInteract;
    }

    // Use this for initialization
    protected override void Start()
    {
      base.Start();
      // Before any run the start part is shown, so pressing it reaches OnStartButtonPress.
      this.SubComponents.SwitchToComponent(RhythmSubComponent.SubComponentType.StartButton, false, 0.0f, 0.0f);
    }

    // Update is called once per frame
    protected virtual void LateUpdate()
    {
      // The rhythm is advanced first so the indicator scrolls to this frame's value.
      rhythmMaker.UpdateRhythm();
      Indicator.UpdateScroll((float)rhythmMaker.Value);
    }

    [ContextMenu("Start")]
    protected virtual void OnStartButtonPress()
    {
      // The counters are cleared because ShouldInteract judges the cumulative counts of one run
      // only.
      this.totalCount = 0;
      this.wireCount = 0;
      this.fuseCount = 0;
      this.switchCount = 0;
      this.knobCount = 0;

      var rhythmStartTime = rhythmMaker.StartRhythm();
      var currentTime = AudioSettings.dspTime;

      // Delays the first switch so it lands TickLeadInTime before the rhythm start: a rhythm start
      // of 10.5, now 10.0 and a lead-in of 0.25 give a delay of 0.25.
      SubComponents.SwitchToComponent(RhythmSubComponent.SubComponentType.WarmUpButton1, true, (float)TickLeadInTime, (float)(rhythmStartTime - currentTime - TickLeadInTime));

      // The queue is filled after WarmUpButton1 is scheduled, so its first entry is WarmUpButton2.
      this.PopulateQueue();
    }

    protected int wireCount = 0;
    protected int fuseCount = 0;
    protected int switchCount = 0;
    protected int knobCount = 0;
    protected int totalCount = 0;

    protected virtual void PopulateQueue()
    {
      // idleAction keeps the default NextComponent and is enqueued last, after the pool.
      var idleAction = new Action();
      this.actionQueue.Enqueue(new Action { NextComponent = RhythmSubComponent.SubComponentType.WarmUpButton2 });

      // Choose don't cut/cut
      var component = RhythmSubComponent.SubComponentType.Wire;
      var threshold = 0;
      var dontCutNumber = 0;
      var ruleSet = RuleManager.Instance.RhythmHeavenRuleSet;
      // Random.Range with int bounds excludes 4, so each of the four part types has an equal
      // chance.
      switch(UnityEngine.Random.Range(0, 4))
      {
        case 0:
          component = RhythmSubComponent.SubComponentType.Wire;
          dontCutNumber = ruleSet.WireDontCutNumber;
          threshold = ruleSet.WireThreshold;
          break;
        case 1:
          component = RhythmSubComponent.SubComponentType.Fuse;
          dontCutNumber = ruleSet.FuseDontCutNumber;
          threshold = ruleSet.FuseThreshold;
          break;
        case 2:
          component = RhythmSubComponent.SubComponentType.Switch;
          dontCutNumber = ruleSet.SwitchDontCutNumber;
          threshold = ruleSet.SwitchThreshold;
          break;
        default:
          component = RhythmSubComponent.SubComponentType.Knob;
          dontCutNumber = ruleSet.KnobDontCutNumber;
          threshold = ruleSet.KnobThreshold;
          break;
      }

      // The pool holds dontCutNumber actions: warning actions of other types plus threshold of
      // the chosen type. DontCutNumber 7 and threshold 3 give 4 others and 3 targets.
      int warning = dontCutNumber - threshold;

      // Supply components of the opposite type
      var supplyList = new List<Action>();
      for (int i = 0; i < 4; i++)
      {
        RhythmSubComponent.SubComponentType currentType;
        int currentThreshold;
        switch (i)
        {
          case 0:
            currentType = RhythmSubComponent.SubComponentType.Wire;
            // Each type other than the chosen one contributes its own threshold minus one copies;
            // with thresholds Wire 3, Fuse 4, Switch 2, Knob 5 and Wire chosen, the list holds 3 +
            // 1 + 4 = 8 entries.
            currentThreshold = (RuleManager.Instance.RhythmHeavenRuleSet.WireThreshold) - 1;
            break;
          case 1:
            currentType = RhythmSubComponent.SubComponentType.Fuse;
            currentThreshold = (RuleManager.Instance.RhythmHeavenRuleSet.FuseThreshold) - 1;
            break;
          case 2:
            currentType = RhythmSubComponent.SubComponentType.Switch;
            currentThreshold = (RuleManager.Instance.RhythmHeavenRuleSet.SwitchThreshold) - 1;
            break;
          default:
            currentType = RhythmSubComponent.SubComponentType.Knob;
            currentThreshold = (RuleManager.Instance.RhythmHeavenRuleSet.KnobThreshold) - 1;
            break;
        }

        if (currentType != component)
        {
          for (int j = 0; j < currentThreshold; j++)
          {
            supplyList.Add(new Action { NextComponent = currentType });
          }
        }
      }

      // After the shuffle only the first warning entries are kept; warning must lie between 0 and
      // the list's count, or RemoveRange throws ArgumentOutOfRangeException.
      supplyList.Shuffle();

      //truncate and shuffle to create pool
      supplyList.RemoveRange(warning, supplyList.Count - warning);

      //add correct interactions
      for (int i = 0; i < threshold; i++)
      {
        supplyList.Add(new Action { NextComponent = component });
      }

      //final shuffle
      supplyList.Shuffle();

      // Ensure the pool does not end with a correct interaction
      if (supplyList[supplyList.Count - 1].NextComponent == component)
      {
        // Swaps the last entry with the first entry of another type; if the pool holds only the
        // chosen type, as when warning is 0, nothing is swapped.
        for (int i = 0; i < supplyList.Count; i++)
        {
          if (supplyList[i].NextComponent != component)
          {
            var temp = supplyList[i];
            supplyList[i] = supplyList[supplyList.Count - 1];
            supplyList[supplyList.Count - 1] = temp;
            break;
          }
        }
      }

      for (int i = 0; i < supplyList.Count; i++)
      {
        this.actionQueue.Enqueue(supplyList[i]);
      }
      // The idle action marks the end: while it is the head, the part shown is the last pool
      // entry, which StopAndReset and the window-closing event rely on.
      this.actionQueue.Enqueue(idleAction);

      var debugQueueString = new System.Text.StringBuilder();
      // Iterating the Queue yields its objects in dequeue order; each is cast back to Action for
      // the log.
      foreach (var q in actionQueue)
      {
        debugQueueString.Append("\n");
        debugQueueString.Append(((Action)q).NextComponent);
      }
      logger.InfoFormat("Populated queue for threshold of subcomponent {0}: Queue contents: {1}", component, debugQueueString.ToString());
    }

    protected virtual void StopAndReset()
    {
      rhythmMaker.StopRhythm();

      // Only the last part of the pool, the one before the idle action, is to be left alone; any
      // other stop is a failure.
      this.leftLastPartAlone = !SubComponents.CurrentSubComponent.Interacted && ((Action)actionQueue.Peek()).NextComponent == RhythmSubComponent.SubComponentType.None;
      // Clearing drops all remaining actions, so the next switch dequeues the start part and a new
      // run can begin.
      this.actionQueue.Clear();
      this.actionQueue.Enqueue(new Action { NextComponent = RhythmSubComponent.SubComponentType.StartButton });
    }

    protected virtual void OnSubComponentInteract(RhythmSubComponent.SubComponentType subComponent)
    {
      switch (subComponent)
      {
        case RhythmSubComponent.SubComponentType.None:
          break;
        case RhythmSubComponent.SubComponentType.StartButton:
          OnStartButtonPress();
          break;
        case RhythmSubComponent.SubComponentType.WarmUpButton1:
        case RhythmSubComponent.SubComponentType.WarmUpButton2:
        case RhythmSubComponent.SubComponentType.Wire:
        case RhythmSubComponent.SubComponentType.Fuse:
        case RhythmSubComponent.SubComponentType.Switch:
        case RhythmSubComponent.SubComponentType.Knob:
          {
            // Freezes the indicator on every judged press, whether right or wrong.
            Indicator.Freeze();

            // CountInteraction counts this press before asking the rule set, so the verdict
            // includes it.
            bool isCorrectInteraction = CountInteraction(subComponent);

            if (!isCorrectInteraction)
            {
              logger.Info("Should not have interacted!");
              HandleStrike(InteractionTypeEnum.Rhythm);
            }

            // A correct type pressed outside the input window stops the run without a strike,
            // while a wrong type both strikes and stops.
            if (!isValidTime || !isCorrectInteraction)
            {
              StopAndReset();
              ActionFeedback.Play("FlashRed");
              ActionFeedbackGlow.VertColor = Color.red;
              LightGlowAnimator.Play("GlowScale");
            }
            else
            {
              ActionFeedback.Play("FlashGreen");
              ActionFeedbackGlow.VertColor = Color.green;
              LightGlowAnimator.Play("GlowScale");
            }
            break;
          }
      }
    }

    protected virtual RhythmSubComponent.SubComponentType GetNextSubCompoent()
    {
      // Dequeue throws InvalidOperationException on an empty queue.
      return (actionQueue.Dequeue() as Action).NextComponent;
    }

    protected virtual bool CountInteraction(RhythmSubComponent.SubComponentType type)
    {
      // Warm-up buttons change no counter but are still judged on the current counts.
      switch (type)
      {
        case RhythmSubComponent.SubComponentType.Wire:
          ++this.totalCount;
          ++this.wireCount;
          break;
        case RhythmSubComponent.SubComponentType.Fuse:
          ++this.totalCount;
          ++this.fuseCount;
          break;
        case RhythmSubComponent.SubComponentType.Switch:
          ++this.totalCount;
          ++this.switchCount;
          break;
        case RhythmSubComponent.SubComponentType.Knob:
          ++this.totalCount;
          ++this.knobCount;
          break;
      }

      return RuleManager.Instance.RhythmHeavenRuleSet.ShouldInteract(this.totalCount, this.wireCount, this.fuseCount, this.switchCount, this.knobCount);
    }

    /// <summary>
    /// A queue entry naming the part to show at one switch.
    /// </summary>
    protected class Action
    {
      public RhythmSubComponent.SubComponentType NextComponent;

      public override string ToString()
      {
        return NextComponent.ToString();
      }
    }
  }
}
