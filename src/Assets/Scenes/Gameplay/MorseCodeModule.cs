/*
 * Builds the Morse code module prefab in one pass. ModuleKit.Module makes the root with its
 * component, Selectable and status light. Build then adds the lamp, the frequency scale with its
 * marker, the display and three buttons, stores each in the component's fields, and lays the
 * buttons out as the root Selectable's children.
 */
using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The module prefab of Morse code: the blinking light at the top left, the frequency scale
    /// with its marker, the frequency display between the Down (left) and Up (right) buttons, and
    /// the Transmit button below.
    /// </summary>
    public static class MorseCodeModule
    {
        /// <summary>
        /// Shared by Down and Up only; Transmit gets a wider box of its own, 0.06 across.
        /// </summary>
        static readonly Vector3 ButtonSize = new Vector3(0.03f, 0.015f, 0.03f);

        public static BombComponent Build()
        {
            MorseCodeComponent module = ModuleKit.Module<MorseCodeComponent>("MorseCodeModule", ComponentTypeEnum.Morse);
            Transform root = module.transform;
            Vector3 lightSize = new Vector3(0.02f, 0.01f, 0.02f);
            // Both lamp boxes take this one spot and size, so the lit and unlit lamps coincide
            // exactly.
            Vector3 lightPosition = new Vector3(-0.06f, ModuleKit.PartHeight, 0.07f);
            module.LEDLit = SceneKit.Box("LightOn", root, lightPosition, lightSize);
            module.LEDUnlit = SceneKit.Box("LightOff", root, lightPosition, lightSize);

            GameObject scale = SceneKit.Obj("FrequencyScale", root, new Vector3(0f, ModuleKit.PartHeight, 0.035f));
            GameObject marker = SceneKit.Box("Marker", scale.transform, Vector3.zero, new Vector3(0.004f, 0.004f, 0.02f));
            FreqMarker freqMarker = marker.Add<FreqMarker>();
            freqMarker.MorseComponent = module;
            // The marker's two end points sit 0.06 either side of the scale's centre, which is
            // where the marker itself is placed.
            freqMarker.StartPoint = SceneKit.Obj("Start", scale.transform, new Vector3(-0.06f, 0f, 0f)).transform;
            freqMarker.EndPoint = SceneKit.Obj("End", scale.transform, new Vector3(0.06f, 0f, 0f)).transform;

            module.DisplayText = SceneKit.Text("Display", root, new Vector3(0f, ModuleKit.PartHeight, 0f), "");
            module.DownButton = KeypadButtonPart.Build("Down", root, new Vector3(-0.07f, ModuleKit.PartHeight, 0f), ButtonSize);
            module.UpButton = KeypadButtonPart.Build("Up", root, new Vector3(0.07f, ModuleKit.PartHeight, 0f), ButtonSize);
            module.TransmitButton = KeypadButtonPart.Build("Transmit", root, new Vector3(0f, ModuleKit.PartHeight, -0.06f), new Vector3(0.06f, 0.015f, 0.03f));
            // Rows of three: Down, a gap where the display sits, then Up; next Transmit in the
            // first column, followed by two empty slots.
            SceneKit.Children(module.GetComponent<Selectable>(), 3,
                module.DownButton.GetComponent<Selectable>(), null, module.UpButton.GetComponent<Selectable>(),
                null, module.TransmitButton.GetComponent<Selectable>(), null);
            return module;
        }
    }
}
