/*
 * Models one wire of the Venn module, with an intact and a snipped mesh for each of six colour
 * combinations, plus an LED and a symbol. The parent sets a state with SetState, then
 * RemoveUnneededColors destroys every mesh pair except the one matching Color and locks the
 * colour. Interact snips the wire once: the Snipped setter notifies the parent's WireSnipped, and
 * RefreshModel swaps in the snipped mesh and moves the Selectable's highlight onto it. The LED
 * reads as off until Activate is called.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using Assets.Scripts.Components.VennWire;
using log4net;

public class VennSnippableWire : InteractiveObject
{

	#region Public Variables
	public GameObject WireRed;
	public GameObject WireBlue;
	public GameObject WireWhite;
	public GameObject WireRedBlue;
	public GameObject WireRedWhite;
	public GameObject WireBlueWhite;
	public GameObject WireSnippedRed;
	public GameObject WireSnippedBlue;
	public GameObject WireSnippedWhite;
	public GameObject WireSnippedRedBlue;
	public GameObject WireSnippedRedWhite;
	public GameObject WireSnippedBlueWhite;

	public GameObject LEDOn;
	public GameObject LEDOff;
	public GameObject LEDGlow;
	public GameObject SymbolText;
	public IWireParent ParentComponent;
	public int WireIndex;
	#endregion
	protected Selectable selectable;

	#region Protected Variables
	protected static ILog logger = LogManager.GetLogger(typeof(VennSnippableWire));

	protected bool isActivated;

	/// <summary>
	/// RemoveUnneededColors sets this once the unused meshes are gone, and from then on SetColor
	/// and RemoveUnneededColors both refuse to run.
	/// </summary>
	protected bool hasColorBeenSet;
	protected bool snipped;
	#endregion

	#region Properties

	public VennWireColor Color { get; protected set; }
	public bool Snipped
	{
		get
		{
			return snipped;
		}
		set
		{
			// Only a change from false to true notifies the parent, so repeated snips report once.
			// The setter leaves the meshes alone, so callers must refresh them.
			if (value != snipped)
			{
				snipped = value;
				if (snipped)
				{
					if (ParentComponent != null)
					{
						ParentComponent.WireSnipped(WireIndex);
					}
				}
			}
		}
	}

	public bool HasSymbol
	{
		get
		{
			// The symbol state lives only in the object's active flag, as SetSymbol sets it.
			return SymbolText.activeSelf;
		}
	}
	public bool IsLEDOn { get; protected set; }
	#endregion


	#region Unity Lifecycle
	public virtual void Awake()
	{
		// use this to initialize LEDGlow meshcolorcontroller to off since it seems to cause issues when its on in awake()
		LEDGlow.SetActive(true);
		LEDGlow.SetActive(false);
	}
	#endregion

	#region Public Interface
	public void SetState(VennWireColor color, bool ledOn, bool symbolOn)
	{
		SetColor(color);
		SetSymbol(symbolOn);
		SetLED(ledOn);
	}

	public void Activate()
	{
		// Later calls do nothing; the first call applies the LED state already recorded by SetLED.
		if (!isActivated)
		{
			isActivated = true;
			RefreshLED();
		}
	}

	protected void SetSymbol(bool enabled)
	{
		SymbolText.SetActive(enabled);
	}

	protected void SetLED(bool enabled)
	{
		IsLEDOn = enabled;
		RefreshLED();
	}

	protected void RefreshLED()
	{
		// Until activation the LED shows off whatever IsLEDOn holds, while SetLED still records
		// the value so Activate can reveal it.
		if (isActivated)
		{
			LEDOn.SetActive(IsLEDOn);
			LEDOff.SetActive(!IsLEDOn);
			LEDGlow.SetActive(IsLEDOn);
		}
		else
		{
			LEDOn.SetActive(false);
			LEDOff.SetActive(true);
			LEDGlow.SetActive(false);
		}
	}

	public void SetColor (VennWireColor newColor)
	{
		if (hasColorBeenSet)
		{
			logger.Error("Tried to set venn wire color, but color has already been set (and thus other colors have already been destroyed).");
			return;
		}

		Color = newColor;
		RefreshModel();
	}

	public void DestroyAllColors ()
	{
		// None matches none of the six combinations, so RemoveUnneededColors then destroys all
		// twelve meshes.
		SetState(VennWireColor.None, false, false);
		RemoveUnneededColors();
	}

	public void RemoveUnneededColors ()
	{
		if (hasColorBeenSet)
		{
			logger.Error("Tried to remove unused colors from venn wire, but other colors have already been destroyed.");
			return;
		}

		// The comparison is exact: Red|Blue keeps only the RedBlue pair and destroys the plain Red
		// and Blue meshes.
		if (Color != VennWireColor.Red)
		{
			Destroy(WireRed.gameObject);
			Destroy(WireSnippedRed.gameObject);
		}
		if (Color != VennWireColor.Blue)
		{
			Destroy(WireBlue.gameObject);
			Destroy(WireSnippedBlue.gameObject);
		}
		if (Color != VennWireColor.White)
		{
			Destroy(WireWhite.gameObject);
			Destroy(WireSnippedWhite.gameObject);
		}
		if (Color != (VennWireColor.Red | VennWireColor.Blue))
		{
			Destroy(WireRedBlue.gameObject);
			Destroy(WireSnippedRedBlue.gameObject);
		}
		if (Color != (VennWireColor.Red | VennWireColor.White))
		{
			Destroy(WireRedWhite.gameObject);
			Destroy(WireSnippedRedWhite.gameObject);
		}
		if (Color != (VennWireColor.Blue | VennWireColor.White))
		{
			Destroy(WireBlueWhite.gameObject);
			Destroy(WireSnippedBlueWhite.gameObject);
		}

		hasColorBeenSet = true;
	}
	#endregion

	#region Protected Interface as a first pass
	protected void RefreshModel ()
	{
		selectable = GetComponent<Selectable>();
		// Red is tested first, then Blue, and any colour with neither bit, None included, shows
		// White; for example, Blue|White selects BlueWhite.
		if ((Color & VennWireColor.Red) == VennWireColor.Red)
		{
			if ((Color & VennWireColor.Blue) == VennWireColor.Blue)
			{
				// Only the chosen pair's active flags change and other meshes stay as they are;
				// the highlight points at whichever mesh of the pair is visible.
				WireRedBlue.SetActive(!snipped);
				WireSnippedRedBlue.SetActive(snipped);
				if (snipped)
				{
					selectable.Highlight = WireSnippedRedBlue.GetComponent<Highlightable>();
				}
				else
				{
					selectable.Highlight = WireRedBlue.GetComponent<Highlightable>();
				}
			}
			else if ((Color & VennWireColor.White) == VennWireColor.White)
			{
				WireRedWhite.SetActive(!snipped);
				WireSnippedRedWhite.SetActive(snipped);
				if (snipped)
				{
					selectable.Highlight = WireSnippedRedWhite.GetComponent<Highlightable>();
				}
				else
				{
					selectable.Highlight = WireRedWhite.GetComponent<Highlightable>();
				}
			}
			else
			{
				WireRed.SetActive(!snipped);
				WireSnippedRed.SetActive(snipped);
				if (snipped)
				{
					selectable.Highlight = WireSnippedRed.GetComponent<Highlightable>();
				}
				else
				{
					selectable.Highlight = WireRed.GetComponent<Highlightable>();
				}
			}
		}
		else if ((Color & VennWireColor.Blue) == VennWireColor.Blue)
		{
			if ((Color & VennWireColor.White) == VennWireColor.White)
			{
				WireBlueWhite.SetActive(!snipped);
				WireSnippedBlueWhite.SetActive(snipped);
				if (snipped)
				{
					selectable.Highlight = WireSnippedBlueWhite.GetComponent<Highlightable>();
				}
				else
				{
					selectable.Highlight = WireBlueWhite.GetComponent<Highlightable>();
				}
			}
			else
			{
				WireBlue.SetActive(!snipped);
				WireSnippedBlue.SetActive(snipped);
				if (snipped)
				{
					selectable.Highlight = WireSnippedBlue.GetComponent<Highlightable>();
				}
				else
				{
					selectable.Highlight = WireBlue.GetComponent<Highlightable>();
				}
			}
		}
		else
		{
			WireWhite.SetActive(!snipped);
			WireSnippedWhite.SetActive(snipped);
			if (snipped)
			{
				selectable.Highlight = WireSnippedWhite.GetComponent<Highlightable>();
			}
			else
			{
				selectable.Highlight = WireWhite.GetComponent<Highlightable>();
			}
		}
	}

	#region InteractiveObject Overrides
	/// <summary>
	/// ContextMenu lets a snip be triggered from the component's menu in the Unity inspector.
	/// </summary>
	[ContextMenu("Snip")]
	public override void Interact ()
	{
		base.Interact ();
		if (!Snipped)
		{
			// The old highlight is switched off before RefreshModel replaces selectable.Highlight,
			// and then the new one is lit. Setting Snipped first runs the parent's rule check
			// before the mesh swap.
			GetComponent<Selectable>().Highlight.Off();
			Snipped = true;
			RefreshModel();
			GetComponent<Selectable>().Highlight.On(Highlightable.HighlightType.Selection);
			KTInputManager.Instance.AddInteractionPunch(transform.position, 1f, 0.75f, 0.3f);
			MasterAudio.PlaySound3DFollowTransformAndForget("snip", transform, 1);
		}
	}
	#endregion
	#endregion
}
