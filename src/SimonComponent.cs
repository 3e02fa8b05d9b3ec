/*
 * Runs a Simon-style module: a random colour sequence is flashed in growing stages, and for each
 * flashed colour the player must press the button the rule set maps it to. PlaySequence replays
 * the current stage and reschedules itself, while ButtonDown checks each press, restarts that
 * timer, and advances or resets progress. The mapping is looked up on every press from the serial
 * number and the current strike count, so it can change after a strike.
 */
using System.Collections;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using UnityEngine;

public class SimonComponent : BombComponent, IButtonParent
{

  public float NoteTime = 0.6f;
  public ToneGenerator toneGenerator;
  public float PlaySequenceDelay = 5f;
  public float PassSequenceDelay = 2f;
  protected Color[] colors = {
    Color.red, Color.blue, Color.green, Color.yellow
  };
  protected static readonly float C = 554.37f;
  protected static readonly float E = 659.25f;
  protected static readonly float G = 783.99f;
  protected static readonly float B = 987.77f;
  protected float[] tones = { C, E, G, B };
  public SimonButton[] buttons;
  /// <summary>
  /// Index of the last sequence entry in the current stage; the stage shows entries 0 to lastIndex,
  /// and reaching the sequence length solves the module.
  /// </summary>
  protected int lastIndex = 0;
  protected int[] currentSequence;
  /// <summary>
  /// Number of entries of the current stage pressed correctly so far.
  /// </summary>
  protected int solveProgress;

  protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(SimonComponent));

  protected override void Awake()
  {
    base.Awake();
    ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.Simon;
  }

  protected override void Start()
  {
    base.Start();
    InitSequence();
    var nextIndex = 0;
    foreach (var button in buttons)
    {
      button.ParentComponent = this;
      // Button indices follow array order, matching positions in tones and the values InitSequence
      // draws.
      button.ButtonIndex = nextIndex;
      nextIndex++;
    }
    solveProgress = 0;
    lastIndex = 0;
  }

  public override void Activate()
  {
    base.Activate();
    foreach (var button in buttons)
    {
      button.Active = true;
    }
    StartCoroutine(PlaySequence(PassSequenceDelay));
  }

  protected void InitSequence()
  {
    // Int Range excludes the upper bound, giving a length of 3 to 5 and entries of 0 to 3.
    int seqLength = UnityEngine.Random.Range(3, 6);
    currentSequence = new int[seqLength];
    for (int i = 0; i < currentSequence.Length; i++)
    {
      currentSequence[i] = UnityEngine.Random.Range(0, 4);
    }
  }

  protected IEnumerator PlaySequence(float delay)
  {
    if (!IsSolved)
    {
      yield return new WaitForSeconds(delay);
      // Replaying clears partial input, so the player restarts the stage from its first entry.
      solveProgress = 0;
      if (IsActive)
      {
        for (int i = 0; i <= lastIndex && i < currentSequence.Length; i++)
        {
          buttons[currentSequence[i]].Glow();
          // Tones play only from the second stage on; the first stage flashes silently.
          if (lastIndex > 0)
          {
            toneGenerator.PlayTune(new[] {
              tones[currentSequence[i]]
            });
          }
          yield return new WaitForSeconds(NoteTime);
        }
      }
      // Each run schedules the next, so the stage repeats every PlaySequenceDelay until solved.
      StartCoroutine(PlaySequence(PlaySequenceDelay));
    }
  }

  public int MapToSolution(int index)
  {
    SerialNumber serial = Bomb.WidgetManager.GetBehavior<SerialNumber>();
    // Looked up per call, so the map reflects the strike count at the time of the press.
    int[] map = RuleManager.Instance.SimonRuleSet.GetSolutionMap(serial, Bomb.NumStrikes);
    return map[index];
  }

  public bool ButtonDown(int index)
  {
    if (!IsActive)
    {
      HandleStrike(InteractionTypeEnum.PushButton);
      return false;
    }
    if (IsSolved)
    {
      return false;
    }
    StopAllCoroutines();
    // Every press resets the replay countdown to PlaySequenceDelay.
    StartCoroutine(PlaySequence(PlaySequenceDelay));
    toneGenerator.PlayTune(new[] {
      tones[index]
    });
    Logger.Info("Button Pressed: " + index);
    // Example: sequence [2, 0, 3] with lastIndex 1 needs MapToSolution(2) then MapToSolution(0);
    // the second correct press makes solveProgress 2 > 1, so lastIndex becomes 2 and the stage
    // replays after PassSequenceDelay.
    if (MapToSolution(currentSequence[solveProgress]) == index)
    {
      Logger.Info("Solve Progress: " + solveProgress);
      solveProgress++;
      if (solveProgress > lastIndex)
      {
        lastIndex++;
        solveProgress = 0;
        StopAllCoroutines();
        StartCoroutine(PlaySequence(PassSequenceDelay));
        // When lastIndex reaches the sequence length, every entry has been entered, so the module
        // passes and the replay just started is stopped.
        if (lastIndex >= currentSequence.Length)
        {
          HandlePass();
          StopAllCoroutines();
        }
      }
    }
    else
    {
      solveProgress = 0;
      HandleStrike(InteractionTypeEnum.PushButton);
    }
    // Always false, so a pressed button never stays down.
    return false;
  }

  public bool ButtonUp(int index)
  {
    return false;
  }

  public bool IsLocked()
  {
    return Bomb.HasDetonated;
  }
}
