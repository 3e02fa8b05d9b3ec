using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Prototype.GasVent;
using Assets.Scenes.Gameplay;
using Assets.Scripts.Components;
using Assets.Scripts.Rules;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The prototype modules, on the bomb of the debug mission started from the setup room's binder,
    /// played by mouse: the rhythm module, the IC path, the music module, the gas vent and the oscilloscope.
    /// </summary>
    public class PrototypeTests : EngineTest
    {
        const string Binder = "SetupState/SetupRoom(Clone)/BombBinder";

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RhythmModuleTakesEachPartOnTheBeatAndJudgesItByItsRules(bool hitTheDontCutPart)
        {
            RhythmHeavenComponent module = StartPrototypes<RhythmHeavenComponent>();
            SubComponentMachine machine = module.SubComponents;
            Focus(module);
            Assert.Same(machine.StartButton, machine.CurrentSubComponent);
            Play.Click(machine.StartButton.gameObject);

            // The player counts the parts shown, as the manual's rules go: total, wire, fuse, switch, knob.
            RhythmHeavenRuleSet rules = RuleManager.Instance.RhythmHeavenRuleSet;
            RhythmSubComponent[] counted = { machine.Wire, machine.Fuse, machine.Switch, machine.Knob };
            int[] counts = new int[5];
            bool dontCut = false;
            for (int cycle = 0; cycle < 12 && !dontCut; cycle++)
            {
                WaitForWindow(module);
                RhythmSubComponent part = machine.CurrentSubComponent;
                int[] next = (int[])counts.Clone();
                int type = System.Array.IndexOf(counted, part) + 1;
                if (type > 0)
                {
                    next[0]++;
                    next[type]++;
                }
                dontCut = !rules.ShouldInteract(next[0], next[1], next[2], next[3], next[4]);
                if (dontCut && !hitTheDontCutPart) break;
                Play.Click(part.gameObject);
                Assert.True(part.Interacted);
                Assert.Equal(dontCut ? Color.red : Color.green, module.ActionFeedbackGlow.VertColor);
                counts = next;
            }
            Assert.True(dontCut);
            Assert.True(counts[0] >= 2);

            // The run is over: the start button comes back.
            Play.Wait(2f);
            Assert.Same(machine.StartButton, machine.CurrentSubComponent);
            if (hitTheDontCutPart)
            {
                Assert.Equal(1, Bomb.NumStrikes);
                Assert.False(module.IsSolved);
            }
            else
            {
                Assert.Equal(0, Bomb.NumStrikes);
                Assert.True(module.IsSolved);
            }
        }

        [Fact]
        public void ASwitchAskedForDuringAnotherSlideOutLeavesOnlyItsOwnPartShown()
        {
            SubComponentMachine machine = StartPrototypes<RhythmHeavenComponent>().SubComponents;
            machine.SwitchToComponent(RhythmSubComponent.SubComponentType.Wire, true, 0.4f);
            Play.Frames(1);
            machine.SwitchToComponent(RhythmSubComponent.SubComponentType.Fuse, true, 0.4f);
            Play.Wait(1f);
            Assert.Equal(new[] { machine.Fuse }, machine.MovementParent.GetComponentsInChildren<RhythmSubComponent>());
        }

        [Fact]
        public void ICPathIsSolvedByCuttingTheHotOutputsAndACutColdOneStrikes()
        {
            ICPathComponent module = StartPrototypes<ICPathComponent>();

            // The lit inputs run through the chip rows, each chip filtering its own traces; the
            // chips of a row cover its seven traces, one chip to a trace, and each lies on the module's face.
            int sequence = module.HotLights.Aggregate(0, (bits, light) => bits << 1 | (light.PassLight.activeSelf ? 1 : 0));
            int output = 0;
            int nextTrace = 0;
            foreach (ICChip chip in module.GetComponentsInChildren<ICChip>())
            {
                if (nextTrace == 7)
                {
                    sequence = output;
                    output = 0;
                    nextTrace = 0;
                }
                Assert.Equal(nextTrace, chip.Position);
                nextTrace += chip.NumProngs;
                output |= chip.FilterSequence(sequence, 7);
                Vector3 local = module.transform.InverseTransformPoint(chip.transform.position);
                Assert.InRange(Mathf.Max(Mathf.Abs(local.x), Mathf.Abs(local.z)), 0f, ModuleKit.Size / 2f);
                Assert.InRange(local.y, 0f, 0.04f);
            }
            Assert.Equal(7, nextTrace);
            List<int> hot = Enumerable.Range(0, 7).Where(i => (output >> (6 - i) & 1) == 1).ToList();
            Assert.InRange(hot.Count, 1, 6);

            Focus(module);
            Play.Click(module.Wires.Select((wire, i) => hot.Contains(i) ? null : wire).First(wire => wire != null).gameObject);
            Assert.Equal(1, Bomb.NumStrikes);
            foreach (int i in hot)
            {
                Assert.False(module.IsSolved);
                Play.Click(module.Wires[i].gameObject);
            }
            Assert.True(module.IsSolved);
            Assert.Equal(1, Bomb.NumStrikes);
        }

        [Fact]
        public void MusicModuleStrikesOnAWrongStopAndPassesOnTheRightNote()
        {
            // The note to stop on, which the manual gives for the tune the player hears: 3 for the
            // six-note A A B B C C and 1 for G G G G G G. Deal rounds until one of them plays.
            MusicComponent module = null;
            int correct = -1;
            while (correct < 0)
            {
                Restart();
                module = StartPrototypes<MusicComponent>();
                int tune = (int)typeof(MusicComponent).GetField("tuneIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(module);
                correct = tune == 8 ? 3 : tune == 10 ? 1 : -1;
            }
            Focus(module);

            StopOn(module, correct - 1);
            Assert.Equal(1, Bomb.NumStrikes);
            Assert.False(module.IsSolved);
            Assert.False(module.toneGenerator.IsPlaying());

            StopOn(module, correct);
            Assert.True(module.IsSolved);
            Assert.Equal(1, Bomb.NumStrikes);
        }

        [Fact]
        public void TheDebugMissionsBombCarriesThePrototypesAndTheGasVentCountsToTenTimesTheHeldButtonsNumber()
        {
            GasVentComponent module = StartPrototypes<GasVentComponent>();
            Assert.Equal(new[] { "GasVentComponent", "ICPathComponent", "MusicComponent", "OscilloscopeComponent", "RhythmHeavenComponent", "TestKeypad", "TicTacToeComponent" },
                Bomb.BombComponents.Select(c => c.GetType().Name).Where(n => n != "BombComponent" && n != "TimerComponent").OrderBy(n => n));

            // The oscilloscope's screen shows the trace it draws, which scrolls.
            Texture2D screen = (Texture2D)Object.FindObjectOfType<Oscilloscope>().renderer.material.mainTexture;
            System.Func<string> trace = () => string.Join(",", Enumerable.Range(0, screen.width * screen.height).Select(i => screen.GetPixel(i % screen.width, i / screen.width)));
            string shown = trace();
            Play.Wait(0.25f);
            Assert.NotEqual(shown, trace());

            TextMeshPro readout = module.Readout.Digits;
            Assert.Equal("00", readout.text);
            Focus(module);

            Play.Click(module.ReadButtons[2].gameObject, 2.5f);
            Assert.InRange(int.Parse(readout.text), 28, 30);
            Play.Wait(0.5f);
            Assert.InRange(int.Parse(readout.text), 1, 27);
            Play.Wait(2.5f);
            Assert.Equal("00", readout.text);

            // The vent buttons number on after the read buttons.
            Play.Click(module.VentButtons[1].gameObject, 4f);
            Assert.InRange(int.Parse(readout.text), 48, 50);
            Assert.Equal(0, Bomb.NumStrikes);
        }

        static Bomb Bomb { get { return SceneManager.Instance.GameplayState.Bomb; } }

        /// <summary>
        /// From the setup room, the binder's debug mission (in its last section) to its round, past
        /// the intro; gives the bomb's module of the given kind.
        /// </summary>
        static T StartPrototypes<T>() where T : BombComponent
        {
            Play.StartInSetupRoom();
            Play.Click(Binder);
            Play.Wait(0.5f);
            GameObject entry = Object.FindObjectOfType<BombBinder>().MissionTableOfContentsPageManager.GetEntry("prototypes").gameObject;
            while (!entry.activeInHierarchy) Play.Click(Binder + "/Contents/Page(Clone)/Next");
            Play.Click(entry);
            Play.Click(Binder + "/MissionDetail/Start");
            for (int i = 0; i < 900 && Application.loadedLevelName != "gameplayScene"; i++) Play.Frames(1);
            Play.Wait(8.5f);
            return Object.FindObjectOfType<T>();
        }

        /// <summary>
        /// Picks the bomb up, turns it half round by a sideways drag (from a bare corner of the
        /// screen) if the module is on the rear face, and brings the module before the player's eyes.
        /// </summary>
        static void Focus(BombComponent module)
        {
            Play.Click(Bomb.gameObject);
            Play.Wait(0.5f);
            if (module.GetComponent<Selectable>().Parent != Bomb.Faces[0].GetComponent<Selectable>())
            {
                EngineHost.SetMousePosition(Vector3.zero);
                Play.Frames(1);
                EngineHost.PressMouseButton(0);
                Play.Frames(1);
                EngineHost.SetMousePosition(new Vector3(Screen.height, 0f, 0f));
                Play.Frames(1);
                EngineHost.ReleaseMouseButton(0);
                Play.Wait(0.5f);
            }
            Play.Click(module.gameObject);
            Play.Wait(0.5f);
        }


        /// <summary>
        /// Watches the beat indicator (its texture scrolls with the cycle) until the next cycle is
        /// just short of its hit window: a click then lands inside it.
        /// </summary>
        static void WaitForWindow(RhythmHeavenComponent module)
        {
            for (int i = 0; i < 100 && Beat(module) >= 0.5f; i++) Play.Frames(1);
            for (int i = 0; i < 100 && Beat(module) < 0.6f; i++) Play.Frames(1);
        }

        static float Beat(RhythmHeavenComponent module)
        {
            return Mathf.Repeat(module.Indicator.renderer.material.mainTextureOffset.y - 0.8333333f, 1f);
        }

        /// <summary>Plays the tune and presses stop while the given note sounds.</summary>
        static void StopOn(MusicComponent module, int note)
        {
            Play.Click(module.buttons[0].gameObject);
            for (int i = 0; i < 200 && module.toneGenerator.GetTuneIndex() != note; i++) Play.Frames(1);
            Play.Wait(0.2f);
            Play.Click(module.buttons[1].gameObject);
        }
    }
}
