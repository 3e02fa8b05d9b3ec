/*
 * Moves this object along the line from StartPoint to EndPoint to show where MorseComponent's
 * current frequency falls between StartFreq and EndFreq. It slides toward the new spot at a fixed
 * rate rather than jumping.
 */
using UnityEngine;

public class FreqMarker : MonoBehaviour
{
    public MorseCodeComponent MorseComponent;

    public Transform StartPoint;
    public Transform EndPoint;

    public int StartFreq = 500;
    public int EndFreq = 600;

    /// <summary>
    /// Speed is measured in fractions of the whole track per second, so at 1/4 a full sweep takes 4
    /// seconds.
    /// </summary>
    public float Speed = 1f/4f;

    protected float currentValue;

    void Awake()
    {
        transform.localPosition = StartPoint.localPosition;
        currentValue = 0;
    }

    void Update()
    {
        float value = (float)(MorseComponent.CurrentFrequency - StartFreq) / (float)(EndFreq - StartFreq);

        if (value != currentValue)
        {
            float prevValue = currentValue;
            float dir = value > currentValue ? Speed : -Speed;
            currentValue += dir * Time.deltaTime;

            // A change in the sign of currentValue - value means this frame's step passed the
            // target, so it snaps to value. For example, 0.49 with a step of 0.02 would overshoot
            // 0.5.
            if (((currentValue - value) > 0 && (prevValue - value) <= 0) ||
                ((currentValue - value) <= 0 && (prevValue - value) > 0))
            {
                currentValue = value;
            }

            transform.localPosition = Vector3.Lerp(StartPoint.localPosition, EndPoint.localPosition, currentValue);
        }
    }
}
