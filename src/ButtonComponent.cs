/*
 * Big-button bomb module. On Start it picks a random label instruction and a random color, and it
 * hooks selection events so a lid opens and closes either on module selection or on interaction,
 * as LidBehaviour chooses. A press through OnHold starts a hold timer, which Update advances every
 * frame. Once the timer passes pressThreshold, the hold begins and a random LED color lights up.
 * OnRelease asks the button rule set whether the release was correct, records a pass or a strike,
 * and then resets the timer and the LED.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using System;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

public class ButtonComponent : BombComponent, PressableButton.IParent
{
    public enum OpenLidBehaviour
    {
        OnSelection,
        OnInteraction,
    }

    public OpenLidBehaviour LidBehaviour = OpenLidBehaviour.OnInteraction;

    /// <summary>
    /// Seconds the button must stay down before the press counts as a hold and the LED lights;
    /// Update compares heldDuration against this value.
    /// </summary>
    protected float pressThreshold = 0.5f;

    public PressableButton button;

    public GameObject LED_Off;
    public GameObject LED_Red;
    public GameObject LED_White;
    public GameObject LED_Blue;
    public GameObject LED_Yellow;

    public Animator LidAnimator;

    /// <summary>
    /// A value of -1 means not pressed; from 0 it counts up in seconds while the button is down.
    /// </summary>
    protected float heldDuration;

    protected bool isLidOpen;

    protected Selectable moduleSelectable;
    protected Selectable buttonSelectable;

    /// <summary>
    /// Colors that StartHolding can draw from; Start fills this list with every BigButtonLEDColor
    /// index.
    /// </summary>
    protected List<BombGame.BigButtonLEDColor> ValidLightUpColors;

    public BombGame.ButtonColor ButtonColor { get; protected set; }

    public BombGame.ButtonInstruction ButtonInstruction { get; protected set; }

    public BombGame.BigButtonLEDColor IndicatorColor { get; protected set; }

    public bool IsHolding { get; protected set; }

    protected override void Awake()
    {
        base.Awake();

        ComponentType = ComponentTypeEnum.BigButton;
    }

    protected override void Start()
    {
        base.Start();

        heldDuration = -1.0f;

        button.parentComponent = this;
        // Random.Range with int arguments excludes the maximum, so each index from 0 to count-1
        // can be drawn; the cast relies on the enum values being numbered from 0 with no gaps.
        int index = Random.Range(0, Enum.GetNames(typeof(BombGame.ButtonInstruction)).Length);
        SetButtonInstruction((BombGame.ButtonInstruction)index);
        index = Random.Range(0, Enum.GetNames(typeof(BombGame.ButtonColor)).Length);
        ButtonColor = (BombGame.ButtonColor)index;
        button.SetColor(ButtonColor);

        IsHolding = false;
        SetIndicatorOff();

        moduleSelectable = GetComponent<Selectable>();
        moduleSelectable.OnSelect += OnModuleSelect;
        moduleSelectable.OnDeselect += OnModuleDeselect;
        moduleSelectable.OnInteract += OnModuleInteract;

        buttonSelectable = button.GetComponent<Selectable>();
        buttonSelectable.OnDeselect += OnButtonDeselect;
        buttonSelectable.OnCancel += OnButtonCancel;

        ValidLightUpColors = new List<BombGame.BigButtonLEDColor>();
        // This uses the same 0-to-count-1 cast as the instruction and color picks above.
        for (int i = 0; i < Enum.GetNames(typeof(BombGame.BigButtonLEDColor)).Length; i++)
        {
            ValidLightUpColors.Add((BombGame.BigButtonLEDColor)i);
        }
    }

    private void Update()
    {
        // This check runs before the increment, so the hold starts on the frame after heldDuration
        // first exceeds 0.5 s, and IsHolding makes it fire only once per press.
        if(heldDuration > pressThreshold && !IsHolding)
        {
            IsHolding = true;
            StartHolding();
        }

        // The timer ticks only while it is not at -1, so it stays idle between presses.
        if(heldDuration > -1.0f)
        {
            heldDuration += Time.deltaTime;
        }
    }

    protected bool OnModuleInteract()
    {
        if(LidBehaviour == OpenLidBehaviour.OnInteraction)
        {
            OpenLid();
        }

        return true;
    }

    public void OnModuleSelect()
    {
        if(LidBehaviour == OpenLidBehaviour.OnSelection)
        {
            OpenLid();
        }
    }

    public void OnModuleDeselect(Selectable newSelectable)
    {
        if (LidBehaviour == OpenLidBehaviour.OnSelection)
        {
            if (isLidOpen)
            {
                bool newSelectionIsChild = false;
                // A null selection leaves newSelectionIsChild false, so the lid closes.
                if (newSelectable != null)
                {
                    // When the selection moves onto the button or another child of the module, the
                    // lid stays open.
                    for (int i = 0; i < moduleSelectable.Children.Length; i++)
                    {
                        if (moduleSelectable.Children[i] == newSelectable)
                        {
                            newSelectionIsChild = true;
                            break;
                        }
                    }
                }

                if (!newSelectionIsChild)
                {
                    CloseLid();
                }
            }
        }
    }

    public void OnButtonDeselect(Selectable newSelectable)
    {
        // If selection returns to the module, the lid is left as it is; any other target closes
        // it, whatever LidBehaviour is set to.
        if (newSelectable != moduleSelectable)
        {
            CloseLid();
        }
    }

    public void OnButtonCancel()
    {
        if (LidBehaviour == OpenLidBehaviour.OnInteraction)
        {
            CloseLid();
        }
    }

    void OpenLid()
    {
        if(!isLidOpen)
        {
            isLidOpen = true;
            LidAnimator.SetBool("IsLidOpen", isLidOpen);
        }
    }

    void CloseLid()
    {
        if(isLidOpen)
        {
            isLidOpen = false;
            LidAnimator.SetBool("IsLidOpen", isLidOpen);

        }
    }

    void SetButtonInstruction(BombGame.ButtonInstruction val)
    {
        ButtonInstruction = val;
        // The label is the enum member's name in upper case.
        button.SetText(Enum.GetName(typeof(BombGame.ButtonInstruction), val).ToUpper());
    }

    public void OnHold()
    {
        heldDuration = 0.0f;
        KTInputManager.Instance.AddInteractionPunch(transform.position, 0.5f, 0.75f, 0.3f);
    }

    public void StartHolding()
    {
        BombGame.BigButtonLEDColor color = ValidLightUpColors[Random.Range(0, ValidLightUpColors.Count)];
        SetIndicatorColor(color);
    }

    public void OnRelease()
    {
        // Only holds longer than one second get the release punch; a quick tap gets none.
        if (heldDuration > 1)
        {
            //Add subtle punch from releasing hold in case of strike or pass.
            KTInputManager.Instance.AddInteractionPunch(transform.position, -0.35f, 0.75f, 0.3f);
        }

        // The release is judged before IsHolding is cleared and the LEDs switch off, so the rule
        // set still sees the held state and the lit color.
        HandleRelease(heldDuration);
        IsHolding = false;
        heldDuration = -1.0f;
        SetIndicatorOff();
    }

    protected void SetIndicatorOff()
    {
        LED_Off.SetActive(true);
        LED_Red.SetActive(false);
        LED_Blue.SetActive(false);
        LED_Yellow.SetActive(false);
        LED_White.SetActive(false);
    }

    void SetIndicatorColor(BombGame.BigButtonLEDColor color)
    {
        IndicatorColor = color;

        LED_Off.SetActive(false);
        LED_Red.SetActive(false);
        LED_Blue.SetActive(false);
        LED_Yellow.SetActive(false);
        LED_White.SetActive(false);

        // A value with no case leaves every LED off, because all of them were switched off above.
        switch (color)
        {
            case BombGame.BigButtonLEDColor.Red:
                LED_Red.SetActive(true);
                break;
            case BombGame.BigButtonLEDColor.Blue:
                LED_Blue.SetActive(true);
                break;
            case BombGame.BigButtonLEDColor.Yellow:
                LED_Yellow.SetActive(true);
                break;
            case BombGame.BigButtonLEDColor.White:
                LED_White.SetActive(true);
                break;
        }
    }

    void HandleRelease(float duration)
    {
        bool isPass = RuleManager.Instance.ButtonRuleSet.ButtonReleased(this);
        if (isPass)
        {
            HandlePass();
        }
        else
        {
            HandleStrike(InteractionTypeEnum.BigButton);
        }
    }
}
