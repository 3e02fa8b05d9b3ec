/*
 * Builds NumStages pairs of off and on LEDs spaced evenly along local Z across a 0.105 bar.
 * SetStage then lights the first N of them. SetStage needs the arrays that Awake creates.
 */
using UnityEngine;


public class StageIndicatorBar : MonoBehaviour
{
	public int NumStages;

	protected GameObject[] LED_Off;
	protected GameObject[] LED_On;

	public void Awake()
	{
		float barLength = 0.105f;

		// With NumStages 4, spacing is 0.021 and the LEDs sit at -0.0315, -0.0105, 0.0105 and
		// 0.0315, centred on the bar.
		float spacing = barLength / ((float)this.NumStages + 1);
		float cumulativeDepth = (barLength / -2f) + spacing;
		float bumpOffset = 0;
		LED_Off = new GameObject[NumStages];
		LED_On = new GameObject[NumStages];

		for (int i = 0; i < this.NumStages; i++)
		{
			var LED_off = Instantiate(Prefabs.Instance.StageIndicatorLED_Off) as GameObject;
			LED_off.name = string.Format("LED_Off_{0}", i);
			LED_off.transform.parent = this.transform;
			LED_off.transform.localRotation = Quaternion.identity;
			LED_off.transform.localPosition = new Vector3(0, bumpOffset, cumulativeDepth);
			this.LED_Off[i] = LED_off;

			var LED_on = Instantiate(Prefabs.Instance.StageIndicatorLED_On) as GameObject;
			LED_on.name = string.Format("LED_On_{0}", i);
			LED_on.transform.parent = this.transform;
			LED_on.transform.localRotation = Quaternion.identity;
			LED_on.transform.localPosition = new Vector3(0, bumpOffset, cumulativeDepth);
			this.LED_On[i] = LED_on;

			cumulativeDepth += spacing;
		}

		SetStage(0);
	}

	public void SetStage(int stageNum)
	{
		for (int i = 0; i < this.LED_Off.Length; i++)
		{
			// Stage 0 or below shows all LEDs off, and any stage of NumStages or more shows all of
			// them on.
			if (i < stageNum)
			{
				this.LED_Off[i].SetActive(false);
				this.LED_On[i].SetActive(true);
			}
			else
			{
				this.LED_Off[i].SetActive(true);
				this.LED_On[i].SetActive(false);
			}
		}
	}
}
