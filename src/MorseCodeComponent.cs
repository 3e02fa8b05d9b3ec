using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using TMPro;
using UnityEngine;

/// <summary>
/// This is a classic puzzle found in the Keep Talking and Nobody Explodes family of games. In this one, the player must tune their radio
/// to an indicated frequency. They know how to do this by listening to a morse-code-like communication which repeats a single word of a certain list.
/// The word is univocally associated to a frequency, which must be selected and transmitted.
/// </summary>
public class MorseCodeComponent : BombComponent, IButtonParent
{
    /// <summary>
    /// The states the LED can be in.
    /// </summary>
    protected enum LEDStateEnum
    {
        On,
        Off,
        CharSpace
    }
    /// <summary>
    /// The symbols a character is made of.
    /// </summary>
    protected enum SignalEnum
    {
        Dot,
        Dash
    }
    #region Inspector variables
    /// <summary>
    /// The duration of a dot in seconds, which is the unit length upon which all other durations are based
    /// </summary>
    [Tooltip("The duration of a dot in seconds, which is the unit length upon which all other durations are based")]
    public float DotLength = 0.45f;
    /// <summary>  
    /// The duration of the silence between letters, in dot units. Standard is 3.
    /// </summary>
    [Tooltip("The duration of the silence between letters, in dot units. Standard is 3.")]
    [Range(3, 6)]
    public int LetterSpaceDurationInUnits = 3;
    /// <summary>  
    /// The duration of the silence between words, in dot units. Standard is 7.
    /// </summary>
    [Tooltip("The duration of the silence between words, in dot units. Standard is 7.")]
    [Range(7, 14)]
    public int WordSpaceDurationInUnits = 7;
    /// <summary>
    /// When false, SetLED shows CharSpace exactly like Off.
    /// </summary>
    public bool UseCharacterSpaceMaterial;
    /// <summary>
    /// The color of the LED when it's being lit.
    /// </summary>
    public Color LEDColor;
    /// <summary>
    /// The object enabled when the LED is lit.
    /// </summary>
    public GameObject LEDLit;
    /// <summary>
    /// The object enabled when the LED is unlit.
    /// </summary>
    public GameObject LEDUnlit;
    /// <summary>
    /// Material active between symbols here. Allows characters to be separated.
    /// </summary>
    public Material LEDCharSpaceMat;
    /// <summary>
    /// The screen that displays the chosen frequency.
    /// </summary>
    public TextMeshPro DisplayText;
    /// <summary>
    /// The button that allows user to transmit their selected signal.
    /// </summary>
    public KeypadButton TransmitButton;
    /// <summary>
    /// The button to go up one frequency.
    /// </summary>
    public KeypadButton UpButton;
    /// <summary>
    /// The button to go down one frequency.
    /// </summary>
    public KeypadButton DownButton;
    #endregion
    /// <summary>
    /// Maps each character to the sequence of signals that is played for it.
    /// </summary>
    protected static Dictionary<char, List<SignalEnum>> signalDict;
    /// <summary>
    /// The frequency which the module has chosen at start.
    /// </summary>
    protected int chosenFrequency;
    /// <summary>
    /// The word which the module loops, the one belonging to the chosen frequency.
    /// </summary>
    protected string chosenWord;
    /// <summary>
    /// Index into the valid frequency list of the frequency currently selected by the player.
    /// </summary>
    protected int currentFrequencyIndex;
    /// <summary>
    /// LEDUnlit's own material, which Off puts back after CharSpace.
    /// </summary>
    protected Material ledUnlitMaterial;
    #region Properties
    /// <summary>
    /// The currently-selected frequency.
    /// </summary>
    public int CurrentFrequency { get { return RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies[currentFrequencyIndex]; } }
    #endregion
    #region Static and Member Variables
    /// <summary>
    /// Logger. Logs the output needed.
    /// </summary>
    protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(MorseCodeComponent));
    #endregion
    #region Monobehaiour Methods

    protected override void Awake()
    {
        base.Awake();
        ComponentType = ComponentTypeEnum.Morse;
        ledUnlitMaterial = LEDUnlit.renderer.sharedMaterial;
    }


    protected override void Start()
    {
        base.Start();

        // Set button event methods
        UpButton.OnPush += OnButtonUpPushed;
        DownButton.OnPush += OnButtonDownPushed;
        TransmitButton.OnPush += OnButtonTransmitPushed;

        // Set default values
        if (signalDict == null) CreateSignalDictionary();

        // The frequency display stays hidden until Activate shows it.
        DisplayText.renderer.enabled = false;
        SetLED(LEDStateEnum.Off);
        // The selection always starts at the first valid frequency, whatever the chosen one is.
        this.currentFrequencyIndex = 0;
        // ValidFrequencies must not be empty: PickRandomWord and RefreshDisplay both index into
        // it.
        this.PickRandomWord();
        this.RefreshDisplay();
    }
    public override void Activate()
    {
        base.Activate();

        // Make the screen show the frequency
        DisplayText.renderer.enabled = true;

        // Don't play the sound if the bomb has detonated, which sometimes happens despite components being deactivated
        if (!this.Bomb.HasDetonated)
            StartCoroutine(LoopRoutine());
    }
    #endregion

    /// <summary>
    /// Picks a random valid frequency as chosenFrequency and takes the word belonging to it as chosenWord.
    /// </summary>
    protected void PickRandomWord()
    {
        MorseCodeRuleSet ruleSet = RuleManager.Instance.MorseCodeRuleSet;
        // The int overload of Random.Range excludes its maximum, so the index runs from 0 to Count
        // - 1.
        chosenFrequency = ruleSet.ValidFrequencies[Random.Range(0, ruleSet.ValidFrequencies.Count)];
        // Every valid frequency needs an entry in WordDict; a missing one throws
        // KeyNotFoundException.
        chosenWord = ruleSet.WordDict[chosenFrequency];
        Logger.DebugFormat("Chosen word is: {0} (freq={1}).", chosenWord, chosenFrequency);
    }

    #region Morse signal setup methods

    /// <summary>
    /// Converts characters to strings of SignalEnums.
    /// </summary>
    protected static void CreateSignalDictionary()
    {
        signalDict = new Dictionary<char, List<SignalEnum>>();
        AddCharacterSignal('a', ".-");
        AddCharacterSignal('b', "-...");
        AddCharacterSignal('c', "-.-.");
        AddCharacterSignal('d', "-..");
        AddCharacterSignal('e', ".");
        AddCharacterSignal('f', "..-.");
        AddCharacterSignal('g', "--.");
        AddCharacterSignal('h', "....");
        AddCharacterSignal('i', "..");
        AddCharacterSignal('j', ".---");
        AddCharacterSignal('k', "-.-");
        AddCharacterSignal('l', ".-..");
        AddCharacterSignal('m', "--");
        AddCharacterSignal('n', "-.");
        AddCharacterSignal('o', "---");
        AddCharacterSignal('p', ".--.");
        AddCharacterSignal('q', "--.-");
        AddCharacterSignal('r', ".-.");
        AddCharacterSignal('s', "...");
        AddCharacterSignal('t', "-");
        AddCharacterSignal('u', "..-");
        AddCharacterSignal('v', "...-");
        AddCharacterSignal('w', ".--");
        AddCharacterSignal('x', "-..-");
        AddCharacterSignal('y', "-.--");
        AddCharacterSignal('z', "--..");
        AddCharacterSignal('1', ".----");
        AddCharacterSignal('2', "..---");
        AddCharacterSignal('3', "...--");
        AddCharacterSignal('4', "....-");
        AddCharacterSignal('5', ".....");
        AddCharacterSignal('6', "-....");
        AddCharacterSignal('7', "--...");
        AddCharacterSignal('8', "---..");
        AddCharacterSignal('9', "----.");
        AddCharacterSignal('0', "-----");
    }

    /// <summary>
    /// Constructs a list of SignalEnums and stores it under key c in the signalDict dictionary.
    /// </summary>
    protected static void AddCharacterSignal(char c, string code)
    {
        List<SignalEnum> sList = new List<SignalEnum>();

        // Characters other than '.' and '-' are skipped without error.
        foreach (char ch in code)
        {
            switch (ch)
            {
                case '.':
                    sList.Add(SignalEnum.Dot);
                    break;
                case '-':
                    sList.Add(SignalEnum.Dash);
                    break;

            }
        }
        // Each character may be added only once; a second Add for the same key throws.
        signalDict.Add(c, sList);
    }

    #endregion

    #region On-Button Event Methods

    /// <summary>
    /// This method is called when the player presses the frequency up button.
    /// </summary>
    protected void OnButtonUpPushed()
    {
        // The index stops at the last frequency rather than wrapping round; the down button
        // likewise stops at 0.
        if (currentFrequencyIndex < RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies.Count - 1)
        {
            currentFrequencyIndex++;
            this.RefreshDisplay();
        }
    }

    /// <summary>
    /// This method is called when the player presses the frequency down button.
    /// </summary>
    protected void OnButtonDownPushed()
    {
        if (currentFrequencyIndex > 0)
        {
            currentFrequencyIndex--;
            this.RefreshDisplay();
        }
    }

    /// <summary>
    /// Shows the currently selected frequency on the display.
    /// </summary>
    protected void RefreshDisplay()
    {
        // A frequency value of 505 shows as "3.505 MHz".
        DisplayText.text = string.Format("3.{0} MHz", RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies[currentFrequencyIndex]);
    }

    /// <summary>
    /// This coroutine repeats the current chosen word until the module is solved or the bomb has detonated.
    /// </summary>
    protected IEnumerator LoopRoutine()
    {
        // The conditions are checked only between words; a correct transmit ends the loop earlier
        // by stopping all coroutines.
        while (!IsSolved && !this.Bomb.HasDetonated)
        {
            yield return StartCoroutine(PlayWord(chosenWord));
        }
    }

    /// <summary>
    /// Plays one word in the loop. Sequences of signals for the LED and delays between letters/words.
    /// </summary>
    protected IEnumerator PlayWord(string word)
    {
        Logger.DebugFormat("PlayWord: {0}", word);
        // With DotLength 0.45, a dot lasts 0.45 s, a dash 1.35 s, the gap inside a letter 0.45 s,
        // the gap between letters 1.35 s (3 units) and the gap after the word 3.15 s (7 units).
        for (int i = 0; i < word.Length; i++)
        {
            // Only lowercase a-z and digits 0-9 are keys, so an uppercase letter or a space in the
            // word throws KeyNotFoundException.
            yield return StartCoroutine(PlaySequence(signalDict[word[i]]));
            // No letter space after the last letter; the word space below replaces it.
            if (i < word.Length - 1)
            {
                SetLED(LEDStateEnum.CharSpace);
                yield return new WaitForSeconds(DotLength * LetterSpaceDurationInUnits);
            }
        }
        SetLED(LEDStateEnum.CharSpace);
        yield return new WaitForSeconds(DotLength * WordSpaceDurationInUnits);
    }

    /// <summary>
    /// Plays the signals of one character. An on-off LED with differing periods reads a character.
    /// </summary>
    protected IEnumerator PlaySequence(List<SignalEnum> signals)
    {
        for (int i = 0; i < signals.Count; i++)
        {
            switch (signals[i])
            {
                case SignalEnum.Dot:
                    SetLED(LEDStateEnum.On);
                    yield return new WaitForSeconds(DotLength);
                    break;
                case SignalEnum.Dash:
                    SetLED(LEDStateEnum.On);
                    yield return new WaitForSeconds(DotLength * 3);
                    break;
            }
            // No off gap after the last symbol, so the letter or word space follows it directly.
            if (i < signals.Count - 1)
            {
                SetLED(LEDStateEnum.Off);
                yield return new WaitForSeconds(DotLength);
            }
        }
    }

    /// <summary>
    /// Sets LED on or off, or to the character spacing state (treated as off unless UseCharacterSpaceMaterial is set).
    /// </summary>
    protected void SetLED(LEDStateEnum state)
    {
        if (!UseCharacterSpaceMaterial && state == LEDStateEnum.CharSpace)
        {
            state = LEDStateEnum.Off;
        }
        switch (state)
        {
            case LEDStateEnum.On:
                LEDLit.SetActive(true);
                LEDUnlit.SetActive(false);
                break;
            case LEDStateEnum.Off:
                LEDLit.SetActive(false);
                LEDUnlit.SetActive(true);
                LEDUnlit.renderer.sharedMaterial = ledUnlitMaterial;
                break;
            case LEDStateEnum.CharSpace:
                LEDLit.SetActive(false);
                LEDUnlit.SetActive(true);
                LEDUnlit.renderer.sharedMaterial = LEDCharSpaceMat;
                break;
        }
    }

    /// <summary>
    /// called when transmit button is pressed, checks if it is the correct frequency and solves (or strikes) accordingly.
    /// </summary>
    public void OnButtonTransmitPushed()
    {
        MorseCodeRuleSet ruleSet = RuleManager.Instance.MorseCodeRuleSet;

        // The selected frequency value is compared, not the index. Once solved, no transmit strikes.
        if (!IsSolved && ruleSet.ValidFrequencies[currentFrequencyIndex] != chosenFrequency)
        {
            Logger.DebugFormat("Transmit button pressed when selected frequency is {0} (Correct freq is {1})", 
                ruleSet.ValidFrequencies[currentFrequencyIndex], chosenFrequency);
            HandleStrike(InteractionTypeEnum.PushButton);
            return;
        }

        // Guards against a second correct transmit passing the module again.
        if (!IsSolved)
        {
            Logger.DebugFormat("Transmit button pressed when selected frequency is {0}. Correct!", chosenFrequency);
            HandlePass();

            // Stop the loop and turn off the LED
            StopAllCoroutines();
            SetLED(LEDStateEnum.Off);
        }
    }

    #endregion

    // Unused button methods
    #region IButtonParent Methods

    public bool ButtonDown(int index)
    {
        return false;
    }

    public bool ButtonUp(int index)
    {
        return false;
    }

    #endregion

    public bool IsLocked()
    {
        // Buttons are locked only once the bomb has detonated.
        return this.Bomb.HasDetonated;
    }
}
