using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The wire sequence module: a page of wires from the numbered plugs on the left to the
    /// terminals A, B and C (top to bottom) on the right, the up and down buttons, and the stage
    /// lights at the right edge. Its Awake makes the pages from the page prefab.
    /// </summary>
    public static class WireSequenceModule
    {
        const float PlugX = -0.05f;
        const float TerminalX = 0.03f;
        const float RowSpacing = 0.035f;

        public static BombComponent Build()
        {
            WireSequenceComponent module = ModuleKit.Module<WireSequenceComponent>("WireSequenceModule", ComponentTypeEnum.WireSequence);
            module.PagePrefab = EngineHost.Prefab(Page);
            module.PageAnchor = SceneKit.Obj("PageAnchor", module.transform, new Vector3(0f, ModuleKit.PartHeight, 0f));
            module.UpButton = Button("UpButton", module.transform, new Vector3(0.065f, ModuleKit.PartHeight, 0.04f));
            module.DownButton = Button("DownButton", module.transform, new Vector3(0.065f, ModuleKit.PartHeight, -0.04f));

            GameObject stages = SceneKit.Obj("StageIndicator", module.transform, new Vector3(0.088f, ModuleKit.PartHeight, 0f));
            module.StageIndicator = stages.Add<StageIndicatorBar>();
            module.StageIndicator.NumStages = WireSequenceRuleSetGenerator.NUM_PAGES;

            // Until the first page is up the buttons are the module's only children.
            SceneKit.Children(module.GetComponent<Selectable>(), 1, module.UpButton, module.DownButton);
            return module;
        }

        /// <summary>A button whose press the module hears through its InteractiveObject.</summary>
        static Selectable Button(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = SceneKit.Obj(name, parent, localPosition);
            Selectable selectable = SceneKit.Selectable(go, new Vector3(0.022f, 0.01f, 0.03f));
            go.Add<InteractiveObject>();
            return selectable;
        }

        /// <summary>
        /// A page: the three plug numbers and a wire for every plug and terminal, all hidden (a
        /// page shows the ones its slots use), Wires[plug * 3 + terminal].
        /// </summary>
        static WireSequencePage Page()
        {
            GameObject go = SceneKit.Obj("WireSequencePage");
            WireSequencePage page = go.Add<WireSequencePage>();
            int count = WireSequenceRuleSetGenerator.NUM_PER_PAGE;
            page.OneText = SceneKit.Text("Plug1", go.transform, new Vector3(PlugX - 0.015f, 0f, RowZ(0)), "");
            page.TwoText = SceneKit.Text("Plug2", go.transform, new Vector3(PlugX - 0.015f, 0f, RowZ(1)), "");
            page.ThreeText = SceneKit.Text("Plug3", go.transform, new Vector3(PlugX - 0.015f, 0f, RowZ(2)), "");

            Material black = Material("Black", Color.black);
            Material blue = Material("Blue", Color.blue);
            Material red = Material("Red", Color.red);
            Material yellow = Material("Yellow", Color.yellow);
            page.Wires = new System.Collections.Generic.List<WireSequenceWire>();
            for (int from = 0; from < count; from++)
            {
                for (int to = 0; to < count; to++)
                {
                    WireSequenceWire wire = Wire("Wire" + (from + 1) + Terminal(to), go.transform, from, to);
                    wire.blackMaterial = black;
                    wire.blueMaterial = blue;
                    wire.redMaterial = red;
                    wire.yellowMaterial = yellow;
                    page.Wires.Add(wire);
                }
            }
            return page;
        }

        static float RowZ(int row)
        {
            return RowSpacing * (1 - row);
        }

        static string Terminal(int to)
        {
            return ((char)('A' + to)).ToString();
        }

        static Material Material(string name, Color color)
        {
            Material material = SceneKit.BlankMaterial();
            material.name = name;
            material.color = color;
            return material;
        }

        /// <summary>
        /// The wire from a plug to a terminal. Only its first stretch from the plug is modelled, so
        /// the wires of one page never share the point a click aims at: the model (its highlight, so
        /// its hit area) lies along the wire, a fifth of the way across.
        /// </summary>
        static WireSequenceWire Wire(string name, Transform parent, int from, int to)
        {
            Vector3 start = new Vector3(PlugX, 0f, RowZ(from));
            Vector3 direction = new Vector3(TerminalX, 0f, RowZ(to)) - start;
            GameObject go = SceneKit.Obj(name, parent, start + direction * 0.2f);
            go.transform.localRotation = Quaternion.Euler(0f, -Mathf.Atan2(direction.z, direction.x) * Mathf.Rad2Deg, 0f);
            Selectable selectable = go.Add<Selectable>();
            selectable.Children = new Selectable[0];
            WireSequenceWire wire = go.Add<WireSequenceWire>();
            Vector3 size = new Vector3(0.03f, 0.004f, 0.004f);
            wire.UnsnippedModel = SceneKit.Box("Unsnipped", go.transform, Vector3.zero, size);
            wire.UnsnippedModel.Add<Highlightable>();
            wire.SnippedModel = SceneKit.Box("Snipped", go.transform, Vector3.zero, size);
            wire.SnippedModel.Add<Highlightable>();
            wire.SnippedModel.SetActive(false);
            selectable.Highlight = wire.UnsnippedModel.GetComponent<Highlightable>();
            go.SetActive(false);
            return wire;
        }
    }
}
