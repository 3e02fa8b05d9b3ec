/*
 * Builds the memory module prefab in one pass: ModuleKit gives the component, then the display,
 * the buttons with their selection grid and the stage bar are built and stored on its fields.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The module prefab of memory: the digit display at the top, four buttons in a row below
    /// (Button1 leftmost), the five-stage indicator on the right.
    /// </summary>
    public static class MemoryModule
    {
        static readonly Vector3 ButtonSize = new Vector3(0.03f, 0.015f, 0.05f);

        public static BombComponent Build()
        {
            MemoryComponent module = ModuleKit.Module<MemoryComponent>("MemoryModule", ComponentTypeEnum.Memory);
            Transform root = module.transform;
            module.DisplayText = SceneKit.Text("Display", root, new Vector3(-0.015f, ModuleKit.PartHeight, 0.05f), "");
            // The button count comes from the rule set generator's constant, so the prefab and the
            // rules use the same number of buttons.
            module.Buttons = new KeypadButton[MemoryRuleSetGenerator.NUM_BUTTONS];
            Selectable[] children = new Selectable[module.Buttons.Length];
            for (int i = 0; i < module.Buttons.Length; i++)
            {
                // Buttons sit 0.04 apart from x = -0.075: Button1 at -0.075, Button4 at 0.045, and
                // with 0.03-wide buttons that leaves a 0.01 gap between them.
                Vector3 position = new Vector3(-0.075f + i * 0.04f, ModuleKit.PartHeight, -0.04f);
                module.Buttons[i] = KeypadButtonPart.Build("Button" + (i + 1), root, position, ButtonSize);
                children[i] = module.Buttons[i].GetComponent<Selectable>();
            }
            // With four buttons, a row length of 4 puts them in one selection row, in the order
            // they are laid out.
            SceneKit.Children(module.GetComponent<Selectable>(), 4, children);

            GameObject bar = SceneKit.Obj("StageIndicator", root, new Vector3(0.08f, ModuleKit.PartHeight, -0.025f));
            module.StageIndicator = bar.Add<StageIndicatorBar>();
            module.StageIndicator.NumStages = MemoryComponent.NUM_STAGES;
            return module;
        }
    }
}
