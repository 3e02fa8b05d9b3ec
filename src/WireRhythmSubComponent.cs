/*
 * Snips the attached SnippableWire on interaction and restores it on reset.
 */
using UnityEngine;

public class WireRhythmSubComponent : RhythmSubComponent
{
    protected override void HandleInteraction()
    {
        GetComponent<SnippableWire>().Snipped = true;
    }

    protected override void HandleReset()
    {
        GetComponent<SnippableWire>().Snipped = false;
    }
}
