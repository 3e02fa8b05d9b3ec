/*
 * A component that forwards gaze interaction, mouse buttons, analog sticks and directional input
 * to optional delegate fields. Each virtual entry point does nothing when its delegate is
 * unassigned, and subclasses such as LockSpinner override them. The isInteracting flag, set by
 * Interact, pairs it with InteractEnded.
 */
using UnityEngine;

/// <summary>
/// Object that can be interacted with through the player controller's gaze.
/// </summary>
public class InteractiveObject : MonoBehaviour {

	public InteractiveEvent OnInteract;
	public InteractiveEvent OnInteractEnded;
	public MouseEvent OnMouseDown;
	public MouseEvent OnMouseUp;
	public AnalogEvent OnHandleAnalog;
	public DirectionEvent OnHandleDirection;

	protected bool isInteracting = false;

	public virtual void Interact() {
		isInteracting = true;
		if (OnInteract != null) {
			OnInteract(this);
		}
	}

	public virtual void InteractEnded() {
		// OnInteractEnded fires only after a matching Interact, so a second call or an unpaired
		// call raises nothing. The flag is cleared in every case.
		if (isInteracting && OnInteractEnded != null) {
			OnInteractEnded(this);
		}
		isInteracting = false;
	}

	public virtual void InputMouseDown(Assets.Scripts.Input.MouseButtons button) {
		if (OnMouseDown != null) {
			OnMouseDown(this, button);
		}
	}

	public virtual void InputMouseUp(Assets.Scripts.Input.MouseButtons button) {
		if (OnMouseUp != null) {
			OnMouseUp(this, button);
		}
	}

	public virtual void HandleAnalog( float horizontal, float vertical) {
		if (OnHandleAnalog != null ) {
			OnHandleAnalog( this, horizontal, vertical);
		}
	}

	/// <summary>
	/// Handles a directional input.
	/// </summary>
	/// <returns><c>true</c>, if direction was handled, <c>false</c> otherwise.</returns>
	/// <param name="direction">Direction.</param>
	public virtual bool HandleDirection( BombGame.Direction direction){
		bool result = false;
		if (OnHandleDirection != null) {
			// For a multicast delegate, only the last subscriber's return value reaches result.
			// OR-ing onto false simply yields that value.
			result |= OnHandleDirection( this, direction );
		}
		return result;
	}

	public delegate void InteractiveEvent(InteractiveObject obj);
	public delegate void MouseEvent(InteractiveObject obj, Assets.Scripts.Input.MouseButtons button);
	public delegate void AnalogEvent(InteractiveObject obj, float horizontal, float vertical);
	public delegate bool DirectionEvent(InteractiveObject obj, BombGame.Direction direction);
}
