/*
 * Drives a tutorial button under a lid; the lid opens on module selection or on interaction,
 * depending on LidBehaviour. A press starts a timer that Update advances, and past half a second
 * IsHolding turns true. Release resets the timer, shows the LED-off object and fires
 * OnReleaseAction.
 */
using UnityEngine;

public class TutorialButtonComponent : MonoBehaviour, PressableButton.IParent
{

	public System.Action OnReleaseAction;
	#region Enums
	public enum OpenLidBehaviour
	{
		OnSelection,
		OnInteraction,
	}

	#endregion

	#region Public Variables
	public PressableButton button;
	public GameObject LED_Off;
	public Animator LidAnimator;

	public OpenLidBehaviour LidBehaviour = OpenLidBehaviour.OnInteraction;

	#endregion


	#region Protected Variables

	protected float pressThreshold = 0.5f;
	protected float heldDuration = 0;
	protected bool isLidOpen;
	protected Selectable moduleSelectable;
	protected Selectable buttonSelectable;

	#endregion

	#region Properties
	public BombGame.ButtonColor ButtonColor { get; protected set; }
	public BombGame.ButtonInstruction ButtonInstruction { get; protected set; }
	public BombGame.BigButtonLEDColor IndicatorColor { get; protected set; }
	public bool IsHolding { get; protected set; }
	#endregion

	#region Unity Lifecycle

	protected void Start ()
	{
		// -1 marks "not held": Update advances the timer only while it is above -1, and OnHold
		// restarts it at 0.
		heldDuration = -1;
		button.parentComponent = this;
		SetButtonInstruction(BombGame.ButtonInstruction.Press);
		button.SetColor(BombGame.ButtonColor.red);
		IsHolding = false;
		SetIndicatorOff();
		
		moduleSelectable = GetComponent<Selectable>();
		moduleSelectable.OnSelect += OnModuleSelect;
		moduleSelectable.OnDeselect += OnModuleDeselect;
		moduleSelectable.OnInteract += OnModuleInteract;
		
		buttonSelectable = button.GetComponent<Selectable>();
		buttonSelectable.OnDeselect += OnButtonDeselect;
		buttonSelectable.OnCancel += OnButtonCancel;
	}

	void Update ()
	{
		// The threshold test runs before the increment, so IsHolding flips one frame after
		// heldDuration passes 0.5.
		if (heldDuration> pressThreshold && !IsHolding)
		{
			IsHolding = true;
		}

		if (heldDuration > -1)
		{
			heldDuration += Time.deltaTime;
		}
	}

	#endregion

	#region Public Interface

	protected bool OnModuleInteract ()
	{
		if (LidBehaviour == OpenLidBehaviour.OnInteraction)
		{
			OpenLid();
		}

		return true;
	}

	public void OnModuleSelect ()
	{
		if (LidBehaviour == OpenLidBehaviour.OnSelection)
		{
			OpenLid();
		}
	}

	public void OnModuleDeselect (Selectable newSelectable)
	{
		// Moving selection to one of the module's children keeps the lid open, while a null
		// selectable or one outside the module closes it.
		if (LidBehaviour == OpenLidBehaviour.OnSelection && isLidOpen)
		{
			bool keepOpen = false;
			if (newSelectable != null)
			{
				for (int i = 0; i < moduleSelectable.Children.Length; i++)
				{
					if (moduleSelectable.Children[i] == newSelectable)
					{
						keepOpen = true;
						break;
					}
				}
			}

			if (!keepOpen)
			{
				CloseLid();
			}
		}
	}

	public void OnButtonDeselect (Selectable newSelectable)
	{
		// This runs under both lid behaviours: leaving the button for anything but the module
		// closes the lid.
		if (newSelectable != moduleSelectable)
		{
			CloseLid();
		}
	}

	public void OnButtonCancel ()
	{
		if (LidBehaviour == OpenLidBehaviour.OnInteraction)
		{
			CloseLid();
		}
	}
	#endregion

	#region Protected Interface
	private void OpenLid ()
	{
		// The guard skips animator writes when the lid is already in the wanted state.
		if (!isLidOpen)
		{
			isLidOpen = true;
			LidAnimator.SetBool("IsLidOpen", isLidOpen);
		}
	}

	private void CloseLid ()
	{
		if (isLidOpen)
		{
			isLidOpen = false;
			LidAnimator.SetBool("IsLidOpen", isLidOpen);
		}
	}

	private void SetButtonInstruction (BombGame.ButtonInstruction val)
	{
		ButtonInstruction = val;
		// The enum member name is uppercased for the label, so Press shows as PRESS.
		button.SetText(System.Enum.GetName(typeof(BombGame.ButtonInstruction), val).ToUpper());
	}

	#endregion

	#region Events
	public void OnHold ()
	{
		heldDuration = 0;
		
		KTInputManager.Instance.AddInteractionPunch(transform.position, 0.5f, 0.75f, 0.3f);
	}

	public void OnRelease()
	{
		// The reverse punch plays only for holds longer than one second, measured before the timer
		// is reset below.
		if (heldDuration > 1f)
		{
			KTInputManager.Instance.AddInteractionPunch(transform.position, -0.35f, 0.75f, 0.3f);
		}
		IsHolding = false;
		heldDuration = -1;

		SetIndicatorOff();
		if (OnReleaseAction != null)
		{
			OnReleaseAction();
		}
	}
	#endregion

	protected void SetIndicatorOff()
	{
		LED_Off.SetActive(true);
	}

}
