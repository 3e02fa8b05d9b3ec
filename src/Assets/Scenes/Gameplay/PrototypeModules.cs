using Assets.Prototype.GasVent;
using Assets.Scripts.Components;
using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The prototype modules, each with a module type of its own that only the debug mission's
    /// pools name. Those that never pass are not solvable, so a bomb with one can still be defused.
    /// </summary>
    public static class PrototypeModules
    {
        const float ButtonSize = 0.04f;

        /// <summary>
        /// The rhythm module: the part slot on the left, where the machine slides one part in at a
        /// time (the start button first), and the scrolling beat indicator on the right. A cycle
        /// lasts 1.5 s; a part is hit at 2/3 of it, within a window of a tenth of the cycle.
        /// </summary>
        public static BombComponent RhythmModule()
        {
            RhythmHeavenComponent module = ModuleKit.Module<RhythmHeavenComponent>("RhythmHeavenComponent", ComponentTypeEnum.RhythmHeaven);
            Selectable selectable = module.GetComponent<Selectable>();
            selectable.ChildRowLength = 1;
            module.TimePerCycle = 1.5;
            module.ValidRegion = 0.1;
            module.TickClip = SceneKit.Clip("tick", 0.1f);
            module.TickLeadInTime = 0.2;
            module.QuarterTickClip = SceneKit.Clip("quarter-tick", 0.1f);
            module.QuarterTickLeadInTime = 0.05;
            module.HitClip = SceneKit.Clip("hit", 0.1f);
            module.HitLeadInTime = 0.05;
            module.FillerClip = SceneKit.Clip("filler", 0.1f);
            module.FillerLeadInTime = 0.05;

            GameObject indicator = SceneKit.Box("Indicator", module.transform, new Vector3(0.065f, ModuleKit.PartHeight, 0f), new Vector3(0.02f, 0.005f, 0.12f));
            module.Indicator = indicator.Add<ScrollingIndicator>();
            module.Indicator.IndicatorMarker = SceneKit.Box("Marker", indicator.transform, new Vector3(0f, 0.003f, 0.02f), new Vector3(0.024f, 0.002f, 0.01f)).transform;
            module.Indicator.FreezeTime = 0.1f;
            module.Indicator.CatchUpDuration = 0.2f;

            // The feedback lamp below the indicator: it flashes and glows green or red on each hit.
            GameObject feedback = SceneKit.Box("Feedback", module.transform, new Vector3(0.065f, ModuleKit.PartHeight, -0.075f), new Vector3(0.02f, 0.005f, 0.02f));
            module.ActionFeedback = feedback.Add<Animator>();
            module.ActionFeedbackGlow = feedback.Add<VertexColor>();
            module.LightGlowAnimator = SceneKit.Obj("Glow", feedback.transform).Add<Animator>();

            module.SubComponents = Machine(module.transform, selectable);
            return module;
        }

        /// <summary>
        /// The part machine: the slot (MovementParent) with the eight parts, its rest, out and
        /// start positions, and the throw of removable parts (the wire and the fuse) out of the face.
        /// </summary>
        static SubComponentMachine Machine(Transform module, Selectable moduleSelectable)
        {
            GameObject go = SceneKit.Obj("Machine", module, new Vector3(-0.04f, ModuleKit.PartHeight, 0f));
            SubComponentMachine machine = go.Add<SubComponentMachine>();
            machine.SelectableParent = moduleSelectable;
            machine.StartPosition = SceneKit.Obj("StartPosition", go, new Vector3(0f, 0f, -0.07f)).transform;
            machine.RestPosition = SceneKit.Obj("RestPosition", go).transform;
            machine.OutPosition = SceneKit.Obj("OutPosition", go, new Vector3(0f, 0f, 0.07f)).transform;
            machine.MovementParent = SceneKit.Obj("Slot", go).transform;

            GameObject removeDirection = SceneKit.Obj("RemoveDirection", go);
            removeDirection.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
            machine.RemoveDirection = removeDirection.transform;
            machine.RemoveForce = 1.5f;
            machine.RemoveVariance = new Vector3(15f, 15f, 15f);
            machine.RemoveTorqueVariance = new Vector3(5f, 5f, 5f);
            GameObject body = SceneKit.Obj("RemovableRigidbody");
            machine.RemovableRigidbodyPrefab = body.Add<Rigidbody>();

            Transform slot = machine.MovementParent;
            // The empty slot has a Selectable too, so that swapping it out never selects for the player.
            machine.NoSubComponent = Part<RhythmSubComponent>("None", slot, moduleSelectable, false);
            machine.StartButton = Part<RhythmSubComponent>("StartButton", slot, moduleSelectable, true);
            machine.WarmUpButton1 = Part<RhythmSubComponent>("WarmUpButton1", slot, moduleSelectable, true);
            machine.WarmUpButton2 = Part<RhythmSubComponent>("WarmUpButton2", slot, moduleSelectable, true);

            RhythmSubComponent wire = Part<WireRhythmSubComponent>("Wire", slot, moduleSelectable, false);
            SnippableWire snippable = wire.gameObject.Add<SnippableWire>();
            // The wire is never coloured, so it shows its black models.
            GameObject black = SceneKit.Obj("Black", wire.transform);
            Vector3 wireSize = new Vector3(0.05f, 0.008f, 0.01f);
            snippable.WireBlack = SceneKit.Box("Intact", black.transform, Vector3.zero, wireSize);
            snippable.WireBlack.Add<Highlightable>();
            snippable.WireSnippedBlack = SceneKit.Box("Snipped", black.transform, Vector3.zero, wireSize);
            snippable.WireSnippedBlack.Add<Highlightable>();
            snippable.WireSnippedBlack.SetActive(false);
            wire.Removable = true;
            machine.Wire = wire;

            machine.Fuse = Part<RhythmSubComponent>("Fuse", slot, moduleSelectable, true);
            machine.Fuse.Removable = true;

            SwitchRhythmSubComponent toggle = Part<SwitchRhythmSubComponent>("Switch", slot, moduleSelectable, true);
            toggle.Switch = SceneKit.Box("Lever", toggle.transform, new Vector3(0f, 0.01f, 0f), new Vector3(0.008f, 0.02f, 0.008f)).transform;
            toggle.OnRotation = new Vector3(-30f, 0f, 0f);
            toggle.OffRotation = new Vector3(30f, 0f, 0f);
            machine.Switch = toggle;

            KnobRhythmSubComponent knob = Part<KnobRhythmSubComponent>("Knob", slot, moduleSelectable, true);
            knob.Knob = SceneKit.Box("Dial", knob.transform, new Vector3(0f, 0.01f, 0f), new Vector3(0.03f, 0.01f, 0.03f)).transform;
            knob.OnRotation = new Vector3(0f, 90f, 0f);
            knob.OffRotation = Vector3.zero;
            machine.Knob = knob;
            return machine;
        }

        /// <summary>
        /// A part in the slot: its Selectable, and the InteractiveObject the machine listens to.
        /// The machine makes each part shown the module's only child without a drill, which is what
        /// switches children's hit areas on; so a part's hit area (its SelectableArea) is made here,
        /// switched on, and is there to click whenever the part is shown.
        /// </summary>
        static T Part<T>(string name, Transform slot, Selectable moduleSelectable, bool interactive) where T : RhythmSubComponent
        {
            GameObject go = SceneKit.Obj(name, slot);
            Selectable selectable = SceneKit.Selectable(go, new Vector3(0.06f, 0.02f, 0.06f));
            selectable.Parent = moduleSelectable;
            GameObject hitArea = selectable.Highlight.gameObject;
            hitArea.Add<BoxCollider>().isTrigger = true;
            hitArea.layer = 11;
            selectable.SelectableArea = hitArea.Add<SelectableArea>();
            selectable.SelectableArea.Selectable = selectable;
            if (interactive)
            {
                go.Add<InteractiveObject>();
            }
            return go.Add<T>();
        }

        /// <summary>
        /// The IC path module: the seven hot lights along the top (one per trace), the chip rows
        /// placed below them at run time from TopLeft, and the seven red wires (the outputs, trace 0
        /// on the left) along the bottom.
        /// </summary>
        public static BombComponent ICPathModule()
        {
            ICPathComponent module = ModuleKit.Module<ICPathComponent>("ICPathComponent", ComponentTypeEnum.ICPath);
            const int traces = 7;
            const float pitch = 0.022f;
            module.ChipPrefab = Chip();
            module.TopLeft = SceneKit.Obj("TopLeft", module.transform, new Vector3(-3f * pitch, ModuleKit.PartHeight, 0.035f));
            module.ChipHSpacing = pitch;
            module.ChipVSpacing = 0.03f;
            module.HotLights = new StatusLight[traces];
            module.Wires = new SnippableWire[traces];
            Selectable[] children = new Selectable[traces];
            for (int i = 0; i < traces; i++)
            {
                float x = (i - 3) * pitch;
                module.HotLights[i] = Light("HotLight" + (i + 1), module.transform, new Vector3(x, ModuleKit.PartHeight, 0.06f));
                module.Wires[i] = WiresModule.Wire("Wire" + (i + 1), module.transform, new Vector3(x, ModuleKit.PartHeight, -0.07f), new Vector3(0.01f, 0.008f, 0.04f));
                children[i] = module.Wires[i].GetComponent<Selectable>();
            }
            SceneKit.Children(module.GetComponent<Selectable>(), traces, children);
            return module;
        }

        /// <summary>An IC chip: its two- and three-prong bodies (SetNumProngs shows one) and its label.</summary>
        static ICChip Chip()
        {
            GameObject go = SceneKit.Obj("ICChip");
            ICChip chip = go.Add<ICChip>();
            chip.IC2 = SceneKit.Box("IC2", go.transform, new Vector3(0.012f, 0f, 0f), new Vector3(0.04f, 0.006f, 0.016f));
            chip.IC3 = SceneKit.Box("IC3", go.transform, new Vector3(0.024f, 0f, 0f), new Vector3(0.064f, 0.006f, 0.016f));
            chip.Label = SceneKit.TextMesh("Label", go.transform, new Vector3(0f, 0.004f, 0f), "");
            return chip;
        }

        static StatusLight Light(string name, Transform parent, Vector3 position)
        {
            GameObject go = SceneKit.Obj(name, parent, position);
            StatusLight light = go.Add<StatusLight>();
            Vector3 size = new Vector3(0.012f, 0.006f, 0.012f);
            light.InactiveLight = SceneKit.Box("Off", go.transform, Vector3.zero, size);
            light.StrikeLight = SceneKit.Box("Strike", go.transform, Vector3.zero, size);
            light.PassLight = SceneKit.Box("Hot", go.transform, Vector3.zero, size);
            return light;
        }

        /// <summary>
        /// The gas vent: the two-digit readout on top, three read buttons and two vent buttons
        /// below. Holding a button counts the readout up to ten times its number; letting go counts
        /// it back to 0.
        /// </summary>
        public static BombComponent GasVentModule()
        {
            GasVentComponent module = ModuleKit.Module<GasVentComponent>("GasVentComponent", ComponentTypeEnum.GasVent, false);
            module.IsSolvable = false;
            GameObject readout = SceneKit.Box("Readout", module.transform, new Vector3(0f, ModuleKit.PartHeight, 0.06f), new Vector3(0.08f, 0.005f, 0.04f));
            module.Readout = readout.Add<SevenSegDisplay>();
            module.Readout.Digits = SceneKit.Text("Digits", readout.transform, new Vector3(0f, 0.003f, 0f), "");
            module.ReadButtons = new KeypadButton[3];
            module.VentButtons = new KeypadButton[2];
            for (int i = 0; i < module.ReadButtons.Length; i++)
            {
                module.ReadButtons[i] = Button("Read" + (i + 1), module.transform, new Vector3((i - 1) * 0.055f, ModuleKit.PartHeight, 0f), "READ " + (i + 1));
            }
            for (int i = 0; i < module.VentButtons.Length; i++)
            {
                module.VentButtons[i] = Button("Vent" + (i + 1), module.transform, new Vector3((i - 0.5f) * 0.055f, ModuleKit.PartHeight, -0.06f), "VENT " + (i + 1));
            }
            SceneKit.Children(module.GetComponent<Selectable>(), 3,
                module.ReadButtons[0].GetComponent<Selectable>(), module.ReadButtons[1].GetComponent<Selectable>(), module.ReadButtons[2].GetComponent<Selectable>(),
                module.VentButtons[0].GetComponent<Selectable>(), module.VentButtons[1].GetComponent<Selectable>());
            return module;
        }

        /// <summary>
        /// The music module: play and stop buttons and the tone generator that plays the tune (0.7 s
        /// a note). Stopping on the tune's right note passes, on another note strikes.
        /// </summary>
        public static BombComponent MusicModule()
        {
            MusicComponent module = ModuleKit.Module<MusicComponent>("MusicComponent", ComponentTypeEnum.Music);
            KeypadButton play = Button("Play", module.transform, new Vector3(-0.04f, ModuleKit.PartHeight, -0.03f), "PLAY");
            KeypadButton stop = Button("Stop", module.transform, new Vector3(0.04f, ModuleKit.PartHeight, -0.03f), "STOP");
            module.buttons = new[] { play, stop };
            SceneKit.Children(module.GetComponent<Selectable>(), 2, play.GetComponent<Selectable>(), stop.GetComponent<Selectable>());

            GameObject speaker = SceneKit.Box("Speaker", module.transform, new Vector3(0f, ModuleKit.PartHeight, 0.05f), new Vector3(0.06f, 0.005f, 0.04f));
            AudioSource source = speaker.Add<AudioSource>();
            source.enabled = false;
            module.toneGenerator = speaker.Add<ToneGenerator>();
            return module;
        }

        /// <summary>The oscilloscope: its screen only (the prototype has no controls).</summary>
        public static BombComponent OscilloscopeModule()
        {
            OscilloscopeComponent module = ModuleKit.Module<OscilloscopeComponent>("OscilloscopeComponent", ComponentTypeEnum.Oscilloscope, false);
            module.IsSolvable = false;
            GameObject screen = SceneKit.Box("Screen", module.transform, new Vector3(0f, ModuleKit.PartHeight, 0f), new Vector3(0.16f, 0.005f, 0.1f));
            screen.Add<ExcludeFromTexturePack>();
            module.Display = screen.Add<Oscilloscope>();
            return module;
        }

        /// <summary>Tic-tac-toe: nine anchors in a 3x3 grid, where its Start puts a button each.</summary>
        public static BombComponent TicTacToeModule()
        {
            TicTacToeComponent module = ModuleKit.Module<TicTacToeComponent>("TicTacToeComponent", ComponentTypeEnum.TicTacToe, false);
            module.IsSolvable = false;
            module.ButtonPrefab = Button("Button", null, Vector3.zero, "");
            module.ButtonAnchors = new GameObject[9];
            for (int i = 0; i < module.ButtonAnchors.Length; i++)
            {
                Vector3 position = new Vector3((i % 3 - 1) * 0.05f, ModuleKit.PartHeight, (1 - i / 3) * 0.05f);
                module.ButtonAnchors[i] = SceneKit.Obj("Anchor" + (i + 1), module.transform, position);
            }
            return module;
        }

        /// <summary>The test keypad: four buttons, two by two, that each show a symbol of the pool.</summary>
        public static BombComponent TestKeypadModule()
        {
            TestKeypad module = ModuleKit.Module<TestKeypad>("TestKeypad", ComponentTypeEnum.TestKeypad, false);
            module.IsSolvable = false;
            module.buttons = new KeypadButton[4];
            Selectable[] children = new Selectable[module.buttons.Length];
            for (int i = 0; i < module.buttons.Length; i++)
            {
                Vector3 position = new Vector3((i % 2 - 0.5f) * 0.06f, ModuleKit.PartHeight, (0.5f - i / 2) * 0.06f);
                module.buttons[i] = Button("Button" + (i + 1), module.transform, position, "");
                children[i] = module.buttons[i].GetComponent<Selectable>();
            }
            SceneKit.Children(module.GetComponent<Selectable>(), 2, children);
            return module;
        }

        /// <summary>A push button with a label; its hit area is the button's box.</summary>
        static KeypadButton Button(string name, Transform parent, Vector3 position, string label)
        {
            GameObject go = SceneKit.Obj(name, parent, position);
            SceneKit.Selectable(go, new Vector3(ButtonSize, 0.02f, ButtonSize));
            KeypadButton button = go.Add<KeypadButton>();
            button.ButtonHeightOverride = 0.02f;
            button.Text = SceneKit.Text("Label", go.transform, new Vector3(0f, 0.011f, 0f), label);
            return button;
        }
    }
}
