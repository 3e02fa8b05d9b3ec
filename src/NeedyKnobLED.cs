/*
 * Shows one LED as lit or unlit by toggling PassLED and InactiveLED as a pair, and can blink it
 * with a coroutine. panicCoroutine holds the running blink, so StartPanic never starts a second
 * one and StopPanic can stop it. SetPass and SetInactive stop any blink before setting a steady
 * state.
 */
using System.Collections;
using UnityEngine;

public class NeedyKnobLED : MonoBehaviour
{
    public float PanicBlinkRate;
    public Renderer InactiveLED;
    public GameObject PassLED;
    protected Coroutine panicCoroutine;

    protected void Awake()
    {
        SetOff();
    }

    public void SetStrike()
    {
        SetOn(LightType.Strike);
    }

    [ContextMenu("SetPass")]
    public void SetPass()
    {
        StopPanic();
        SetOn(LightType.Pass);
    }

    [ContextMenu("PanicTest")]
    public void StartPanic()
    {
        if (panicCoroutine == null)
        {
            panicCoroutine = StartCoroutine(BlinkRoutine());
        }
    }

    public void StopPanic()
    {
        if (panicCoroutine != null)
        {
            StopCoroutine(panicCoroutine);
            panicCoroutine = null;
        }
    }

    /// <summary>
    /// Alternates lit and unlit every PanicBlinkRate seconds until stopped, so one full blink takes
    /// twice that time.
    /// </summary>
    protected IEnumerator BlinkRoutine()
    {
        while (true)
        {
            SetOn(LightType.Strike);
            yield return new WaitForSeconds(PanicBlinkRate);
            SetOff();
            yield return new WaitForSeconds(PanicBlinkRate);
        }
    }

    public void SetInactive()
    {
        StopPanic();
        SetOff();
    }

    protected void SetOn(LightType type)
    {
        PassLED.gameObject.SetActive(true);
        InactiveLED.enabled = false;
    }

    protected void SetOff()
    {
        PassLED.gameObject.SetActive(false);
        InactiveLED.enabled = true;
    }

    protected enum LightType
    {
        Strike,
        Pass
    }
}
