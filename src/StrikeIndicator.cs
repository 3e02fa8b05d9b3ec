/*
 * Shows strikes with paired inactive and active indicator slots. NumIndicators sets how many slots
 * exist and which body mesh shows, and StrikeCount lights that many slots red. Once StrikeCount
 * reaches NumIndicators, a coroutine blinks every slot. Bomb solve and detonation events, heard
 * only while the component is enabled, stop the blinking. Set NumIndicators before StrikeCount,
 * because the count is clamped to it.
 */
using UnityEngine;
using System.Collections;

using log4net;
using Events;

/// <summary>
/// The Component which displays how many strikes a Bomb has been given.
/// </summary>
public class StrikeIndicator : MonoBehaviour
{
	#region Public Fields
	public GameObject WithStrikesMesh;
	public GameObject WithoutStrikesMesh;
	public GameObject[] InactiveStrikeIndicators;
	public VertexColor[] ActiveStrikeIndicators;

	public Color RedColour;
	public Color GreenColour;

	public float PanicBlinkRate;
	#endregion

	#region Private Fields
	protected static readonly ILog Logger = LogManager.GetLogger(typeof(StrikeIndicator));
	private int numIndicators;
	private int strikeCount;
	#endregion

	#region Properties
	public int NumIndicators
	{
		get { return this.numIndicators; }
		set
		{
			// Clamped to the number of slots; with 3 slots, setting 5 gives 3. WithStrikesMesh
			// shows when the result is above 0, otherwise WithoutStrikesMesh.
			this.numIndicators = Mathf.Clamp(value, 0, this.ActiveStrikeIndicators.Length);

			this.WithStrikesMesh.SetActive(this.numIndicators > 0);
			this.WithoutStrikesMesh.SetActive(this.numIndicators == 0);

			for (int i = 0; i < this.ActiveStrikeIndicators.Length; i++)
			{
				this.InactiveStrikeIndicators[i].gameObject.SetActive(i < this.numIndicators);
			}

			for (int i = 0; i < this.ActiveStrikeIndicators.Length; i++)
			{
				this.ActiveStrikeIndicators[i].gameObject.SetActive(i < this.numIndicators);
			}
		}
	}

	public int StrikeCount
	{
		get { return this.strikeCount; }
		set
		{
			// With NumIndicators 3, setting 2 turns slots 0 and 1 red and leaves slot 2 unlit;
			// setting 3 starts the blinking.
			this.strikeCount = Mathf.Clamp(value, 0, this.numIndicators);

			for (int i = 0; i < this.InactiveStrikeIndicators.Length; i++)
			{
				if (i < this.strikeCount)
				{
					this.InactiveStrikeIndicators[i].renderer.enabled = false;
					this.ActiveStrikeIndicators[i].renderer.enabled = true;
					this.ActiveStrikeIndicators[i].VertColor = this.RedColour;
				}
				else
				{
					this.InactiveStrikeIndicators[i].renderer.enabled = true;
					this.ActiveStrikeIndicators[i].renderer.enabled = false;
				}
			}

			// Any lower count stops a running blink.
			if (this.strikeCount == this.numIndicators)
			{
				this.StartPanic();
			}
			else
			{
				this.StopPanic();
			}
		}
	}
	#endregion

	#region Protected
	protected void Awake()
	{
		// A length mismatch is only logged; every loop below indexes both arrays with the same
		// index.
		if (this.InactiveStrikeIndicators.Length != this.ActiveStrikeIndicators.Length)
		{
			Logger.Error("InactiveStrikeIndicators is not the same length as ActiveStrikeIndicators!");
		}

		this.SetAllIndicatorsOff();
	}

	/// <summary>
	/// Subscribed only while enabled, so a disabled or destroyed indicator receives no solve or
	/// detonation events.
	/// </summary>
	protected void OnEnable()
	{
		BombEvents.OnBombSolved += this.OnBombSolved;
		BombEvents.OnBombDetonated += this.OnBombDetonated;
    }

	protected void OnDisable()
	{
		BombEvents.OnBombSolved -= this.OnBombSolved;
		BombEvents.OnBombDetonated -= this.OnBombDetonated;
    }

	protected void StartPanic()
	{
		this.StartCoroutine(this.BlinkRoutine());
    }

	protected void StopPanic()
	{
		// StopAllCoroutines halts every coroutine on this component, BlinkRoutine included.
		this.StopAllCoroutines();
    }

	protected IEnumerator BlinkRoutine()
	{
		// Runs until stopped, turning every slot red and then off every PanicBlinkRate seconds. It
		// toggles renderers only, so slots deactivated by NumIndicators stay hidden.
		while (true)
		{
			this.SetAllIndicatorsOn(this.RedColour);
			yield return new WaitForSeconds(this.PanicBlinkRate);

			this.SetAllIndicatorsOff();
			yield return new WaitForSeconds(this.PanicBlinkRate);
		}
	}

	protected void OnBombSolved()
	{
		// Blinking stops, but the slots keep whatever state the last blink step left.
		this.StopPanic();
	}

	/// <summary>
	/// When it pops just go off please
	/// </summary>
	protected void OnBombDetonated()
	{
		// Blinking stops first, so it cannot relight the slots after they are turned off.
		this.StopPanic();
		this.SetAllIndicatorsOff();
	}

	protected void SetAllIndicatorsOn(Color newColour)
	{
		for (int i = 0; i < this.InactiveStrikeIndicators.Length; i++)
		{
			this.InactiveStrikeIndicators[i].renderer.enabled = false;
			this.ActiveStrikeIndicators[i].renderer.enabled = true;
			this.ActiveStrikeIndicators[i].VertColor = newColour;
		}
	}

	protected void SetAllIndicatorsOff()
	{
		for (int i = 0; i < this.InactiveStrikeIndicators.Length; i++)
		{
			this.InactiveStrikeIndicators[i].renderer.enabled = true;
			this.ActiveStrikeIndicators[i].renderer.enabled = false;
		}
	}
	#endregion
}
