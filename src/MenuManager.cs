/*
 * Keeps a stack of menu screens parented under this object and animates pushing, swapping and
 * popping them. Screens are built from prefabs on first request and cached inactive; taking one
 * for a transition empties its cache slot, so the next request builds a fresh copy. On a push,
 * every screen already stacked moves one depth further back, and a shared counter waits for all of
 * those moves before the new screen is parented, activated and entered one update later. A pop
 * reverses this, moving the remaining screens forward and resuming the new top. Selection is
 * released on the old top before a change and set up again on the top once the change completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Platform;
using System;
using InControl;
using Assets.Scripts.Utility;


public class MenuManager : MonoBehaviour
{
	public delegate void OnComplete (Action onComplete);

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the most recently awakened manager.
	/// </summary>
	public static MenuManager Instance { get; protected set; }

	public float StackMoveDuration = 0.5f;

	[Tooltip("Index 0 should always be 1, others increasingly smaller down to 0")]
	public float[] StackTransparencySteps;

	[Tooltip("Index 0 should always be Vector3.zero.")]
	public Vector3[] StackLocalPositionSteps;

	[Tooltip("Index 0 should always be 0. To get a higher depth behind lower depths, use negative offsets.")]
	public int[] StackRenderQueueOffsets;

	public VerificationScreen VerificationScreenPrefab;
	public LearnMoreScreenVR LearnMoreScreenVRPrefab;
	public LearnMoreScreenNonVR LearnMoreScreenNonVRPrefab;
	public ControlsScreen ControlsScreenPrefab;
	public ControlsTutorialIntro ControlsTutorialIntroPrefab;
	public ControlsTutorialScreen ControlsTutorialScreenPrefab;
	public ControlsTutorialComplete ControlsTutorialCompletePrefab;
	public DossierTitleMenuScreen DossierTitleMenuScreenPrefab;

	/// <summary>
	/// A key can map to null after TransitionToScreen takes the instance, and LoadScreen treats
	/// that the same as not loaded.
	/// </summary>
	protected Dictionary<ScreenType, MenuScreen> preloadedScreens;
	/// <summary>
	/// The top of the stack is the front screen, which sits at depth 0 in MoveToDepth calls.
	/// </summary>
	protected Stack<MenuScreen> screenStack;
	public Animator CameraAnimator;


	#region Stack Movement

	public enum ScreenType
	{
		None,
		VerificationScreen,
		LearnMoreScreen,
		ControlsScreen,
		ControlsTutorialIntro,
		ControlsTutorialScreen,
		ControlsTutorialComplete,
		DossierMenuScreen
	}


	public enum TransitionType
	{
		Push,
		Swap
	}


	/// <summary>
	/// Shared by the push and pop paths: how many MoveToDepth callbacks to wait for and how many
	/// have arrived so far. Starting another transition before one finishes resets them.
	/// </summary>
	protected int stackChangeOnCompleteTargetCount;
	protected int stackChangeOnCompleteCurrentCount;

	#endregion


	#region Overall Control

	private void Awake()
	{
		Instance = this;
		screenStack = new Stack<MenuScreen>();
		preloadedScreens = new Dictionary<ScreenType, MenuScreen>();
	}


	private void OnDestroy()
	{
		Instance = null;
	}


	/// <summary>
	/// Returns the cached screen for the type, or instantiates the matching prefab, calls Load,
	/// deactivates it and caches it. ScreenType.None returns null. LearnMoreScreen picks the VR or
	/// non-VR prefab by the platform mode at load time.
	/// </summary>
	public MenuScreen LoadScreen(ScreenType screen)
	{
		MenuScreen s = preloadedScreens.ContainsKey(screen) ? preloadedScreens[screen] : null;

		// If it's not there, load it.
		if (s == null && screen != ScreenType.None) {
			switch (screen) {
			case ScreenType.VerificationScreen:
				s = Instantiate(MenuManager.Instance.VerificationScreenPrefab) as MenuScreen;
				break;
			case ScreenType.LearnMoreScreen:
				if( AbstractPlatformUtil.Instance.IsVRMode() )
				{
					s = Instantiate(MenuManager.Instance.LearnMoreScreenVRPrefab) as MenuScreen;
				}
				else
				{
					s = Instantiate(MenuManager.Instance.LearnMoreScreenNonVRPrefab) as MenuScreen;
				}
				break;
			case ScreenType.ControlsScreen:
				s = Instantiate(MenuManager.Instance.ControlsScreenPrefab) as MenuScreen;
				break;
			case ScreenType.ControlsTutorialIntro:
				s = Instantiate(MenuManager.Instance.ControlsTutorialIntroPrefab) as MenuScreen;
				break;
			case ScreenType.ControlsTutorialScreen:
				s = Instantiate(MenuManager.Instance.ControlsTutorialScreenPrefab) as MenuScreen;
				break;
			case ScreenType.ControlsTutorialComplete:
				s = Instantiate(MenuManager.Instance.ControlsTutorialCompletePrefab) as MenuScreen;
				break;
			case ScreenType.DossierMenuScreen:
				s = Instantiate(MenuManager.Instance.DossierTitleMenuScreenPrefab) as MenuScreen;
				break;
			}

			s.Load();
			s.gameObject.SetActive(false);
			preloadedScreens[screen] = s;
		}
		return s;
	}


	/// <summary>
	/// Slots emptied by TransitionToScreen hold null and are skipped, so screens already handed to
	/// the stack are not destroyed here.
	/// </summary>
	public void UnloadScreens()
	{
		// Destroy all the old screens.
		foreach (MenuScreen s in preloadedScreens.Values) {
			if (s != null) {
				Destroy(s.gameObject);
			}
		}
		preloadedScreens.Clear();
	}


	/// <summary>
	/// Nulling the slot hands the instance over to the stack, so a later request for the same type
	/// loads a new copy.
	/// </summary>
	public void TransitionToScreen(ScreenType screen, TransitionType transitionType, Action onComplete = null)
	{
		MenuScreen s = LoadScreen(screen);
		preloadedScreens[screen] = null;
		
		TransitionToScreen(s, transitionType, onComplete);
	}


	/// <summary>
	/// A null screen means nothing is entered; PopScreen relies on this with Swap to remove the
	/// last screen. With an empty stack the screen is entered directly, whatever transitionType
	/// says.
	/// </summary>
	protected void TransitionToScreen(MenuScreen screen, TransitionType transitionType, Action onComplete = null)
	{
		if (screen != null) {
			screen.gameObject.SetActive(false);
		}

		if (screenStack.Count > 0) {
			screenStack.Peek().ReleaseSelection();
		}

		// Runs once the new screen has finished entering, or at once when there is none, to
		// restore selection on whatever is now on top.
		Action changeCompleteDel = delegate() {
			if (screenStack.Count > 0) {
				screenStack.Peek().SetupSelection();
			}
			if( onComplete != null )
			{
				onComplete();
			}
		};
		
		// Helper for the actual new-screen-related stuff.
		Action enterDel = delegate () {
				if (screen != null) {
					// The push and activation happen only after the next update, so during the
					// current frame the stack does not yet contain the new screen.
					StartCoroutine( Util.PerformDelegateAfterNextUpdate(delegate() 
					{
						screenStack.Push(screen);
						screen.transform.parent = transform;
						screen.transform.localPosition = Vector3.zero;
						screen.transform.localScale = Vector3.one;
						screen.gameObject.SetActive(true);
						screen.EnterScreen(changeCompleteDel);
						// Gives the newly shown screen's renderers a RenderQueueOffeset component
						// once the screen is active.
						PrepareRenderQueueOffsets(screen.transform);
					}));
				} else {
					changeCompleteDel();
				}
		};

		// Helper to trigger it after the above two things that aren't transitions are done.
		Action pushChangeDelegate = delegate() {
			// Each stacked screen calls this once when its depth move ends, and only the last call
			// triggers enterDel. Example: with 3 screens stacked the target is 3, so the new
			// screen enters on the third callback.
			stackChangeOnCompleteCurrentCount++;
			if (stackChangeOnCompleteCurrentCount == stackChangeOnCompleteTargetCount) {
				enterDel();
			}
		};


		// If we've got things in the stack, do stuff.  If there's nothing, just put 'screen' on it and move on.
		if (screenStack.Count > 0) {
			switch (transitionType) {
			case TransitionType.Push: {
					stackChangeOnCompleteCurrentCount = 0;
					stackChangeOnCompleteTargetCount = screenStack.Count;

					// Move everything back
					screenStack.Peek().Pause();
					// Enumerating a Stack runs from the top down, so the current top goes to depth
					// 1, the next to 2, and so on, which leaves depth 0 for the new screen.
					int i = 0;
					foreach (MenuScreen screenInStack in screenStack) {
						i++;
						screenInStack.MoveToDepth(i, pushChangeDelegate);
					}
				}
				break;
			case TransitionType.Swap:
				// Swap removes the top screen at once and enters the new one only after the old
				// one has finished leaving; the other stacked screens keep their depths.
				screenStack.Pop().LeaveScreen(delegate() {
					enterDel();
				}, true);
				break;
			}
		} else {
			enterDel();
		}
	}


	/// <summary>
	/// Returns the removed screen, or null when the stack was empty. With fewer than two screens it
	/// falls back to a Swap to null, so the last screen leaves and nothing replaces it.
	/// </summary>
	public virtual MenuScreen PopScreen(Action onComplete = null)
	{
		MenuScreen ret = null;

		if (screenStack.Count < 2) {
			if (screenStack.Count == 1) {
				ret = screenStack.Peek();
			}
			TransitionToScreen(null, TransitionType.Swap, onComplete);
		} else {
			stackChangeOnCompleteTargetCount = screenStack.Count - 1; // -1 because screen we're leaving won't finish
			stackChangeOnCompleteCurrentCount = 0;

			Action popChangeDelegate = delegate() {
				stackChangeOnCompleteCurrentCount++;
				if (stackChangeOnCompleteCurrentCount == stackChangeOnCompleteTargetCount) {
					if (screenStack.Count > 0) {
						screenStack.Peek().SetupSelection();
					}
					if( onComplete != null )
					{
						onComplete();
					}
				}
			};

			ret = screenStack.Pop();
			ret.ReleaseSelection();
			// After the popped screen has left, the rest move forward, with the top going to depth
			// 0 and being resumed. Example: with 3 screens before the pop, 2 remain, the target is
			// 2, and onComplete runs after both moves finish.
			ret.LeaveScreen(delegate() {
				int i = 0;
				foreach (MenuScreen screenInStack in screenStack) {
					// Copied inside each iteration so that every callback resumes its own screen.
					MenuScreen screenCopy = screenInStack;
					bool resume = i == 0;
					screenInStack.MoveToDepth(i, delegate() {
						if (resume) {
							screenCopy.Resume();
						}

						popChangeDelegate();
					});

					i++;
				}
			}, true);
		}
		return ret;
	}

	/// <summary>
	/// Every stacked screen is popped and told to leave with false as the second argument;
	/// afterwards the cached screens are destroyed and unused assets are unloaded.
	/// </summary>
	public void Cleanup()
	{
		// Make sure we're not mid-animation.
		while (screenStack.Count > 0) {
			MenuScreen screen = screenStack.Pop();
			screen.ReleaseSelection();
			screen.LeaveScreen(null, false);
		}

		UnloadScreens();
		Resources.UnloadUnusedAssets();

	}


	/// <summary>
	/// Adds RenderQueueOffeset to each transform in the hierarchy that has a renderer and lacks
	/// one. A transform with ExcludeFromRenderQueueOffset or Highlightable is skipped together with
	/// its whole subtree, because the recursion sits inside the check.
	/// </summary>
	protected static void PrepareRenderQueueOffsets(Transform t)
	{
		if (t.GetComponent<ExcludeFromRenderQueueOffset>() == null && t.GetComponent<Highlightable>() == null ) {
			// Apply a render queue offset for this screen.
			if (t.renderer != null) {
				RenderQueueOffeset rqo = t.GetComponent<RenderQueueOffeset>();
				if (rqo == null ) {
					t.gameObject.AddComponent<RenderQueueOffeset>();
				}
			}

			// Apply it recursively to children.
			for (int i = 0; i < t.childCount; i++) {
				PrepareRenderQueueOffsets(t.GetChild(i));
			}
		}
	}

	#endregion

	#region Misc

	/// <summary>
	/// True if, this frame, the active device pressed Action3, Action4, either trigger or either
	/// bumper, plus Action2 when includeAction2 is set. Action1 is never counted.
	/// </summary>
	public static bool WasIncorrectInput(bool includeAction2 )
	{
		bool wasIncorrectInput = InputManager.ActiveDevice.Action3.WasPressed ||
						 InputManager.ActiveDevice.Action4.WasPressed ||
						 InputManager.ActiveDevice.LeftTrigger.WasPressed ||
						 InputManager.ActiveDevice.RightTrigger.WasPressed ||
						 InputManager.ActiveDevice.LeftBumper.WasPressed ||
						 InputManager.ActiveDevice.RightBumper.WasPressed;

		if( includeAction2 )
		{
			wasIncorrectInput = wasIncorrectInput || InputManager.ActiveDevice.Action2.WasPressed;
		}

		return wasIncorrectInput;
	}


	/// <summary>
	/// Writes the animator's "Holdable" integer parameter and does nothing when no animator is
	/// assigned.
	/// </summary>
	public void SetCameraAnimationTarget( int target )
	{
		if( CameraAnimator != null )
		{
			CameraAnimator.SetInteger("Holdable", target );
		}
	}

	#endregion
}
