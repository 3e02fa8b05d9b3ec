using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// A repeating cycle on the audio clock (AudioSettings.dspTime). Positions in a cycle are values
/// from 0 to 1; events and sounds are registered at values and come round every cycle.
/// UpdateRhythm, called each frame, fires every event whose value was passed since the last call
/// and starts every sound whose time has come, that is LeadInTime seconds before its value.
/// </summary>
public class RhythmMaker
{
    /// <summary>
    /// How sounds are started. None: each is played from UpdateRhythm once its start time is
    /// passed.
    /// </summary>
    public enum SchedulingType
    {
        None
    }

    public class Sound
    {
        public AudioSource Source;
        public double LeadInTime;
    }

    public delegate void RhythmEvent(double passedValue, double newValue, double beatStartDSPTime, double currentDSPTime);

    protected class RegisteredEvent
    {
        public double Value;
        public RhythmEvent Event;
    }

    protected class RegisteredSound
    {
        public double Value;
        public Sound Sound;
    }

    // How long beat 0 lies ahead of StartRhythm beyond the longest lead-in, so that even beat 0's
    // sounds start on time.
    protected const double START_MARGIN = 0.1;

    protected double timePerCycle;
    protected SchedulingType schedulingType;

    protected List<RegisteredEvent> events = new List<RegisteredEvent>();
    protected List<RegisteredSound> sounds = new List<RegisteredSound>();

    protected bool isRunning;
    protected double startDSPTime;
    protected double lastUpdateDSPTime;
    // Cycles (from beat 0) at which the run ends; infinite until StopRhythm.
    protected double endCycles;

    public RhythmMaker(double timePerCycle, SchedulingType type)
    {
        this.timePerCycle = timePerCycle;
        schedulingType = type;
    }

    /// <summary>
    /// The position in the current cycle, 0 to 1; 0 while stopped.
    /// </summary>
    public double Value
    {
        get
        {
            if (!isRunning)
            {
                return 0.0;
            }
            return Wrap(CyclesAt(AudioSettings.dspTime));
        }
    }

    public float TimeToValue(double seconds)
    {
        return (float)(seconds / timePerCycle);
    }

    public void AddRhythmEvent(double value, RhythmEvent rhythmEvent)
    {
        events.Add(new RegisteredEvent { Value = Wrap(value), Event = rhythmEvent });
    }

    public void RegisterSound(double value, Sound sound)
    {
        sounds.Add(new RegisteredSound { Value = Wrap(value), Sound = sound });
    }

    /// <summary>
    /// Starts a run and returns the DSP time of beat 0, which lies just far enough ahead for every
    /// sound's lead-in.
    /// </summary>
    public double StartRhythm()
    {
        double leadIn = 0.0;
        foreach (RegisteredSound registered in sounds)
        {
            leadIn = System.Math.Max(leadIn, registered.Sound.LeadInTime);
        }

        double now = AudioSettings.dspTime;
        startDSPTime = now + leadIn + START_MARGIN;
        lastUpdateDSPTime = now;
        endCycles = double.PositiveInfinity;
        isRunning = true;
        return startDSPTime;
    }

    /// <summary>
    /// Ends the run when the current cycle is over: the rest of this cycle's events still fire, so
    /// what they schedule (the next part to show) still happens.
    /// </summary>
    public void StopRhythm()
    {
        if (isRunning)
        {
            endCycles = System.Math.Min(endCycles, System.Math.Max(0.0, System.Math.Ceiling(CyclesAt(AudioSettings.dspTime))));
        }
    }

    public void UpdateRhythm()
    {
        if (!isRunning)
        {
            return;
        }

        double now = AudioSettings.dspTime;
        double from = lastUpdateDSPTime;
        lastUpdateDSPTime = now;

        // Sounds start LeadInTime before their value, so they are checked on shifted times.
        foreach (RegisteredSound registered in sounds)
        {
            double leadIn = registered.Sound.LeadInTime;
            if (Crossings(registered.Value, from + leadIn, now + leadIn).Count > 0)
            {
                registered.Sound.Source.Play();
            }
        }

        // Events fire in time order; one may stop the run, which only moves its end.
        List<KeyValuePair<double, RegisteredEvent>> due = new List<KeyValuePair<double, RegisteredEvent>>();
        foreach (RegisteredEvent registered in events)
        {
            foreach (double cycles in Crossings(registered.Value, from, now))
            {
                due.Add(new KeyValuePair<double, RegisteredEvent>(cycles, registered));
            }
        }
        due.Sort((a, b) => a.Key.CompareTo(b.Key));

        foreach (KeyValuePair<double, RegisteredEvent> entry in due)
        {
            if (entry.Key >= endCycles)
            {
                continue;
            }
            double beatStart = startDSPTime + System.Math.Floor(entry.Key) * timePerCycle;
            entry.Value.Event(entry.Value.Value, Value, beatStart, now);
        }

        if (CyclesAt(now) >= endCycles)
        {
            isRunning = false;
        }
    }

    protected double CyclesAt(double dspTime)
    {
        return (dspTime - startDSPTime) / timePerCycle;
    }

    /// <summary>
    /// The cycle positions (whole cycles plus value) passed between the two DSP times, from beat 0
    /// on and before the run's end.
    /// </summary>
    protected List<double> Crossings(double value, double fromDSPTime, double toDSPTime)
    {
        List<double> crossings = new List<double>();
        double from = CyclesAt(fromDSPTime);
        double to = CyclesAt(toDSPTime);

        double cycles = System.Math.Floor(from) + value;
        if (cycles <= from)
        {
            cycles += 1.0;
        }
        for (; cycles <= to && cycles < endCycles; cycles += 1.0)
        {
            if (cycles >= 0.0)
            {
                crossings.Add(cycles);
            }
        }
        return crossings;
    }

    protected static double Wrap(double value)
    {
        value = value % 1.0;
        return value < 0.0 ? value + 1.0 : value;
    }
}
