using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The big button: the button (its label and one coloured top per button colour) under a lid,
    /// and the LED strip to its right, which lights in one colour while the button is held.
    /// </summary>
    public static class ButtonModule
    {
        const float ButtonSize = 0.1f;

        public static BombComponent Build()
        {
            ButtonComponent module = ModuleKit.Module<ButtonComponent>("ButtonModule", ComponentTypeEnum.BigButton);

            module.button = Button(module.transform, new Vector3(-0.03f, ModuleKit.PartHeight, -0.01f));
            SceneKit.Children(module.GetComponent<Selectable>(), 1, module.button.GetComponent<Selectable>());

            // The lid only animates (bool "IsLidOpen"); it does not stop a press.
            GameObject lid = SceneKit.Obj("Lid", module.transform, new Vector3(-0.03f, ModuleKit.PartHeight + 0.02f, -0.01f));
            module.LidAnimator = lid.Add<Animator>();

            GameObject strip = SceneKit.Obj("Strip", module.transform, new Vector3(0.07f, ModuleKit.PartHeight, -0.02f));
            Vector3 ledSize = new Vector3(0.025f, 0.005f, 0.12f);
            module.LED_Off = SceneKit.Box("Off", strip.transform, Vector3.zero, ledSize);
            module.LED_Red = SceneKit.Box("Red", strip.transform, Vector3.zero, ledSize);
            module.LED_White = SceneKit.Box("White", strip.transform, Vector3.zero, ledSize);
            module.LED_Blue = SceneKit.Box("Blue", strip.transform, Vector3.zero, ledSize);
            module.LED_Yellow = SceneKit.Box("Yellow", strip.transform, Vector3.zero, ledSize);
            return module;
        }

        /// <summary>
        /// The button: its hit area, a top per colour (SetColor shows one) and the label, which
        /// hides in the dark when it is light-coloured.
        /// </summary>
        static PressableButton Button(Transform parent, Vector3 localPosition)
        {
            GameObject go = SceneKit.Obj("Button", parent, localPosition);
            SceneKit.Selectable(go, new Vector3(ButtonSize, 0.02f, ButtonSize));
            PressableButton button = go.Add<PressableButton>();
            Vector3 topSize = new Vector3(ButtonSize, 0.005f, ButtonSize);
            Vector3 topPosition = new Vector3(0f, 0.0075f, 0f);
            button.Button_Top_Red = SceneKit.Box("TopRed", go.transform, topPosition, topSize);
            button.Button_Top_Green = SceneKit.Box("TopGreen", go.transform, topPosition, topSize);
            button.Button_Top_White = SceneKit.Box("TopWhite", go.transform, topPosition, topSize);
            button.Button_Top_Blue = SceneKit.Box("TopBlue", go.transform, topPosition, topSize);
            button.Button_Top_Yellow = SceneKit.Box("TopYellow", go.transform, topPosition, topSize);
            button.text = SceneKit.Text("Label", go.transform, new Vector3(0f, 0.011f, 0f), "");
            // Off until SetColor turns it on for a light label; on from the start, it would hide
            // every label in the round's dark intro and keep a dark one hidden.
            button.text.gameObject.Add<HideOnLightsChange>().enabled = false;
            return button;
        }
    }
}
