using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The needy knob: the knob in the middle over its backing, which turns to a random "up" on
    /// each activation, and two rows of six LEDs below. The knob is the backing's sibling, so it
    /// reports where it points in the module's frame (as NeedyKnobRuleSet.GetSolution reads it).
    /// The needy timer shows at the top.
    /// </summary>
    public static class NeedyKnobModule
    {
        const int LEDsPerRow = 6;
        const float LEDSpacing = 0.025f;

        public static BombComponent Build()
        {
            NeedyKnobComponent module = ModuleKit.Module<NeedyKnobComponent>("NeedyKnobModule", ComponentTypeEnum.NeedyKnob, false);
            module.gameObject.Add<Animator>();

            Vector3 centre = new Vector3(0f, ModuleKit.PartHeight, 0.015f);
            GameObject backing = SceneKit.Box("Backing", module.transform, centre - new Vector3(0f, 0.01f, 0f), new Vector3(0.09f, 0.005f, 0.09f));
            SceneKit.Box("UpMark", backing.transform, new Vector3(0f, 0.003f, 0.04f), new Vector3(0.01f, 0.002f, 0.008f));
            module.RotationBacking = backing.Add<Rotater>();
            // A quarter turn a second, so the new "up" shows well before the timer runs out.
            module.RotationBacking.RotationSpeed = 90f;

            GameObject knob = SceneKit.Obj("Knob", module.transform, centre);
            SceneKit.Selectable(knob, new Vector3(0.05f, 0.02f, 0.05f));
            SceneKit.Box("Pointer", knob.transform, new Vector3(0f, 0.011f, 0.018f), new Vector3(0.006f, 0.002f, 0.014f));
            module.PointingKnob = knob.Add<PointingKnob>();
            SceneKit.Children(module.GetComponent<Selectable>(), 1, knob.GetComponent<Selectable>());

            module.LEDs = new NeedyKnobLED[NeedyKnobRuleSetGenerator.NUM_LEDS];
            for (int i = 0; i < module.LEDs.Length; i++)
            {
                int row = i / LEDsPerRow;
                int column = i % LEDsPerRow;
                Vector3 position = new Vector3((column - (LEDsPerRow - 1) / 2f) * LEDSpacing, ModuleKit.PartHeight, -0.055f - row * LEDSpacing);
                module.LEDs[i] = LED("LED" + (i + 1), module.transform, position);
            }
            return module;
        }

        /// <summary>An LED: the unlit lens and the lit one over it.</summary>
        static NeedyKnobLED LED(string name, Transform parent, Vector3 position)
        {
            GameObject go = SceneKit.Obj(name, parent, position);
            NeedyKnobLED led = go.Add<NeedyKnobLED>();
            Vector3 size = new Vector3(0.012f, 0.004f, 0.012f);
            led.InactiveLED = SceneKit.Box("Off", go.transform, Vector3.zero, size).GetComponent<Renderer>();
            led.PassLED = SceneKit.Box("On", go.transform, Vector3.zero, size);
            led.PanicBlinkRate = 0.2f;
            return led;
        }
    }
}
