/*
 * Shows one sub-component at a time under MovementParent and reports interactions with it. Awake
 * maps each SubComponentType to its inspector part, hides them all, and starts on None. OnEnable
 * hooks Interact to each part's InteractiveObject, and OnDisable unhooks it. SwitchToComponent
 * swaps the shown part either at once or by sliding MovementParent out, swapping, and sliding back
 * in, then moves input selection to the new part. Interact ignores input while a slide runs, marks
 * the current part interacted, throws it if Removable, and raises OnInteract.
 */
using log4net;
using System.Collections.Generic;
using UnityEngine;

public class SubComponentMachine : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger(typeof(SubComponentMachine));

    public Rigidbody RemovableRigidbodyPrefab;

    public Transform StartPosition;
    public Transform RestPosition;
    public Transform OutPosition;
    public Transform MovementParent;

    public Selectable SelectableParent;

    public RhythmSubComponent NoSubComponent;
    public RhythmSubComponent StartButton;
    public RhythmSubComponent WarmUpButton1;
    public RhythmSubComponent WarmUpButton2;
    public RhythmSubComponent Wire;
    public RhythmSubComponent Fuse;
    public RhythmSubComponent Switch;
    public RhythmSubComponent Knob;

    public Transform RemoveDirection;
    public Vector3 RemoveVariance;
    public float RemoveForce;
    public Vector3 RemoveTorqueVariance;

    public SubComponentInteractEvent OnInteract;

    protected delegate void NewSelectionDel(RhythmSubComponent newComp);
    protected delegate RhythmSubComponent NewSubComponentDel();

    /// <summary>
    /// Filled once in Awake. Every lookup by currentComp depends on all eight types being present,
    /// None included.
    /// </summary>
    protected Dictionary<RhythmSubComponent.SubComponentType, RhythmSubComponent> subComponents;
    protected RhythmSubComponent.SubComponentType currentComp;

    /// <summary>
    /// Counts slides still running: an animated switch adds one when it starts, and its slide-in
    /// takes one away when done. Overlapping switches keep it above zero until all finish.
    /// </summary>
    protected int animatingCount;
    /// <summary>
    /// One body shared by every removable part. Interact reparents a part to it and throws it, and
    /// each swap puts it to sleep at the world origin for reuse.
    /// </summary>
    protected Rigidbody RemovableRigidbody;

    public RhythmSubComponent CurrentSubComponent
    {
        get
        {
            return subComponents[currentComp];
        }
    }

    protected virtual void Awake()
    {
        // Created with no parent, so its motion does not follow MovementParent.
        RemovableRigidbody = Instantiate(RemovableRigidbodyPrefab) as Rigidbody;
        RemovableRigidbody.gameObject.name = "RhythmHeavenRemovableRigidbody";
        subComponents = new Dictionary<RhythmSubComponent.SubComponentType, RhythmSubComponent>();
        subComponents[RhythmSubComponent.SubComponentType.None] = NoSubComponent;
        subComponents[RhythmSubComponent.SubComponentType.StartButton] = StartButton;
        subComponents[RhythmSubComponent.SubComponentType.WarmUpButton1] = WarmUpButton1;
        subComponents[RhythmSubComponent.SubComponentType.WarmUpButton2] = WarmUpButton2;
        subComponents[RhythmSubComponent.SubComponentType.Wire] = Wire;
        subComponents[RhythmSubComponent.SubComponentType.Fuse] = Fuse;
        subComponents[RhythmSubComponent.SubComponentType.Switch] = Switch;
        subComponents[RhythmSubComponent.SubComponentType.Knob] = Knob;
        foreach (RhythmSubComponent comp in subComponents.Values)
        {
            comp.gameObject.SetActive(false);
        }
        // Set before the call because SwitchToComponent reads the outgoing part from currentComp.
        currentComp = RhythmSubComponent.SubComponentType.None;
        SwitchToComponent(RhythmSubComponent.SubComponentType.None, false, 0);
    }

    protected virtual void OnEnable()
    {
        // The None part is not hooked, so it never reaches Interact.
        StartButton.GetComponent<InteractiveObject>().OnInteract += Interact;
        WarmUpButton1.GetComponent<InteractiveObject>().OnInteract += Interact;
        WarmUpButton2.GetComponent<InteractiveObject>().OnInteract += Interact;
        Wire.GetComponent<InteractiveObject>().OnInteract += Interact;
        Fuse.GetComponent<InteractiveObject>().OnInteract += Interact;
        Switch.GetComponent<InteractiveObject>().OnInteract += Interact;
        Knob.GetComponent<InteractiveObject>().OnInteract += Interact;
    }

    protected virtual void OnDisable()
    {
        StartButton.GetComponent<InteractiveObject>().OnInteract -= Interact;
        WarmUpButton1.GetComponent<InteractiveObject>().OnInteract -= Interact;
        WarmUpButton2.GetComponent<InteractiveObject>().OnInteract -= Interact;
        Wire.GetComponent<InteractiveObject>().OnInteract -= Interact;
        Fuse.GetComponent<InteractiveObject>().OnInteract -= Interact;
        Switch.GetComponent<InteractiveObject>().OnInteract -= Interact;
        Knob.GetComponent<InteractiveObject>().OnInteract -= Interact;
    }

    /// <summary>
    /// duration covers both halves of an animated switch: duration 1 gives 0.5 s out and 0.5 s in.
    /// delay applies only before the slide out. When animated is false, the swap and selection
    /// happen at once and duration and delay are not used.
    /// </summary>
    public virtual void SwitchToComponent(RhythmSubComponent.SubComponentType subComp, bool animated, float duration, float delay = 0f)
    {
        KTInputManager controls = SceneManager.Instance.KTInputManager;
        RhythmSubComponent lastComp = subComponents[currentComp];
        Selectable lastSelectable = lastComp.GetComponent<Selectable>();
        // Records whether input is on the outgoing part so the new part can take it. The old part
        // is deselected and the parent's children cleared so nothing refers to it during the swap.
        bool selectNewComp = lastSelectable == controls.GetCurrentSelectable();
        if (selectNewComp && lastSelectable != null)
            lastSelectable.HandleDeselect(null);
        SelectableParent.Children = new Selectable[0];
        SelectableParent.Init();

        // Runs after the swap, when currentComp already holds the new type. The selection check is
        // repeated because it can change during a slide. A real part becomes the only child of
        // SelectableParent; for None the parent gets no children and may be selected itself.
        NewSelectionDel setupNewSelection = delegate (RhythmSubComponent newComp)
        {
            selectNewComp = lastSelectable == controls.GetCurrentSelectable();
            if (currentComp != RhythmSubComponent.SubComponentType.None)
            {
                Selectable newSelectable = newComp.GetComponent<Selectable>();
                this.SelectableParent.Children = new Selectable[1];
                this.SelectableParent.Children[0] = newSelectable;
                this.SelectableParent.Init();
                if (selectNewComp)
                    controls.Select(newSelectable);
            }
            else
            {
                this.SelectableParent.Children = new Selectable[0];
                this.SelectableParent.Init();
                if (selectNewComp)
                    controls.Select(this.SelectableParent);
            }
        };

        NewSubComponentDel setupNewComp = delegate
        {
            // The outgoing part is the one shown at the swap, not at the request: a switch asked
            // for during another's slide out finds that one's new part shown by now.
            lastComp = subComponents[currentComp];
            // Brings a thrown part back from the shared rigidbody before it is hidden.
            lastComp.transform.parent = MovementParent;

            lastComp.gameObject.SetActive(false);

            // Stops any motion left from a throw and moves the body back to the origin before the
            // next part can be thrown.
            RemovableRigidbody.Sleep();
            RemovableRigidbody.transform.position = Vector3.zero;
            RemovableRigidbody.transform.rotation = Quaternion.identity;

            currentComp = subComp;
            RhythmSubComponent newComp = subComponents[currentComp];
            // Reset before the part is shown, so a HandleReset change such as a knob or switch
            // rotation is in place when it appears.
            newComp.Interacted = false;
            newComp.transform.parent = MovementParent;
            // Local transform is reset in full because a thrown part may come back moved, turned
            // or scaled.
            newComp.transform.localPosition = Vector3.zero;
            newComp.transform.localRotation = Quaternion.identity;
            newComp.transform.localScale = Vector3.one;
            newComp.gameObject.SetActive(true);
            return newComp;
        };

        if (animated)
        {
            // Goes up before the tween starts, so Interact is blocked from the first frame of the
            // slide out.
            animatingCount++;
            LeanTween.moveLocal(MovementParent.gameObject, OutPosition.localPosition, duration / 2).setDelay(delay).setOnComplete(delegate
            {
                RhythmSubComponent newComp = setupNewComp();
                // Jumps to StartPosition so the new part slides in from there to RestPosition
                // rather than back along the exit path.
                MovementParent.transform.localPosition = StartPosition.localPosition;
                LeanTween.moveLocal(MovementParent.gameObject, RestPosition.localPosition, duration / 2).setOnComplete(delegate
                {
                    setupNewSelection(newComp);
                    animatingCount--;
                });
            });
        }
        else
        {
            RhythmSubComponent newComp = setupNewComp();
            setupNewSelection(newComp);
            // Without animation, the parent is placed straight at RestPosition.
            MovementParent.transform.localPosition = RestPosition.localPosition;
        }
    }

    public virtual void Interact(InteractiveObject obj)
    {
        // Input during any slide is dropped, not queued.
        if (animatingCount > 0) return;
        RhythmSubComponent currentComp = subComponents[this.currentComp];
        // A mismatch is only logged; the interaction still goes to the part currently shown.
        if (obj.GetComponent<RhythmSubComponent>() != currentComp)
        {
            logger.ErrorFormat("Received interaction from {0} when the current component is {1} (type {2})", obj.GetComponent<RhythmSubComponent>(), currentComp, this.currentComp);
        }
        // Only the first interaction counts. Later ones do nothing until a switch sets Interacted
        // back to false.
        if (!currentComp.Interacted)
        {
            currentComp.Interacted = true;

            if (currentComp.Removable)
            {
                currentComp.transform.parent = RemovableRigidbody.transform;
                Vector3 direction = RemoveDirection.forward;
                // Tilts RemoveDirection.forward by a random angle in degrees on each axis, within
                // plus or minus RemoveVariance. For example, (10,0,0) tilts it by up to 10 degrees
                // about x.
                direction = Quaternion.Euler(new Vector3() {
                    x = Random.Range(-this.RemoveVariance.x, this.RemoveVariance.x),
                    y = Random.Range(-this.RemoveVariance.y, this.RemoveVariance.y),
                    z = Random.Range(-this.RemoveVariance.z, this.RemoveVariance.z) })
                    * direction;
                // Combined with VelocityChange, which ignores mass, this makes RemoveForce the
                // added speed: 3 adds 3 units per second along the tilted direction.
                direction *= RemoveForce;
                RemovableRigidbody.AddForce(direction, ForceMode.VelocityChange);
                Vector3 torque = new Vector3();
                torque.x = Random.Range(-RemoveTorqueVariance.x, RemoveTorqueVariance.x);
                torque.y = Random.Range(-RemoveTorqueVariance.y, RemoveTorqueVariance.y);
                torque.z = Random.Range(-RemoveTorqueVariance.z, RemoveTorqueVariance.z);
                // VelocityChange here adds angular velocity, in radians per second, up to
                // RemoveTorqueVariance on each axis.
                RemovableRigidbody.AddTorque(torque, ForceMode.VelocityChange);
                // A thrown part is deselected so input focus does not stay on it while it flies
                // off.
                currentComp.GetComponent<Selectable>().HandleDeselect(null);
            }

            // Raised after Interacted is set and after any throw, with the part's type rather than
            // the part itself.
            if (OnInteract != null)
                OnInteract(this.currentComp);
        }
    }

    protected virtual void OnDrawGizmosSelected()
    {
        // Draws a line one unit long along the throw direction, before any random tilt.
        Gizmos.DrawLine(transform.position, transform.position + RemoveDirection.forward);
    }

    public delegate void SubComponentInteractEvent(RhythmSubComponent.SubComponentType subComponent);
}
