/*
 * Base for the parts a machine shows in turn. Setting Interacted to a new value calls
 * HandleInteraction for true or HandleReset for false. Setting the value it already has calls
 * neither.
 */
using UnityEngine;

public class RhythmSubComponent : MonoBehaviour
{
    public bool Removable;

    protected bool interacted;
    public bool Interacted
    {
        get
        {
            return interacted;
        }
        set
        {
            if(value != interacted)
            {
                interacted = value;
                if (interacted)
                    HandleInteraction();
                else
                    HandleReset();
            }
        }
    }

    protected virtual void HandleInteraction()
    {
    }

    protected virtual void HandleReset()
    {
    }

    public enum SubComponentType
    {
        None,
        StartButton,
        WarmUpButton1,
        WarmUpButton2,
        Wire,
        Fuse,
        Switch,
        Knob
    }
}
