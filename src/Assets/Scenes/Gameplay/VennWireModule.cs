using Assets.Scripts.Components.VennWire;
using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The complicated wires module: six wires running top to bottom side by side (Wire1 on the
    /// left), each with its LED above and its symbol below. Its Start removes some wires and gives
    /// the rest a colour, an LED and a symbol.
    /// </summary>
    public static class VennWireModule
    {
        const float WireLength = 0.09f;
        const float WireSpacing = 0.026f;

        public static BombComponent Build()
        {
            VennWireComponent module = ModuleKit.Module<VennWireComponent>("VennWireModule", ComponentTypeEnum.Venn);
            // The module fills the first slots with the wires it keeps; the array keeps its size.
            Selectable[] children = new Selectable[VennWireComponent.MAX_WIRES];
            module.Wires = new VennSnippableWire[children.Length];
            for (int i = 0; i < children.Length; i++)
            {
                Vector3 position = new Vector3((i - (children.Length - 1) / 2f) * WireSpacing - 0.005f, ModuleKit.PartHeight, 0f);
                module.Wires[i] = Wire("Wire" + (i + 1), module.transform, position);
                children[i] = module.Wires[i].GetComponent<Selectable>();
            }
            SceneKit.Children(module.GetComponent<Selectable>(), children.Length, children);
            return module;
        }

        /// <summary>
        /// A wire with an intact and a snipped model per colour (all hidden until the wire's colour
        /// is set; the model shown becomes its highlight, so its hit area), the LED lamps and the
        /// star symbol.
        /// </summary>
        static VennSnippableWire Wire(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = SceneKit.Obj(name, parent, localPosition);
            Selectable selectable = go.Add<Selectable>();
            selectable.Children = new Selectable[0];
            VennSnippableWire wire = go.Add<VennSnippableWire>();
            wire.WireRed = Model(go, "Red");
            wire.WireBlue = Model(go, "Blue");
            wire.WireWhite = Model(go, "White");
            wire.WireRedBlue = Model(go, "RedBlue");
            wire.WireRedWhite = Model(go, "RedWhite");
            wire.WireBlueWhite = Model(go, "BlueWhite");
            wire.WireSnippedRed = Model(go, "SnippedRed");
            wire.WireSnippedBlue = Model(go, "SnippedBlue");
            wire.WireSnippedWhite = Model(go, "SnippedWhite");
            wire.WireSnippedRedBlue = Model(go, "SnippedRedBlue");
            wire.WireSnippedRedWhite = Model(go, "SnippedRedWhite");
            wire.WireSnippedBlueWhite = Model(go, "SnippedBlueWhite");
            selectable.Highlight = wire.WireWhite.GetComponent<Highlightable>();

            Vector3 ledPosition = new Vector3(0f, 0f, WireLength / 2f + 0.012f);
            Vector3 ledSize = new Vector3(0.012f, 0.004f, 0.012f);
            wire.LEDOff = SceneKit.Box("LEDOff", go.transform, ledPosition, ledSize);
            wire.LEDOn = SceneKit.Box("LEDOn", go.transform, ledPosition, ledSize);
            wire.LEDGlow = SceneKit.Box("LEDGlow", go.transform, ledPosition, ledSize * 1.5f);
            wire.SymbolText = SceneKit.Text("Symbol", go.transform, new Vector3(0f, 0f, -WireLength / 2f - 0.012f), "★").gameObject;
            return wire;
        }

        static GameObject Model(GameObject wire, string name)
        {
            GameObject model = SceneKit.Box(name, wire.transform, Vector3.zero, new Vector3(0.008f, 0.006f, WireLength));
            model.Add<Highlightable>();
            model.SetActive(false);
            return model;
        }
    }
}
