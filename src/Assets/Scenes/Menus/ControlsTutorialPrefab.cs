using BombGame;
using UnityEngine;

namespace Assets.Scenes.Menus
{
    /// <summary>
    /// The controls tutorial: two practice bombs standing on the board, their face (top, +y)
    /// toward the player; each is stood up once its parts are on it, since a new child keeps its
    /// world pose. Bomb 1 has a wire module (its blue wire is the one to cut); bomb 2,
    /// which comes in its place, has a wire module and a button module. Beside them the
    /// instructions for each step, and the two diagrams of the controls, loaded per control type.
    /// </summary>
    public static class ControlsTutorialPrefab
    {
        public const string MouseDiagramPath = "ControlsDiagram/Mouse";
        public const string GamepadDiagramPath = "ControlsDiagram/Gamepad";

        static readonly Quaternion Standing = Quaternion.Euler(-90f, 0f, 0f);
        static readonly Vector3 BombSize = new Vector3(0.3f, 0.08f, 0.2f);

        public static ControlsTutorialScreen Build()
        {
            GameObject go;
            Selectable root = MenuKit.Root("ControlsTutorialScreen", out go);
            Transform t = go.transform;
            ControlsTutorialScreen screen = go.Add<ControlsTutorialScreen>();
            // The screen pauses itself on Escape and brings up its own dossier.
            screen.AllowDossierMenu = false;
            screen.AmbientLight = new Color(0.4f, 0.4f, 0.4f, 1f);
            screen.ShadowInfo = SceneKit.Obj("ShadowInfo", t, MenuKit.At(0f, -0.2f)).Add<ShadowInfo>();

            // Held bombs come to the player, who stays put.
            HoldableTarget holdTarget = SceneKit.Obj("HoldTarget", t, MenuKit.Viewer).Add<HoldableTarget>();
            holdTarget.AnimationIndex = -1;
            screen.Bomb1HoldableTarget = holdTarget;

            Selectable bomb1 = Bomb("Bomb1", t, holdTarget);
            Selectable wires1 = WireModule(bomb1.transform, 0f);
            SceneKit.Children(bomb1, 1, wires1);
            bomb1.transform.localRotation = Standing;
            screen.Bomb1 = bomb1;

            screen.Bomb1PlacementAnchor = SceneKit.Obj("Bomb1Anchor", t, MenuKit.At(-0.4f, -0.1f)).transform;
            screen.Bomb1PlacementAnchor.localRotation = Standing;

            Selectable bomb2 = Bomb("Bomb2", t, holdTarget);
            // Bomb 2's area is switched off the moment it appears, before its Start.
            MenuKit.Area(bomb2);
            screen.Bomb2WireModule = WireModule(bomb2.transform, -0.075f);
            SceneKit.Children(bomb2, 2, screen.Bomb2WireModule, ButtonModule(bomb2.transform, 0.075f));
            bomb2.DefaultSelectableIndex = 1;
            bomb2.Parent = root;
            bomb2.transform.localRotation = Standing;
            bomb2.gameObject.SetActive(false);
            screen.Bomb2 = bomb2;

            SceneKit.Children(root, 2, bomb1);

            screen.TutorialText = Texts(t, screen);
            // One set of instructions serves with and without a headset.
            screen.TutorialTextNonVR = screen.TutorialText;
            screen.DiagramFront = Diagram("DiagramFront", t, screen);
            screen.DiagramRotated = Diagram("DiagramRotated", t, screen);
            return screen;
        }

        static Selectable Bomb(string name, Transform parent, HoldableTarget holdTarget)
        {
            GameObject go = SceneKit.Obj(name, parent, MenuKit.At(0f, -0.1f));
            SceneKit.Mesh(go, BombSize);
            Selectable selectable = SceneKit.Selectable(go, BombSize);
            go.Add<FloatingHoldable>().HoldableTarget = holdTarget;
            go.Add<Rigidbody>().isKinematic = true;
            return selectable;
        }

        /// <summary>
        /// A wire module on a bomb's face. Its wire set drops the second of its five wires and
        /// colours the rest red, white, blue, yellow; the objects are named for those colours.
        /// </summary>
        static Selectable WireModule(Transform bomb, float x)
        {
            GameObject go = SceneKit.Obj("WireModule", bomb, new Vector3(x, BombSize.y / 2f + 0.005f, 0f));
            // The wire set first: its Start rewrites the children before the Selectable lays them out.
            TutorialWireSetComponent wireSet = go.Add<TutorialWireSetComponent>();
            Selectable module = SceneKit.Selectable(go, new Vector3(0.14f, 0.01f, 0.16f));
            wireSet.wires = new System.Collections.Generic.List<SnippableWire>();

            string[] names = { "RedWire", "DroppedWire", "WhiteWire", "BlueWire", "YellowWire" };
            Selectable[] slots = new Selectable[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                SnippableWire wire = Wire(names[i], go.transform, new Vector3(0f, 0.008f, 0.06f - i * 0.03f));
                wireSet.wires.Add(wire);
                slots[i] = wire.GetComponent<Selectable>();
            }
            SceneKit.Children(module, 1, slots);
            return module;
        }

