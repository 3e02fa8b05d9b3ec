using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The bomb generator (Prefabs.BombGenerator) with what it places: the bomb case, the timer, the
    /// empty module, the module prefabs and the widgets.
    /// </summary>
    public static class BombGeneratorPrefab
    {
        /// <summary>
        /// The module prefabs the generator can place, one builder per module type. A pool that
        /// draws a type with no prefab here makes the generator throw, so each new module adds
        /// its builder to this list.
        /// </summary>
        static readonly Func<BombComponent>[] ModuleBuilders =
        {
            WiresModule.Build,
            ButtonModule.Build,
            KeypadModule.Build,
            SimonModule.Build,
            WhosOnFirstModule.Build,
            MemoryModule.Build,
            MorseCodeModule.Build,
            VennWireModule.Build,
            WireSequenceModule.Build,
            MazeModule.Build,
            PasswordModule.Build,
            NeedyVentModule.Build,
            NeedyKnobModule.Build,
            NeedyCapacitorModule.Build,
            PrototypeModules.RhythmModule,
            PrototypeModules.ICPathModule,
            PrototypeModules.GasVentModule,
            PrototypeModules.MusicModule,
            PrototypeModules.OscilloscopeModule,
            PrototypeModules.TicTacToeModule,
            PrototypeModules.TestKeypadModule,
        };

        /// <summary>Builds the generator template (call inside EngineHost.Prefab).</summary>
        public static BombGenerator Build()
        {
            GameObject go = SceneKit.Obj("BombGenerator");
            BombGenerator generator = go.Add<BombGenerator>();
            generator.bombCasePrefab = BombCasePrefab.Build();
            generator.timerComponentPrefab = TimerModule();
            generator.emptyComponentPrefab = EmptyModule();
            generator.componentPrefabs = ModuleBuilders.Select(build => build()).Where(prefab => prefab != null).ToList();

            WidgetGenerator widgets = go.Add<WidgetGenerator>();
            widgets.RequiredWidgets = new List<Widget> { SerialNumberWidget() };
            widgets.Widgets = new List<Widget>();
            // The generator passes the bomb's areas; with none of its own, its Start makes nothing.
            widgets.Areas = new List<GameObject>();
            return generator;
        }

        /// <summary>
        /// The timer: the countdown display, its glow, and the strike indicator with four lights
        /// (up to five strikes).
        /// </summary>
        static TimerComponent TimerModule()
        {
            GameObject go = SceneKit.Obj("TimerModule");
            SceneKit.Box("Housing", go.transform, Vector3.zero, new Vector3(ModuleKit.Size, 0.04f, ModuleKit.Size));
            TimerComponent timer = go.Add<TimerComponent>();
            timer.ComponentType = ComponentTypeEnum.Timer;
            timer.IsSolvable = false;
            timer.text = SceneKit.Text("Display", go.transform, new Vector3(0f, 0.021f, 0.03f), "00:00");
            timer.LightGlow = SceneKit.Box("Glow", go.transform, new Vector3(0f, 0.021f, 0.03f), new Vector3(0.15f, 0.002f, 0.07f)).GetComponent<Renderer>();

            GameObject strikes = SceneKit.Obj("StrikeIndicator", go.transform, new Vector3(0f, 0.021f, -0.06f));
            StrikeIndicator indicator = strikes.Add<StrikeIndicator>();
            indicator.WithStrikesMesh = SceneKit.Box("WithStrikes", strikes.transform, Vector3.zero, new Vector3(0.15f, 0.002f, 0.04f));
            indicator.WithoutStrikesMesh = SceneKit.Box("WithoutStrikes", strikes.transform, Vector3.zero, new Vector3(0.15f, 0.002f, 0.04f));
            const int lights = 4;
            indicator.InactiveStrikeIndicators = new GameObject[lights];
            indicator.ActiveStrikeIndicators = new VertexColor[lights];
            for (int i = 0; i < lights; i++)
            {
                Vector3 position = new Vector3((i - (lights - 1) / 2f) * 0.03f, 0.002f, 0f);
                Vector3 size = new Vector3(0.02f, 0.002f, 0.02f);
                indicator.InactiveStrikeIndicators[i] = SceneKit.Box("Off" + (i + 1), strikes.transform, position, size);
                indicator.ActiveStrikeIndicators[i] = SceneKit.Box("On" + (i + 1), strikes.transform, position, size).Add<VertexColor>();
            }
            indicator.RedColour = Color.red;
            indicator.GreenColour = Color.green;
            indicator.PanicBlinkRate = 0.25f;
            timer.StrikeIndicator = indicator;
            return timer;
        }

        /// <summary>A blank cover for a slot no module takes.</summary>
        static BombComponent EmptyModule()
        {
            GameObject go = SceneKit.Box("EmptyModule", null, Vector3.zero, new Vector3(ModuleKit.Size, 0.01f, ModuleKit.Size));
            BombComponent empty = go.Add<BombComponent>();
            empty.ComponentType = ComponentTypeEnum.Empty;
            empty.IsSolvable = false;
            return empty;
        }

        /// <summary>The serial number plate, two cells wide, with the serial printed on it.</summary>
        static Widget SerialNumberWidget()
        {
            GameObject go = SceneKit.Obj("SerialNumber");
            SceneKit.Box("Plate", go.transform, new Vector3(0f, 0.005f, 0f), new Vector3(Widget.BaseSize.x * 2f, 0.01f, Widget.BaseSize.z));
            SerialNumber serial = go.Add<SerialNumber>();
            serial.SizeX = 2;
            serial.SizeZ = 1;
            serial.SerialText = SceneKit.Text("Serial", go.transform, new Vector3(0f, 0.011f, 0f), "");
            return serial;
        }
    }
}
