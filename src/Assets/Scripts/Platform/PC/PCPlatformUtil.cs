using System;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.VR;
using UnityEngine;

namespace Assets.Scripts.Platform.PC
{
	public class PCPlatformUtil : AbstractPlatformUtil {
		protected readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(PCPlatformUtil));

		public override void Initialize () {
			// call base
			base.Initialize ();
			
			// parse the command line args looking for commands.
			ParseCommandLineArgs ();
		}
		
		/// <summary>
		/// Arguments are read in order, so when both "-vr" and "-novr" are given the later one
		/// wins, and the same goes for the mirror pair. Unknown arguments are ignored. The settings
		/// are saved even when no flag is present.
		/// </summary>
		protected void ParseCommandLineArgs() {
			// store the args and cycle through them
			String [] args = System.Environment.GetCommandLineArgs();
			for (int nIndex = 0; nIndex < args.Length; ++nIndex) {
				// enables vr mode. if it doesnt find a hmd, it will return to screen mode
				if (args[nIndex].Equals ("-vr")) {
					KTInputManager.Instance.PlayerSettings.VRModeRequested = true;
				}
				// disables vr
				else if (args[nIndex].Equals ("-novr")) {
					KTInputManager.Instance.PlayerSettings.VRModeRequested = false;
				}
				// enables mirroring to a connected display at runtime, rather than checking the default
				if (args[nIndex].Equals ("-mirror")) {
					KTInputManager.Instance.PlayerSettings.VRMirrorDisplay = true;
				}
				// disables similar mirroring
				else if (args[nIndex].Equals ("-nomirror")) {
					KTInputManager.Instance.PlayerSettings.VRMirrorDisplay = false;
				}
			}
			// save the player settings so the user doesnt have to run this every instance
			KTInputManager.Instance.SavePlayerSettings();
		}
		
        public override bool IsVRMode () {
            // Requesting VR is not enough: without a headset this returns false, and mouse becomes
            // a supported control type.
            return KTInputManager.Instance.PlayerSettings.VRModeRequested && AbstractVRDevice.Instance.IsHMDPresent();
        }
		
		public override PlayerController CreatePlayerController () {
			GameObject go = Instantiate (Resources.Load ("All/Prefabs/KTPlayerController")
			                             , Vector3.zero
			                             , Quaternion.identity)as GameObject;
			PlayerController pController = go.GetComponent<PlayerController> ();
			bool useOVR = false;
			logger.DebugFormat ("VRModeRequested: {0}", KTInputManager.Instance.PlayerSettings.VRModeRequested);
			if (KTInputManager.Instance.PlayerSettings.VRModeRequested) {
				logger.Info ("Attempting to initialize OVR Manager...");
				
				// The headset rig is created before the headset check and is destroyed right away
				// if no headset is found.
				GameObject ovrGo = Instantiate (Resources.Load ("Oculus/Prefabs/KTOVRCameraRig")
                 			 , Vector3.zero
			                 , Quaternion.identity) as GameObject;
				
                // use the OVR rig only if an HMD is present, otherwise discard it
				if (AbstractVRDevice.Instance.IsHMDPresent()) {
                    logger.Info ("HMD Detected. Instantiating KTOVRCameraRig.");
					KTOVRCameraRig ovrRig = ovrGo.GetComponent<KTOVRCameraRig>();
					pController.SetCameraRig(ovrRig);
					AbstractVRDevice.Instance.SetMirrorDisplay (KTInputManager.Instance.PlayerSettings.VRMirrorDisplay);
					useOVR = true;
				} else {
                    logger.Info ("No HMD detected. Falling back to non-VR mode.");
					if (ovrGo != null) {
						ovrGo.SetActive(false);
						DestroyImmediate(ovrGo);
					}
                }
			}

			// The fixed rig covers two cases: VR was not requested, or it was requested but no
			// headset was present.
			if (!useOVR) {
                logger.Info ("Instantiating FixedCameraRig.");
                GameObject fcrGo = Instantiate (Resources.Load ("All/Prefabs/FixedCameraRig")
                     , Vector3.zero
                     , Quaternion.identity) as GameObject;
                FixedCameraRig fcr = fcrGo.GetComponent<FixedCameraRig>();

                pController.SetCameraRig (fcr);
            }
			return pController;
		}	
		
        public override void QuitApplication () {
			Application.Quit ();
		}
		public override string GetResourcesPath () {
			// This prefix becomes the Resources subfolder, as in "PC/<path>" in MaterialOverride.
			return "PC";
		}
		
		public override bool IsControlTypeSupported(ControlType controlType) {
			switch (controlType) {
				case ControlType.Mouse:
					return !IsVRMode();
				case ControlType.Gamepad:
					return true;
			}
			// Gaze and any other control type are unsupported on PC.
			return false;
		}
	}
}
