/*
 * Models a spring-loaded switch that tilts to RotationPushed while held and springs back to
 * RotationIdle on release, tweened with LeanTween. Interact and InteractEnded drive the animation,
 * the sounds and the OnPush and OnRelease callbacks, and isBeingPushed pairs each release with an
 * earlier push.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class SpringedSwitch : InteractiveObject
{
  public Vector3 RotationIdle;
  public Vector3 RotationPushed;

  public BombGame.VoidDelegate OnPush;
  public BombGame.VoidDelegate OnRelease;

  protected bool isBeingPushed;

  [HideInInspector]
  public Vector3 ButtonOffset;

  protected AnimationState currentAnimationState;

  public float PushDuration = 0.75f;

  public float ReleaseDuration = 0.25f;

  public float PunchAmplitudeModifier = 1f;

  protected virtual void Awake()
  {
    // The switch starts at the idle rotation before any tween runs.
    ButtonOffset = RotationIdle;
    transform.localRotation = Quaternion.Euler(ButtonOffset);
  }

  public enum AnimationState
  {
    PushDown,
    Release
  }

  public void SetAnimation(AnimationState newState)
  {
    currentAnimationState = newState;
    // Cancels any running tween on this object, so a push and a release never rotate it at once.
    LeanTween.cancel(gameObject);
    switch (currentAnimationState)
    {
      case AnimationState.PushDown:
        LeanTween.rotateLocal(gameObject, RotationPushed, PushDuration).setEase(LeanTweenType.easeOutQuint);
        break;
      case AnimationState.Release:
        LeanTween.rotateLocal(gameObject, RotationIdle, ReleaseDuration).setEase(LeanTweenType.easeOutQuint);
        break;
    }
  }

  [ContextMenu("Interact")]
  public override void Interact()
  {
    StopAllCoroutines();
    isBeingPushed = true;
    SetAnimation(AnimationState.PushDown);
    if (OnPush != null)
    {
      OnPush();
    }
    KTInputManager.Instance.AddInteractionPunch(transform.position, PunchAmplitudeModifier, 0.75f, 0.3f);
    MasterAudio.PlaySound3DAndForget("press-in", this.transform);
  }

  public override void InteractEnded()
  {
    // The release animation and sound need an earlier push, while OnRelease is raised on every end
    // of interaction.
    if (isBeingPushed)
    {
      SetAnimation(AnimationState.Release);
      MasterAudio.PlaySound3DAndForget("press-release", this.transform);
    }
    isBeingPushed = false;
    if (OnRelease != null)
    {
      OnRelease();
    }
    base.InteractEnded();
  }
}
