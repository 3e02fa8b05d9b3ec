using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The module prefab of Who's on First: the display word at the top, six buttons below in
    /// two columns (Button1 top left, Button2 top right, ...), the three-stage indicator on the
    /// right.
    /// </summary>
    public static class WhosOnFirstModule
    {
        static readonly Vector3 ButtonSize = new Vector3(0.06f, 0.015f, 0.035f);

        public static BombComponent Build()
        {
            WhosOnFirstComponent module = ModuleKit.Module<WhosOnFirstComponent>("WhosOnFirstModule", ComponentTypeEnum.WhosOnFirst);
            Transform root = module.transform;
            module.DisplayText = SceneKit.Text("Display", root, new Vector3(-0.02f, ModuleKit.PartHeight, 0.065f), "");
            module.Buttons = new KeypadButton[WhosOnFirstRuleSetGenerator.NUM_BUTTONS];
            Selectable[] children = new Selectable[module.Buttons.Length];
            for (int i = 0; i < module.Buttons.Length; i++)
            {
                Vector3 position = new Vector3(-0.055f + (i % 2) * 0.075f, ModuleKit.PartHeight, 0.015f - (i / 2) * 0.045f);
                module.Buttons[i] = KeypadButtonPart.Build("Button" + (i + 1), root, position, ButtonSize);
                children[i] = module.Buttons[i].GetComponent<Selectable>();
            }
            SceneKit.Children(module.GetComponent<Selectable>(), 2, children);

            GameObject bar = SceneKit.Obj("StageIndicator", root, new Vector3(0.08f, ModuleKit.PartHeight, -0.025f));
            module.StageIndicator = bar.Add<StageIndicatorBar>();
            module.StageIndicator.NumStages = 3;
            return module;
        }
    }
}
