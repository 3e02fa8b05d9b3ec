/*
 * Bomb module holding an oscilloscope display; beyond base setup it does nothing, and ButtonPushed
 * always returns false.
 */
using UnityEngine;

public class OscilloscopeComponent : BombComponent
{
    public Oscilloscope Display;
    private RenderTexture rTexture;

    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public bool ButtonPushed(int index)
    {
        return false;
    }
}
