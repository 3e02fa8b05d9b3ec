/*
 * Builds the freeplay briefcase template: a selectable, kinematic holdable case whose Animator
 * drives the lid, with a FreeplayDevice wired to buttons, toggles, text labels, a screen with four
 * LEDs and a difficulty indicator. Clickable parts go under Controls and every readout under
 * Displays, so the device can switch the readouts off by themselves. All parts sit at height Top
 * on the top face, and the clickable ones are finally registered as the case's selectable children
 * in rows of two.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Assets.Scenes
{
    /// <summary>
    /// The freeplay briefcase. It lies flat; its controls are on its top face (local +y), laid out
    /// in x (across) and z (up the case), which faces the player while it is held.
    /// </summary>
    public static class FreeplayDevicePrefab
    {
        static readonly Vector3 CaseSize = new Vector3(0.36f, 0.06f, 0.24f);
        static readonly Vector3 ButtonSize = new Vector3(0.03f, 0.015f, 0.03f);
        /// <summary>
        /// Half the case's 0.06 height is 0.03, so parts at this height stand 0.005 above the top
        /// face if the case is centred on its origin.
        /// </summary>
        static readonly float Top = 0.035f;

        public static GameObject Build()
        {
            GameObject go = SceneKit.Obj("FreeplayDevice");
            Selectable selectable = SceneKit.Selectable(go, CaseSize);
            go.Add<Rigidbody>().isKinematic = true;
            go.Add<FloatingHoldable>();
            // The lid: its latches sound as it opens and as it shuts, and the displays hide once it is
            // shut. At rest it is shut, with no sound (Start hides the displays).
            go.Add<Animator>().states = new[]
            {
                new AnimatorState(),
                SceneKit.State("IsOpen", true, SceneKit.Event("PlayBriefcaseOpenSfx", 0f)),
                SceneKit.State("IsOpen", false, SceneKit.Event("PlayBriefcaseCloseSfx", 0.4f), SceneKit.Event("HideContents", 0.5f))
            };
            FreeplayDevice device = go.Add<FreeplayDevice>();

            // The controls stay active: a Selectable makes its hit area when it first starts. Only
            // the displays hide while the lid is shut.
            GameObject controls = SceneKit.Obj("Controls", go.transform);
            GameObject displays = SceneKit.Obj("Displays", go.transform);
            device.ObjectsToDisableOnLidClose = new List<GameObject> { displays };

            // The time and module rows use three columns, decrement at -0.14, readout at -0.09 and
            // increment at -0.04, in rows at z 0.07 and 0 going down the case.
            device.TimeDecrement = Button(controls, "TimeDecrement", -0.14f, 0.07f);
            device.TimeText = Label(displays, "TimeText", -0.09f, 0.07f);
            device.TimeIncrement = Button(controls, "TimeIncrement", -0.04f, 0.07f);
            device.ModuleCountDecrement = Button(controls, "ModuleCountDecrement", -0.14f, 0f);
            device.ModuleCountText = Label(displays, "ModuleCountText", -0.09f, 0f);
            device.ModuleCountIncrement = Button(controls, "ModuleCountIncrement", -0.04f, 0f);
            // Each toggle's label sits 0.04 to its right: Needy at -0.14 with its text at -0.1,
            // Hardcore at -0.06 with its text at -0.02.
            device.NeedyToggle = Toggle(controls, "NeedyToggle", -0.14f, -0.07f);
            device.NeedyText = Label(displays, "NeedyText", -0.1f, -0.07f);
            device.HardcoreToggle = Toggle(controls, "HardcoreToggle", -0.06f, -0.07f);
            device.HardcoreText = Label(displays, "HardcoreText", -0.02f, -0.07f);
            device.StartButton = Button(controls, "StartButton", 0.1f, -0.07f);

            // Screen, difficulty indicator and Start share column x = 0.1 on the right half, at z
            // 0.06, 0 and -0.07.
            GameObject screenGO = SceneKit.Obj("Screen", displays.transform, new Vector3(0.1f, Top, 0.06f));
            FreeplayScreen screen = screenGO.Add<FreeplayScreen>();
            screen.ScreenText = SceneKit.Text("ScreenText", screenGO.transform, Vector3.zero, "");
            screen.TimeLED = Led(screenGO, "TimeLED", -0.04f);
            screen.ModuleCountLED = Led(screenGO, "ModuleCountLED", -0.02f);
            screen.NeedyLED = Led(screenGO, "NeedyLED", 0f);
            screen.HardcoreLED = Led(screenGO, "HardcoreLED", 0.02f);
            device.Screen = screen;

            GameObject indicatorGO = SceneKit.Obj("DifficultyIndicator", displays.transform, new Vector3(0.1f, Top, 0f));
            DifficultyIndicator indicator = indicatorGO.Add<DifficultyIndicator>();
            indicator.Needle = SceneKit.Obj("Needle", indicatorGO.transform);
            indicator.MinDifficultyRotation = -60f;
            indicator.MaxDifficultyRotation = 60f;
            GameObject redLED = SceneKit.Box("RedLED", indicatorGO.transform, new Vector3(0.03f, 0f, 0f), Vector3.one * 0.005f);
            AdjustableIntensityLED led = redLED.Add<AdjustableIntensityLED>();
            led.LEDRenderer = redLED.GetComponent<MeshRenderer>();
            led.LightGlow = SceneKit.Obj("Glow", redLED.transform);
            indicator.RedLED = led;
            device.DifficultyIndicator = indicator;

            // The controls in rows of two, for the gamepad's D-pad.
            SceneKit.Children(selectable, 2,
                device.TimeDecrement.GetComponent<Selectable>(), device.TimeIncrement.GetComponent<Selectable>(),
                device.ModuleCountDecrement.GetComponent<Selectable>(), device.ModuleCountIncrement.GetComponent<Selectable>(),
                device.NeedyToggle.GetComponent<Selectable>(), device.HardcoreToggle.GetComponent<Selectable>(),
                device.StartButton.GetComponent<Selectable>());
            return go;
        }

        /// <summary>
        /// Button and Toggle differ only in the component they add; both get a ButtonSize
        /// selectable at height Top.
        /// </summary>
        static KeypadButton Button(GameObject parent, string name, float x, float z)
        {
            GameObject go = SceneKit.Obj(name, parent.transform, new Vector3(x, Top, z));
            SceneKit.Selectable(go, ButtonSize);
            return go.Add<KeypadButton>();
        }

        static ToggleSwitch Toggle(GameObject parent, string name, float x, float z)
        {
            GameObject go = SceneKit.Obj(name, parent.transform, new Vector3(x, Top, z));
            SceneKit.Selectable(go, ButtonSize);
            return go.Add<ToggleSwitch>();
        }

        /// <summary>
        /// Labels get no Selectable, so they take no clicks and are left out of the navigation
        /// rows.
        /// </summary>
        static TextMeshPro Label(GameObject parent, string name, float x, float z)
        {
            return SceneKit.Text(name, parent.transform, new Vector3(x, Top, z), "");
        }

        static LED Led(GameObject screen, string name, float x)
        {
            // The LEDs sit 0.03 down the case from the screen's origin, 0.02 apart from x = -0.04
            // to 0.02, below the screen text.
            GameObject go = SceneKit.Obj(name, screen.transform, new Vector3(x, 0f, -0.03f));
            LED led = go.Add<LED>();
            led.LEDOn = SceneKit.Obj("On", go.transform);
            led.LEDOff = SceneKit.Obj("Off", go.transform);
            return led;
        }
    }
}
