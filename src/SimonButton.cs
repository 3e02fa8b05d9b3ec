/*
 * Keypad button used by Simon: a press flashes it through its Animator and reports to the parent,
 * which decides whether the button stays down.
 */
using UnityEngine;

public class SimonButton : KeypadButton
{
  public float CurrentGlow;
  public bool Active;
  public GameObject ButtonGO;
  protected Animator animator;

  protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(SimonButton));

  public override void Awake()
  {
    base.Awake();
    animator = GetComponent<Animator>();
  }

  public void Glow()
  {
    animator.SetTrigger("Flash");
  }

  public override void ShowPressed()
  {
    Glow();
  }

  [ContextMenu("Interact")]
  public override void Interact()
  {
    // Presses are ignored while the parent is locked.
    if (ParentComponent != null && ParentComponent.IsLocked())
    {
      return;
    }
    if (!IsStayingDown)
    {
      StopAllCoroutines();
      ShowPressed();
      isBeingPushed = true;
      SetAnimation(AnimationState.PushDown);
      // SimonComponent.ButtonDown always returns false, so under that parent the button never
      // stays down and the wrong-flash routine runs.
      if (ParentComponent != null && ParentComponent.ButtonDown(ButtonIndex))
      {
        IsStayingDown = true;
        SetLEDState(LEDState.Correct);
      }
      else if (gameObject.activeInHierarchy)
      {
        // A coroutine can only start on an active object, hence the activeInHierarchy check.
        StartCoroutine(FlashWrongRoutine());
      }
      if (OnPush != null)
      {
        OnPush();
      }
      KTInputManager.Instance.AddInteractionPunch(transform.position, PunchAmplitudeModifier, 0.75f, 0.3f);
    }
  }

  public override void InteractEnded()
  {
    if (ParentComponent != null && ParentComponent.IsLocked())
    {
      return;
    }
    // Only a press that is still held and not latched down is released and reported as ButtonUp.
    if (isBeingPushed && !IsStayingDown)
    {
      SetAnimation(AnimationState.Release);
      if (ParentComponent != null)
      {
        ParentComponent.ButtonUp(ButtonIndex);
      }
    }
    isBeingPushed = false;
    base.InteractEnded();
  }
}