        /// <summary>
        /// A wire with an intact and a snipped model per colour; its selectable's highlight (and
        /// so its hit area) is the kept colour's model, which SetColor picks.
        /// </summary>
        static SnippableWire Wire(string name, Transform module, Vector3 localPosition)
        {
            GameObject go = SceneKit.Obj(name, module, localPosition);
            Selectable selectable = go.Add<Selectable>();
            selectable.Children = new Selectable[0];
            SnippableWire wire = go.Add<SnippableWire>();

            Vector3 size = new Vector3(0.1f, 0.004f, 0.012f);
            GameObject[] intact = new GameObject[5];
            GameObject[] snipped = new GameObject[5];
            for (int c = 0; c < 5; c++)
            {
                GameObject colour = SceneKit.Obj(((WireColor)c).ToString(), go.transform);
                intact[c] = SceneKit.Box("Wire", colour.transform, Vector3.zero, size);
                intact[c].Add<Highlightable>();
                snipped[c] = SceneKit.Box("Snipped", colour.transform, Vector3.zero, size);
                snipped[c].Add<Highlightable>();
                snipped[c].SetActive(false);
            }
            wire.WireBlack = intact[(int)WireColor.black];
            wire.WireBlue = intact[(int)WireColor.blue];
            wire.WireRed = intact[(int)WireColor.red];
            wire.WireWhite = intact[(int)WireColor.white];
            wire.WireYellow = intact[(int)WireColor.yellow];
            wire.WireSnippedBlack = snipped[(int)WireColor.black];
            wire.WireSnippedBlue = snipped[(int)WireColor.blue];
            wire.WireSnippedRed = snipped[(int)WireColor.red];
            wire.WireSnippedWhite = snipped[(int)WireColor.white];
            wire.WireSnippedYellow = snipped[(int)WireColor.yellow];
            return wire;
        }

        /// <summary>The lid button module: the button under a lid that opens on interaction.</summary>
        static Selectable ButtonModule(Transform bomb, float x)
        {
            GameObject go = SceneKit.Obj("ButtonModule", bomb, new Vector3(x, BombSize.y / 2f + 0.005f, 0f));
            Selectable module = SceneKit.Selectable(go, new Vector3(0.14f, 0.01f, 0.16f));
            TutorialButtonComponent component = go.Add<TutorialButtonComponent>();
            component.LidAnimator = go.Add<Animator>();
            component.LED_Off = SceneKit.Obj("LED_Off", go.transform, new Vector3(0.05f, 0.005f, 0.06f));

            Selectable buttonSelectable = MenuKit.Button("Button", go.transform, new Vector3(0f, 0.01f, 0f), new Vector3(0.06f, 0.02f, 0.06f), "");
            PressableButton button = buttonSelectable.gameObject.Add<PressableButton>();
            button.text = buttonSelectable.GetComponentInChildren<TMPro.TextMeshPro>();
            button.text.gameObject.Add<HideOnLightsChange>();
            button.Button_Top_Red = SceneKit.Obj("Top_Red", go.transform);
            button.Button_Top_Green = SceneKit.Obj("Top_Green", go.transform);
            button.Button_Top_White = SceneKit.Obj("Top_White", go.transform);
            button.Button_Top_Blue = SceneKit.Obj("Top_Blue", go.transform);
            button.Button_Top_Yellow = SceneKit.Obj("Top_Yellow", go.transform);
            component.button = button;

            SceneKit.Children(module, 1, buttonSelectable);
            return module;
        }

