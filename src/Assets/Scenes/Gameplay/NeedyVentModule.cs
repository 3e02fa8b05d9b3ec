/*
 * Builds the needy venting gas prefab. The root comes from ModuleKit.Module without a status light
 * and gets an Animator. Build then lays out a screen of stacked texts and two buttons made by
 * Button, stores each in the component, and makes the buttons the root Selectable's only children.
 */
using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The needy venting gas: a screen with the question (one of two texts), the two messages and
    /// the typed answer, and the YES and NO buttons below it. The needy timer shows at the top.
    /// </summary>
    public static class NeedyVentModule
    {
        static readonly Vector3 ButtonSize = new Vector3(0.05f, 0.015f, 0.03f);

        public static BombComponent Build()
        {
            NeedyVentComponent module = ModuleKit.Module<NeedyVentComponent>("NeedyVentModule", ComponentTypeEnum.NeedyVentGas, false);
            module.gameObject.Add<Animator>();

            GameObject screen = SceneKit.Obj("Screen", module.transform, new Vector3(0f, ModuleKit.PartHeight, 0.01f));
            // The four messages share one spot on the screen, so whichever shows appears in the
            // same place; the typed answer sits lower, at z -0.015.
            module.VentText = SceneKit.Text("VentText", screen.transform, new Vector3(0f, 0f, 0.02f), "VENT GAS?").gameObject;
            module.DetonateText = SceneKit.Text("DetonateText", screen.transform, new Vector3(0f, 0f, 0.02f), "DETONATE?").gameObject;
            module.VentingCompleteText = SceneKit.Text("VentingCompleteText", screen.transform, new Vector3(0f, 0f, 0.02f), "VENTING COMPLETE").gameObject;
            module.PreventsText = SceneKit.Text("PreventsText", screen.transform, new Vector3(0f, 0f, 0.02f), "VENTING PREVENTS EXPLOSIONS").gameObject;
            module.InputText = SceneKit.Text("InputText", screen.transform, new Vector3(0f, 0f, -0.015f), "");

            // Yes goes on the left and No on the right, 0.09 apart, which leaves a 0.04 gap
            // between the 0.05-wide buttons.
            module.YesButton = Button(module.transform, "Yes", -0.045f);
            module.NoButton = Button(module.transform, "No", 0.045f);
            SceneKit.Children(module.GetComponent<Selectable>(), 2, module.YesButton.GetComponent<Selectable>(), module.NoButton.GetComponent<Selectable>());
            return module;
        }

        /// <summary>
        /// The button's name doubles as its label, written in capitals, so "Yes" reads YES.
        /// </summary>
        static KeypadButton Button(Transform parent, string name, float x)
        {
            KeypadButton button = KeypadButtonPart.Build(name, parent, new Vector3(x, ModuleKit.PartHeight, -0.06f), ButtonSize);
            button.Text.text = name.ToUpperInvariant();
            return button;
        }
    }
}
