/*
 * Two-position switch that rotates about local Z between the off and on angles and reports each
 * flip through OnToggle. SetInitialState snaps into place without raising the event, while Toggle
 * animates and notifies.
 */
using UnityEngine;
using Events;
using DarkTonic.MasterAudio;

public class ToggleSwitch : InteractiveObject
{
    public bool ToggleState { get; protected set; }

    public float OffStateZRotation = 30;
    public float OnStateZRotation = -30;
    public float AnimationTime = 0.1f;

    public ToggleEvent OnToggle;

    #region Public API

    public void SetInitialState(bool isEnabled) {
        ToggleState = isEnabled;
        if (ToggleState) {
            transform.localRotation = Quaternion.Euler(0, 0, OnStateZRotation);
        } else {
            transform.localRotation = Quaternion.Euler(0, 0, OffStateZRotation);
        }
    }

    public override void Interact() {
        this.Toggle();
        base.Interact();
    }

    [ContextMenu("Test Toggle")]
    public void Toggle() {
        // Listeners receive the new state. For example, flipping from off sends true after
        // starting a short tween to OnStateZRotation, then adds the input punch and sound
        // feedback.
        ToggleState = !ToggleState;
        if(ToggleState) {
            LeanTween.rotateLocal(gameObject, new Vector3(0, 0, OnStateZRotation), AnimationTime);
        } else {
            LeanTween.rotateLocal(gameObject, new Vector3(0, 0, OffStateZRotation), AnimationTime);
        }
        // The null check covers the case where nothing is subscribed.
        if (OnToggle != null) {
            OnToggle(ToggleState);
        }
        KTInputManager.Instance.AddInteractionPunch(this.transform.position, 1.0f, 0.75f, 0.3f);
        MasterAudio.PlaySound3DAndForget("press-in", this.transform);
    }
    #endregion
}
