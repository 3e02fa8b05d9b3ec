/*
 * Fades an LED's material blend value and glow scale by tweening one intensity value; SetIntensity
 * starts a tween from the last applied value, and Blink loops such tweens in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdjustableIntensityLED : MonoBehaviour
{
  public MeshRenderer LEDRenderer;
  protected float currentIntensity = 0f;
  public GameObject LightGlow;

  protected void Awake()
  {
    InstanceDestroyer.AddObjectToDestroy(LEDRenderer.gameObject, LEDRenderer.renderer.material);
  }

	public void SetIntensity(float targetIntensity, float time, bool hold)
  {
		if (hold)
		{
			StopAllCoroutines ();
			LeanTween.cancel (gameObject);
		}

		LeanTween.value (gameObject, UpdateMaterialIntensity, currentIntensity, targetIntensity, time);
  }

  protected void UpdateMaterialIntensity(float intensity)
  {
    currentIntensity = intensity;
    LEDRenderer.material.SetFloat("_Blend", intensity);
    // Lerp clamps its factor, so the glow scale stays within 0..1 while _Blend receives the raw
    // value.
    var glowIntensity = Mathf.Lerp(0, 1, currentIntensity);
    LightGlow.transform.localScale = new Vector3(glowIntensity, glowIntensity, glowIntensity);
  }

  public void Blink(float blinkDuration, float maxIntensity)
  {
    StopAllCoroutines();
    StartCoroutine(BlinkCoroutine(blinkDuration, maxIntensity));
  }

  protected IEnumerator BlinkCoroutine(float blinkDuration, float maxIntensity)
  {
    while (true)
    {
		// Each fade takes half of blinkDuration and is followed by a wait of the full duration,
		// e.g. 0.4 gives a 0.2s fade up, 0.2s at max, then the same going dark.
		SetIntensity (maxIntensity, blinkDuration / 2, false);
      yield return new WaitForSeconds(blinkDuration);
		SetIntensity (0, blinkDuration / 2, false);
      yield return new WaitForSeconds(blinkDuration);
    }
  }
}
