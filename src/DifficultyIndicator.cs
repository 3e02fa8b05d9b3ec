/*
 * Turns time per module into a 0–10 difficulty, rotates a needle to it and drives a warning LED.
 */
using UnityEngine;

public class DifficultyIndicator : MonoBehaviour
{
	public GameObject Needle;
	public AdjustableIntensityLED RedLED;
	public float MinDifficultyRotation;
	public float MaxDifficultyRotation;
	public float NeedleTime = 0.1f;
	public LeanTweenType TweenType = LeanTweenType.linear;
	protected float difficulty;

	public float Difficulty
	{
		get { return difficulty; }
		set
		{
			difficulty = value;

			// Difficulty maps linearly onto the rotation range, e.g. 5 lands midway; results
			// outside the range are clamped.
			var rotation = Mathf.Clamp(MinDifficultyRotation + (difficulty / 10) * (MaxDifficultyRotation - MinDifficultyRotation), MinDifficultyRotation, MaxDifficultyRotation);
			LeanTween.rotateLocal(Needle.gameObject, new Vector3(0f, rotation, 0f), NeedleTime).setEase(TweenType);

			if (difficulty < 6)
			{
				RedLED.SetIntensity(0, 0.1f, true);
			}
			else
			{
				// At 6 the interval is 0.1 + 0.4 * 0.5 = 0.3s and at 10 it is 0.1s, so the
				// blinking speeds up.
				var blinkSpeed = Mathf.Clamp(0.1f + (1 - (difficulty / 10)) * 0.5f, 0.1f, 0.5f);
				RedLED.Blink(blinkSpeed, 1f);
			}
		}
	}

	public void Configure (float secondsToSolve, int moduleCount, bool needyIncluded, bool hardcoreMode)
	{
		float minutesPerModule = (secondsToSolve / 60) / moduleCount;
		// E.g. 600 seconds for 5 modules is 2 minutes each, and e^0.5 − 1 ≈ 0.65.
		float difficulty = Mathf.Exp(1f / minutesPerModule) - 1f;
		if (needyIncluded)
			difficulty += 1;

		if (hardcoreMode)
			difficulty += 2;

		Difficulty = Mathf.Clamp(difficulty, 0f, 10f);
	}
}
