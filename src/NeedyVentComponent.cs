using System.Collections;
using Assets.Scripts.Missions;
using UnityEngine;

/// <summary>
/// Handles the needy vent gas component
/// </summary>
public class NeedyVentComponent : NeedyComponent, IButtonParent
{
    /// <summary>
    /// Time in seconds before each character shows up on the screen
    /// </summary>
    private const float KEY_SPEED = 0.5f;
    /// <summary>
    /// Amount of time to blink a character on the screen
    /// </summary>
    private const float BLINK_SPEED = 0.4f;
    /// <summary>
    /// Base chance for detong
    /// </summary>
    private const float DETONATE_CHANCE = 0.1f;

    /// <summary>
    /// Reference to the game object that holds the text for the vent question
    /// </summary>
    public GameObject VentText;
    /// <summary>
    /// Reference to the game object that holds the text for the detonate question
    /// </summary>
    public GameObject DetonateText;
    /// <summary>
    /// Reference to the game object that holds the text displaying venting is complete
    /// </summary>
    public GameObject VentingCompleteText;
    /// <summary>
    /// Reference to the game object that holds the text displaying venting is preventing detonation
    /// </summary>
    public GameObject PreventsText;
    /// <summary>
    /// Text mesh that will show the answer input
    /// </summary>
    public TMPro.TextMeshPro InputText;

    /// <summary>
    /// Reference to the yes button
    /// </summary>
    public KeypadButton YesButton;
    /// <summary>
    /// Reference to the no button
    /// </summary>
    public KeypadButton NoButton;

    /// <summary>
    /// Current question that is being asked of the player
    /// </summary>
    private QuestionEnum question;
    /// <summary>
    /// True if the text is currenlty animating
    /// </summary>
    private bool displayChanging;

    /// <summary>
    /// List of all possible questions
    /// </summary>
    private enum QuestionEnum
    {
        /// <summary>
        /// The question is drawn at random on each reset; answering yes is correct only for VENT,
        /// and answering no is correct only for DETONATE.
        /// </summary>
        VENT,
        DETONATE
    }

    protected override void Awake()
    {
        base.Awake();
        ComponentType = ComponentTypeEnum.NeedyVentGas;
    }

    protected override void Start()
    {
        base.Start();
        //Setip keypad buttons
        YesButton.ParentComponent = this;
        // ButtonDown treats index 0 as yes and every other index as no, so these indices must stay
        // 0 and 1.
        YesButton.ButtonIndex = 0;
        NoButton.ParentComponent = this;
        NoButton.ButtonIndex = 1;

        //Turn off the other texts
        DetonateText.SetActive(false);
        PreventsText.SetActive(false);
        VentText.SetActive(false);
        VentingCompleteText.SetActive(false);

        //Setup the timer
        timer.WarnTime = 3;
        //Clear input text
        InputText.text = string.Empty;
    }

    [ContextMenu("Start")]
    protected override void ResetAndStart()
    {
        base.ResetAndStart();
        //Turn off the other texts
        PreventsText.SetActive(false);
        VentingCompleteText.SetActive(false);
        VentText.SetActive(false);
        DetonateText.SetActive(false);
        // Clear the input
        InputText.text = string.Empty;
        //Decide which way to go
        if (Random.value < DETONATE_CHANCE)
            question = QuestionEnum.DETONATE;
        else
            question = QuestionEnum.VENT;
        // Start asking the questions
        switch(question)
        {
            // Random.value lies in [0, 1], so a DETONATE_CHANCE of 0.1 asks DETONATE about one
            // round in ten. Exactly one question text is visible at a time.
            case QuestionEnum.VENT:
                VentText.SetActive(true);
                break;
            case QuestionEnum.DETONATE:
                DetonateText.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Handled unchecked timer expiration
    /// </summary>
    protected override void OnTimerExpired()
    {
        base.OnTimerExpired();
        // A round that runs out unanswered costs a strike, even though no button was pressed.
        HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.Needy);
        PreventsText.SetActive(false);
        VentText.SetActive(false);
        DetonateText.SetActive(false);
        VentingCompleteText.SetActive(false);
    }

    /// <summary>
    /// Starts the process of writing yes
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowYes()
    {
        // While this is set, ButtonDown ignores presses. Typing "YES" takes 3 × 0.5 s plus a 0.5 s
        // pause, so the answer counts 2 s after the press.
        displayChanging = true;
        foreach (char c in "YES")
        {
            InputText.text += c;
            yield return new WaitForSeconds(KEY_SPEED);
        }
        yield return new WaitForSeconds(KEY_SPEED);
        displayChanging = false;
        switch (question)
        {
            case QuestionEnum.DETONATE:
                //Got it wrong
                HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.PushButton);
                OnSolved();
                DetonateText.SetActive(false);
                InputText.text = string.Empty;
                break;
            case QuestionEnum.VENT:
                VentingCompleteText.SetActive(true);
                VentText.SetActive(false);
                InputText.text = string.Empty;
                OnSolved();
                break;
        }
    }

