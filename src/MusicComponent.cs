/*
 * Runs a bomb module where a random tune is picked at Start and the player must stop playback on
 * the right note. Start picks an index into tunes, which also selects the matching entry of
 * correctIndex. It also sets each KeypadButton to report back through ButtonDown with its position
 * in the array. Button 0 starts the tune on toneGenerator. Button 1 calls Solve, which compares
 * the generator's current tune index with the chosen correct note and then stops the tune.
 */
using System;

using UnityEngine;

using Assets.Scripts.Records;

public class MusicComponent : BombComponent, IButtonParent
{
    static protected new log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(MusicComponent));

    /// <summary>
    /// Frequencies in Hz, one per note name, used to build the tunes below.
    /// </summary>
    static float C = 554.37f;
    static float D = 587.33f;
    static float E = 659.25f;
    static float F = 698.46f;
    static float G = 783.99f;
    static float A = 880f;
    static float B = 987.77f;

    static float[] tune4A = new float[] { F, E, E, D };
    static float[] tune4B = new float[] { A, B, A, B };
    static float[] tune4C = new float[] { C, A, D, G };
    static float[] tune4D = new float[] { A, G, C, B };

    static float[] tune5A = new float[] { A, A, A, D, D };
    static float[] tune5B = new float[] { G, A, G, A, G };
    static float[] tune5C = new float[] { A, B, B, A, C };
    static float[] tune5D = new float[] { G, F, E, E, G };

    static float[] tune6A = new float[] { A, A, B, B, C, C };
    static float[] tune6B = new float[] { D, C, A, B, D, C };
    static float[] tune6C = new float[] { G, G, G, G, G, G };

    /// <summary>
    /// Parallel to tunes: entry i is the value toneGenerator.GetTuneIndex must report for a pass on
    /// tunes[i]. For example, tuneIndex 4 (tune5A) needs 4.
    /// </summary>
    static int[] correctIndex = new int[] { 2, 1, 3, 3, 
                                            4, 2, 1, 3,
                                            3, 3, 1 };

	public KeypadButton[] buttons;

    public ToneGenerator toneGenerator;

    private float[] currentTune;
    private int correctNote;
    private int tuneIndex;

    /// <summary>
    /// The order here must match correctIndex; both hold 11 entries.
    /// </summary>
    static float[][] tunes = new float[][] {  tune4A, tune4B, tune4C, tune4D, 
                                                    tune5A, tune5B, tune5C, tune5D,
                                                    tune6A, tune6B, tune6C };

    protected override void Start()
    {
        base.Start();

        // Random.Range with int arguments excludes the upper bound, so tuneIndex runs from 0 to
        // tunes.Length - 1.
        tuneIndex = UnityEngine.Random.Range(0, tunes.Length);
        currentTune = tunes[tuneIndex];
        correctNote = correctIndex[tuneIndex];

        Logger.Info("Music created currentTune " + tuneIndex);

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].ParentComponent = this;
            buttons[i].ButtonIndex = i;
        }
    }

    void Update()
    {

    }

    void PlayTune()
    {
        toneGenerator.PlayTune(currentTune);
    }

    void StopTune()
    {
        toneGenerator.StopTune();
    }

    public bool ButtonDown(int index)
    {
        switch (index)
        {
            case 0:
                PlayTune();
                break;

            case 1:
                // Solve reads the generator's playing state and position, so it runs before
                // StopTune. The tune is stopped whether the answer was right or wrong.
                Boolean solve = Solve();
                StopTune();
                return solve;
        }

        return false;
    }

    public bool ButtonUp(int index)
    {
        return false;
    }

    protected bool Solve()
    {
        // Pressing stop with nothing playing returns false and gives neither a pass nor a strike.
        if (!toneGenerator.IsPlaying())
        {
            Logger.Info("Stop pressed when not playing");
            return false;
        }

        int index = toneGenerator.GetTuneIndex();

        if (index == correctNote)
        {
            Logger.Info("Music pass stopped at: " + index + " Correct: " + correctNote + " Index: " + tuneIndex);
            HandlePass();
            return true;
        }
        else
        {
            Logger.Info("Music fail stopped at: " + index + " Correct: " + correctNote + " Index: " + tuneIndex);
            HandleStrike(InteractionTypeEnum.PushButton);
            return false;
        }
    }

    public bool IsLocked()
    {
        return Bomb.HasDetonated;
    }
}
