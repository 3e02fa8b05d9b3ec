/*
 * Fills in the title screen's manual-version line and continue prompt at start. The manual website
 * line is left out when the demo settings ask for it, and the click wording is dropped in VR. In
 * VR, the first key press that is not a controller button changes the prompt to say a controller
 * is required. The flag stops this from being applied again.
 */
using UnityEngine;
using Assets.Scripts.Cache;
using Assets.Scripts.Manual;
using Assets.Scripts.Platform;

public class TitleScreen : MonoBehaviour {
	public TMPro.TextMeshPro ManualVersionText;
	public TMPro.TextMeshPro ContinuePromptText;

	protected bool showingGamepadRequiredText = false;

	// Use this for initialization
	protected void Start()
    {
		if (Assets.Scripts.DemoManager.Instance.Settings.HideManualWebsiteReference) {
			ManualVersionText.text = string.Format("Bomb Defusal Manual version {0} required", ManualMetaData.BOMB_CLASSIFICATION);
        }
        else {
			ManualVersionText.text = string.Format("Bomb Defusal Manual version {0} required\nwww.guidebook.example", ManualMetaData.BOMB_CLASSIFICATION);
        }

		if (AbstractPlatformUtil.Instance.IsVRMode()) {
			ContinuePromptText.text = "Press a button to continue";
        } else {
			ContinuePromptText.text = "Press a button or click to continue";
		}
	}

	protected void Update() {
		if (!showingGamepadRequiredText && AbstractPlatformUtil.Instance.IsVRMode() && Input.anyKeyDown) {
			if (!InControl.InputManager.ActiveDevice.AnyButton.WasPressed) {
				showingGamepadRequiredText = true;

				ContinuePromptText.text = "Press a button to continue\nController Required";
			}
		}
	}
}
