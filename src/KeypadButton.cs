/*
 * Drives one physical keypad-style button: it picks a press depth, animates its vertical offset
 * with LeanTween and shows one of three LED states. Interact asks the parent through IButtonParent
 * whether the press was correct; a correct press keeps the button down with the green LED,
 * otherwise the wrong LED flashes and InteractEnded later releases the button. Tween callbacks
 * only write ButtonOffset, and Update copies that offset onto the local y position while the state
 * is anything but Idle. Reset puts LED, animation and push flags back to their starting values.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using DarkTonic.MasterAudio;


public class KeypadButton : InteractiveObject
{
    public enum AnimationState
    {
        Idle,
        PushDown,
        Release,
        Emerge,
        Sink
    }

    /// <summary>
    /// Seconds the wrong LED stays lit in FlashWrongRoutine before going back to Off.
    /// </summary>
    protected static float WRONG_FLASH_TIME = 1f;

    public enum LEDState
    {
        Off,
        Correct,
        Wrong
    }

    public TextMeshPro Text;
    public GameObject SymbolImage;
    public IButtonParent ParentComponent;
    public int ButtonIndex;

    public MeshRenderer ButtonVisual;

    public float ButtonHeightOverride;

    public GameObject LED_Off;
    public GameObject LED_Correct;
    public GameObject LED_Wrong;

    public bool IsStayingDown;

	public PushEvent OnPush;

    protected bool isBeingPushed;

    [HideInInspector]
    public float ButtonOffset;
    protected int buttonOffsetTweenID;

    /// <summary>
    /// Rest position that ButtonOffset is measured from; ResetBaseLocalPosition must be called
    /// again if the button is moved after Awake.
    /// </summary>
    protected Vector3 baseLocalPosition;

    protected AnimationState currentAnimationState;
    /// <summary>
    /// Travel distance for the animations: a push goes down half of it, sink and emerge use 1.1
    /// times it so the button ends fully below its rest height.
    /// </summary>
    protected float buttonHeight;

	public float PunchAmplitudeModifier = 1f;

    public virtual void Awake()
    {
        IsStayingDown = false;
        SetLEDState(LEDState.Off);
        baseLocalPosition = transform.localPosition;

        // The height comes from the override, then this object's renderer, then ButtonVisual or a
        // child MeshRenderer, and falls back to 0.03 units if none of these exist.
        if (ButtonHeightOverride != 0)
        {
            buttonHeight = ButtonHeightOverride;
        }
        else if (renderer != null)
        {
            buttonHeight = renderer.bounds.size.y;
        }
        else
        {
            MeshRenderer parentRenderer = null;
            if (ButtonVisual != null)
            {
                parentRenderer = ButtonVisual;
            }
            else
            {
                parentRenderer = GetComponentInChildren<MeshRenderer>();
            }

            if (parentRenderer != null)
            {
                buttonHeight = parentRenderer.bounds.size.y;
            }
            else
            {
                buttonHeight = 0.03f;
            }
        }

        // If the state was already set to Sink before Awake, the offset starts sunk, e.g. height
        // 0.03 gives -0.033.
        if (currentAnimationState == AnimationState.Sink)
        {
            ButtonOffset = -buttonHeight * 1.1f;
        }
    }

    public void ResetBaseLocalPosition()
    {
        baseLocalPosition = transform.localPosition;
    }

    public virtual void Update()
    {
        switch (currentAnimationState)
        {
            case AnimationState.PushDown:
            case AnimationState.Release:
            case AnimationState.Emerge:
            case AnimationState.Sink:
                // Only y is driven by the offset, relative to the rest height; in Idle the
                // position is left where the last animation put it.
                transform.localPosition = new Vector3(transform.localPosition.x, baseLocalPosition.y + ButtonOffset, transform.localPosition.z);
                break;
            case AnimationState.Idle:
            default: break;
        }

    }

    public void SetAnimationNoTween(AnimationState newState)
    {
        currentAnimationState = newState;
    }

    public void SetAnimation(AnimationState newState)
    {
        currentAnimationState = newState;
        // Cancels any running tween on this object so two tweens never write ButtonOffset at once;
        // Idle therefore just freezes the button.
        LeanTween.cancel(gameObject);

        switch (currentAnimationState)
        {
            case AnimationState.PushDown:
                // With a height of 0.03 the push ends at -0.015, starting from wherever the offset
                // currently is.
                float pushEndOffset = -buttonHeight * 0.5f;
                LeanTween.value(gameObject, UpdateButtonOffsetTween, ButtonOffset, pushEndOffset, 0.25f).setEase(LeanTweenType.easeOutQuint);
                break;
            case AnimationState.Sink:
                ButtonOffset = -buttonHeight * 1.1f;
                LeanTween.value(gameObject, UpdateButtonOffsetTween, 0, ButtonOffset, 0.75f).setEase(LeanTweenType.easeOutBounce);
                break;
            case AnimationState.Release:
                LeanTween.value(gameObject, UpdateButtonOffsetTween, ButtonOffset, 0, 0.25f).setEase(LeanTweenType.easeOutQuint);
                break;
            case AnimationState.Emerge:
                ButtonOffset = -buttonHeight * 1.1f;
                // Places the button at the sunk offset right away so the bounce starts from below
                // instead of from the current height.
                transform.localPosition = new Vector3(transform.localPosition.x, ButtonOffset, transform.localPosition.z);
                LeanTween.value(gameObject, UpdateButtonOffsetTween, ButtonOffset, 0, 0.75f).setEase(LeanTweenType.easeOutBounce);
                break;
        }
    }

    protected void UpdateButtonOffsetTween(float val)
    {
        ButtonOffset = val;
    }

    public void SetText(string buttonText)
    {
        Text.text = buttonText;
    }

    public string GetText()
    {
        return Text.text;
    }

    public void SetLEDState(LEDState state)
    {
        switch (state)
        {
            case LEDState.Off:
                if (LED_Off != null)
                {
                    LED_Off.SetActive(true);
                }

                if (LED_Correct != null)
                {
                    LED_Correct.SetActive(false);
                }

                if (LED_Wrong != null)
                {
                    LED_Wrong.SetActive(false);
                }

                break;
            case LEDState.Correct:
                if (LED_Off != null)
                {
                    LED_Off.SetActive(false);
                }

                if (LED_Correct != null)
                {
                    LED_Correct.SetActive(true);
                }

                if (LED_Wrong != null)
                {
                    LED_Wrong.SetActive(false);
                }

                break;
            case LEDState.Wrong:
                if (LED_Off != null)
                {
                    LED_Off.SetActive(false);
                }

                if (LED_Correct != null)
                {
                    LED_Correct.SetActive(false);
                }

                if (LED_Wrong != null)
                {
                    LED_Wrong.SetActive(true);
                }

                break;
        }
    }

    public virtual void ShowPressed()
    {
    }

    [ContextMenu("Interact")]
    public override void Interact()
    {
        // A locked parent swallows the press entirely: no animation, sound or LED change.
        if (ParentComponent != null && ParentComponent.IsLocked())
        {
            return;
        }

        // A button already held down by a correct press ignores further presses.
        if (!IsStayingDown)
        {
            // Stops an earlier FlashWrongRoutine so its delayed switch to Off cannot overwrite the
            // LED set by this press.
            StopAllCoroutines();
            ShowPressed();
            isBeingPushed = true;
            SetAnimation(AnimationState.PushDown);

            // The parent's answer decides the outcome: true keeps the button down and lights the
            // correct LED; false or no parent leads to the wrong flash.
            if (ParentComponent != null && ParentComponent.ButtonDown(ButtonIndex))
            {
                IsStayingDown = true;
                SetLEDState(LEDState.Correct);
            }
            else if (gameObject.activeInHierarchy) //Check to make sure nothing bad happens if the bomb is destroyed after any strikes we'd get here anyway
            {
                StartCoroutine(FlashWrongRoutine());
            }

			if (OnPush != null) 
			{
				OnPush();
			}

			KTInputManager.Instance.AddInteractionPunch(transform.position, PunchAmplitudeModifier, 0.75f, 0.3f);

            MasterAudio.PlaySound3DAndForget("press-in", transform);
        }
    }

    protected IEnumerator FlashWrongRoutine()
    {
        SetLEDState(LEDState.Wrong);
        yield return new WaitForSeconds(WRONG_FLASH_TIME);
        SetLEDState(LEDState.Off);
    }

    public override void InteractEnded()
    {
        if (ParentComponent != null && ParentComponent.IsLocked())
        {
            return;
        }

        // Only a press that began in Interact and was not kept down gets released and reported to
        // the parent through ButtonUp.
        if (isBeingPushed && !IsStayingDown)
        {
            SetAnimation(AnimationState.Release);
            if (ParentComponent != null)
            {
                ParentComponent.ButtonUp(ButtonIndex);
            }
            MasterAudio.PlaySound3DAndForget("press-release", transform);
        }

        isBeingPushed = false;
        base.InteractEnded();
    }

    public void Reset()
    {
        SetLEDState(LEDState.Off);
        // A pressed button tweens back up; in any other state Idle stops tweens where they are.
        if (currentAnimationState == AnimationState.PushDown)
        {
            SetAnimation(AnimationState.Release);
        }
        else
        {
            SetAnimation(AnimationState.Idle);
        }
        isBeingPushed = false;
        IsStayingDown = false;
    }
}