        /// <summary>The instructions of each step (a line and its highlighted words), and the ping.</summary>
        static ControlsTutorialText Texts(Transform parent, ControlsTutorialScreen screen)
        {
            GameObject go = SceneKit.Obj("TutorialText", parent, MenuKit.At(-0.5f, 0.35f));
            Transform t = go.transform;
            ControlsTutorialText texts = go.Add<ControlsTutorialText>();
            texts.Screen = screen;

            GameObject ping = SceneKit.Box("Ping", t, new Vector3(-0.05f, 0f, 0f), new Vector3(0.03f, 0.03f, 0.001f));
            VisualPing visualPing = ping.Add<VisualPing>();
            visualPing.MaxScale = Vector3.one * 3f;
            visualPing.ScaleDuration = 0.5f;
            visualPing.FadeDuration = 0.5f;
            visualPing.ScaleTweenType = LeanTweenType.easeOutQuad;
            visualPing.FadeTweenType = LeanTweenType.easeInQuad;
            texts.VisualPing = visualPing;

            texts.SelectBombText = Line(t, "SelectBomb", 0, "Pick up the bomb:");
            texts.SelectBombYellowText = Line(t, "SelectBombYellow", 1, "select it");
            texts.CutWireText = Line(t, "CutWire", 0, "Select the wires and cut one:");
            texts.CutWireYellowText = Line(t, "CutWireYellow", 1, "the wires");
            texts.CutWireBlueText = Line(t, "CutWireBlue", 2, "the blue wire");
            texts.SelectNewBombText = Line(t, "SelectNewBomb", 0, "A second bomb is here:");
            texts.SelectNewBombYellowText = Line(t, "SelectNewBombYellow", 1, "pick it up");
            texts.SelectNewBombAText = Line(t, "SelectNewBombA", 2, "First put down the bomb you hold");
            texts.SelectNewBombBText = Line(t, "SelectNewBombB", 2, "Select the new bomb");
            texts.PressButtonText = Line(t, "PressButton", 0, "Press the button and let it go:");
            texts.PressButtonYellowText = Line(t, "PressButtonYellow", 1, "the button");
            texts.PressButtonDeselectWiresText = Line(t, "PressButtonDeselectWires", 0, "That is the wire module: step back out of it");
            texts.PressButtonDeselectWiresYellowText = Line(t, "PressButtonDeselectWiresYellow", 1, "back out");
            texts.RotateText = Line(t, "Rotate", 0, "Turn the bomb to see its other sides:");
            texts.RotateYellowText = Line(t, "RotateYellow", 1, "turn it");
            texts.DeselectAndFinishText = Line(t, "DeselectAndFinish", 0, "Put the bomb down to finish:");
            texts.DeselectAndFinishYellowText = Line(t, "DeselectAndFinishYellow", 1, "put it down");
            return texts;
        }

        static TextMesh Line(Transform parent, string name, int row, string text)
        {
            return MenuKit.TextMesh(name, parent, new Vector3(0f, -0.04f * row, 0f), text);
        }

        /// <summary>
        /// A diagram of the controls: its graphics come from the control type's prefab (a PC has
        /// no gaze; the gamepad's serves with and without a headset).
        /// </summary>
        static ControlsDiagram Diagram(string name, Transform parent, ControlsTutorialScreen screen)
        {
            GameObject go = SceneKit.Obj(name, parent, MenuKit.At(0.35f, 0.1f));
            ControlsDiagram diagram = go.Add<ControlsDiagram>();
            diagram.Screen = screen;
            PrefabOverride graphics = SceneKit.Obj("Graphics", go.transform).Add<PrefabOverride>();
            graphics.InputBasedOverride = true;
            graphics.PathToMousePrefab = MouseDiagramPath;
            graphics.PathToGamepadPrefab = GamepadDiagramPath;
            graphics.PathToGamepadNonVRPrefab = GamepadDiagramPath;
            diagram.GraphicsPrefabOverride = graphics;
            return diagram;
        }

        /// <summary>The parts of a controls diagram, each a labelled group that fades on its own.</summary>
        public static Object DiagramGraphics(string device, string select, string changeSelection, string deselect, string rotate)
        {
            GameObject go = SceneKit.Obj("ControlsDiagramGraphics");
            ControlsDiagramGraphics graphics = go.Add<ControlsDiagramGraphics>();
            graphics.BaseGraphic = Part(go.transform, "Base", 0, device);
            graphics.Select = Part(go.transform, "Select", 1, select);
            graphics.ChangeSelection = Part(go.transform, "ChangeSelection", 2, changeSelection);
            graphics.Deselect = Part(go.transform, "Deselect", 3, deselect);
            graphics.Rotate = Part(go.transform, "Rotate", 4, rotate);
            return go;
        }

        static ChildTransparency Part(Transform parent, string name, int row, string label)
        {
            GameObject go = SceneKit.Obj(name, parent, new Vector3(0f, -0.05f * row, 0f));
            MenuKit.Text("Label", go.transform, Vector3.zero, label);
            return go.Add<ChildTransparency>();
        }
    }
}
