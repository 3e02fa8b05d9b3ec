/*
 * Keeps one of three light objects active at a time. A strike shows the strike light for
 * StrikeFlashTime seconds, then the pass light if SetPass has run by then, otherwise the inactive
 * one; SetPass cancels any running flash.
 */
using System.Collections;

using UnityEngine;

/// <summary>
/// A module's status light: off, flashing red on a strike, green once the module has passed.
/// </summary>
public class StatusLight : MonoBehaviour
{
    public GameObject InactiveLight;
    public GameObject StrikeLight;
    public GameObject PassLight;

    public float StrikeFlashTime = 1f;

    protected bool hasPassed;

    protected void Awake()
    {
        ShowLight(InactiveLight);
    }

    public void FlashStrike()
    {
        // Cancelling the earlier flash restarts the timing, so each strike shows red for a full
        // StrikeFlashTime.
        StopAllCoroutines();
        StartCoroutine(FlashStrikeRoutine());
    }

    public void SetPass()
    {
        hasPassed = true;
        StopAllCoroutines();
        ShowLight(PassLight);
    }

    protected IEnumerator FlashStrikeRoutine()
    {
        ShowLight(StrikeLight);
        yield return new WaitForSeconds(StrikeFlashTime);
        ShowLight(hasPassed ? PassLight : InactiveLight);
    }

    protected void ShowLight(GameObject light)
    {
        InactiveLight.SetActive(light == InactiveLight);
        StrikeLight.SetActive(light == StrikeLight);
        PassLight.SetActive(light == PassLight);
    }
}
