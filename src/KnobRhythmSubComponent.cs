/*
 * Turns a knob between two set local rotations: off in Awake and whenever the base class reports a
 * reset, and on when the base class reports an interaction.
 */
using UnityEngine;

public class KnobRhythmSubComponent : RhythmSubComponent
{
    public Vector3 OnRotation;
    public Vector3 OffRotation;
    
    public Transform Knob;

    public bool On
    {
        set
        {
            if (value)
                Knob.localRotation = Quaternion.Euler(OnRotation);
            else
                Knob.localRotation = Quaternion.Euler(OffRotation);
        }
    }

    protected virtual void Awake()
    {
        On = false;
    }

    protected override void HandleInteraction()
    {
        On = true;
    }

    protected override void HandleReset()
    {
        On = false;
    }
}
