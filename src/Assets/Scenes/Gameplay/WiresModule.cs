using System.Collections.Generic;
using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The wires module: six wires across the module, one above the other (Wire1 at the top). Its
    /// Start removes some and colours the rest.
    /// </summary>
    public static class WiresModule
    {
        const float WireLength = 0.14f;
        const float WireSpacing = 0.03f;

        public static BombComponent Build()
        {
            WireSetComponent module = ModuleKit.Module<WireSetComponent>("WiresModule", ComponentTypeEnum.Wires);
            module.wires = new List<SnippableWire>();
            Selectable[] children = new Selectable[WireSetComponent.MAX_WIRES];
            for (int i = 0; i < children.Length; i++)
            {
                Vector3 position = new Vector3(-0.01f, ModuleKit.PartHeight, WireSpacing * (children.Length - 1) / 2f - i * WireSpacing);
                SnippableWire wire = Wire("Wire" + (i + 1), module.transform, position, new Vector3(WireLength, 0.008f, 0.012f));
                module.wires.Add(wire);
                children[i] = wire.GetComponent<Selectable>();
            }
            SceneKit.Children(module.GetComponent<Selectable>(), 1, children);
            return module;
        }

        /// <summary>
        /// A wire with a group per colour (SetColor destroys the groups of the others), each
        /// holding the intact and the snipped model of the given size; the model shown is the
        /// wire's highlight, so its hit area.
        /// </summary>
        public static SnippableWire Wire(string name, Transform parent, Vector3 localPosition, Vector3 modelSize)
        {
            GameObject go = SceneKit.Obj(name, parent, localPosition);
            Selectable selectable = go.AddComponent<Selectable>();
            selectable.Children = new Selectable[0];
            SnippableWire wire = go.AddComponent<SnippableWire>();
            wire.WireBlack = Models(go, "Black", modelSize, out wire.WireSnippedBlack);
            wire.WireBlue = Models(go, "Blue", modelSize, out wire.WireSnippedBlue);
            wire.WireRed = Models(go, "Red", modelSize, out wire.WireSnippedRed);
            wire.WireWhite = Models(go, "White", modelSize, out wire.WireSnippedWhite);
            wire.WireYellow = Models(go, "Yellow", modelSize, out wire.WireSnippedYellow);
            selectable.Highlight = wire.WireBlack.GetComponent<Highlightable>();
            return wire;
        }

        static GameObject Models(GameObject wire, string color, Vector3 size, out GameObject snipped)
        {
            GameObject group = SceneKit.Obj(color, wire);
            GameObject intact = SceneKit.Box("Intact", group.transform, Vector3.zero, size);
            intact.Add<Highlightable>();
            snipped = SceneKit.Box("Snipped", group.transform, Vector3.zero, size);
            snipped.Add<Highlightable>();
            snipped.SetActive(false);
            return intact;
        }
    }
}