    /// <summary>
    /// Starts the process for writing no
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowNo()
    {
        displayChanging = true;
        foreach (char c in "NO")
        {
            InputText.text += c;
            yield return new WaitForSeconds(KEY_SPEED);
        }
        yield return new WaitForSeconds(KEY_SPEED);
        // displayChanging stays set through the whole blink. On VENT the buttons are dead for 1.5
        // s of typing plus 0.75 + 0.4 + 0.75 + 0.4 + 1 = 3.3 s of blinking.
        switch(question)
        {
            // Declining to vent does not end the round: the vent question comes back, so the
            // player can still answer yes.
            case QuestionEnum.VENT:
                VentText.SetActive(false);
                InputText.text = string.Empty;
                PreventsText.SetActive(true);
                yield return new WaitForSeconds(0.75f);
                PreventsText.SetActive(false);
                yield return new WaitForSeconds(BLINK_SPEED);
                PreventsText.SetActive(true);
                yield return new WaitForSeconds(0.75f);
                PreventsText.SetActive(false);
                yield return new WaitForSeconds(BLINK_SPEED);
                PreventsText.SetActive(true);
                yield return new WaitForSeconds(1f);
                VentText.SetActive(true);
                PreventsText.SetActive(false);
                displayChanging = false;
                break;
            // No is the correct answer to DETONATE.
            case QuestionEnum.DETONATE:
                DetonateText.SetActive(false);
                displayChanging = false;
                InputText.text = string.Empty;
                //Solved
                OnSolved();
                break;
        }
    }

    #region IButtonParent

    /// <summary>
    /// Received when a button is hit
    /// </summary>
    /// <param name="index"> Button that was hit</param>
    /// <returns></returns>
    public bool ButtonDown(int index)
    {
        // A press is ignored while an answer is still typing or blinking, so only one coroutine
        // runs at a time.
        if (displayChanging)
            return false;
        //Process result
        if(state == NeedyStateEnum.Running)
        {
            // Answers are only accepted while the needy state is Running.
            if (index == 0)
                StartCoroutine(ShowYes());
            else
                StartCoroutine(ShowNo());
        }
        return false;
    }

    /// <summary>
    /// Received when a button is released
    /// </summary>
    /// <param name="index"> Button that was released</param>
    /// <returns></returns>
    public bool ButtonUp(int index)
    {
        return false;
    }

    /// <summary>
    /// Returns true if a button should be locked or non-clickable
    /// </summary>
    /// <returns></returns>
    public bool IsLocked()
    {
        // The buttons lock only once the bomb has detonated.
        return Bomb.HasDetonated;
    }
    #endregion

    public override void TurnOff(bool solved)
    {
        base.TurnOff(solved);
        VentText.SetActive(false);
        DetonateText.SetActive(false);
        VentingCompleteText.SetActive(false);
        PreventsText.SetActive(false);
        InputText.text = string.Empty;
    }
}
