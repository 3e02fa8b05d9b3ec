using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Prototype.GasVent;
using Assets.Scenes;
using Assets.Scripts.Components;
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The prototype modules, each put from its prefab into an empty slot of a generated bomb and
    /// played by mouse: the rhythm module, the IC path, the music module and the gas vent.
    /// </summary>
    public class PrototypeTests : EngineTest
    {
        const string Slot = "Bomb(Clone)/Visual/";

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RhythmModuleTakesEachPartOnTheBeatAndJudgesItByItsRules(bool hitTheDontCutPart)
        {
            StartRound();
            RhythmHeavenComponent module = Place<RhythmHeavenComponent>("RhythmHeavenComponent", 3);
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
            }
            else
            {
                Assert.Equal(0, Bomb.NumStrikes);
                Assert.True(module.IsSolved);
            }
        }

        [Fact]
        public void ICPathIsSolvedByCuttingTheHotOutputsAndACutColdOneStrikes()
        {
            StartRound();
            ICPathComponent module = Place<ICPathComponent>("ICPathComponent", 4);
            Play.Frames(1);

            // The lit inputs run through the chip rows, each chip filtering its own traces; the
            // chips of a row cover its seven traces, one chip to a trace.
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
            StartRound();
            MusicComponent module = Place<MusicComponent>("MusicComponent", 5);
            Play.Frames(1);
            // The note to stop on, which the manual gives for the tune the player hears.
            int correct = (int)typeof(MusicComponent).GetField("correctNote", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(module);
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
        public void GasVentReadoutCountsToTenTimesTheHeldButtonsNumberAndBack()
        {
            StartRound();
            Place<GasVentComponent>("GasVentComponent", 6);
            Play.Frames(1);
            string module = Slot + "GasVentComponent(Clone)/";
            string readout = module + "Readout/Digits";
            Assert.Equal("00", Play.Text(readout));
            Focus(Play.Find(module.TrimEnd('/')).GetComponent<GasVentComponent>());

            Play.Click(module + "Read3", 2.5f);
            Assert.InRange(int.Parse(Play.Text(readout)), 28, 30);
            Play.Wait(0.5f);
            Assert.InRange(int.Parse(Play.Text(readout)), 1, 27);
            Play.Wait(2.5f);
            Assert.Equal("00", Play.Text(readout));

            // The vent buttons number on after the read buttons.
            Play.Click(module + "Vent2", 4f);
            Assert.InRange(int.Parse(Play.Text(readout)), 48, 50);
            Assert.Equal(0, Bomb.NumStrikes);
        }

        static Bomb Bomb { get { return SceneManager.Instance.GameplayState.Bomb; } }

        /// <summary>A round with one wires module on the front face (the other slots empty), past its intro.</summary>
        static void StartRound()
        {
            Mission mission = ScriptableObject.CreateInstance<Mission>();
            mission.name = "prototypes";
            mission.GeneratorSetting = new GeneratorSetting { TimeLimit = 600f, NumStrikes = 3, FrontFaceOnly = true };
            mission.GeneratorSetting.ComponentPools.Add(new ComponentPool { Count = 1, ComponentTypes = new List<ComponentTypeEnum> { ComponentTypeEnum.Wires } });
            GameScenes.Register();
            EngineHost.RegisterScene("gameplayScene", () => GameplayScenes.BuildGameplayScene(mission));
            new GameObject("SceneManager").AddComponent<SceneManager>().InputManagerPrefab = LoadingScene.InputManagerPrefab();
            Application.LoadLevel("gameplayScene");
            Play.Wait(8.5f);
            KTInputManager.Instance.SetControlType(ControlType.Mouse);
        }

        /// <summary>
        /// Puts the prototype's prefab into the first empty slot of the bomb's front face, as the
        /// bomb generator places a module; its random draws (in its Start) follow the given seed.
        /// </summary>
        static T Place<T>(string className, int seed) where T : BombComponent
        {
            BombFace face = Bomb.Faces[0];
            Selectable faceSelectable = face.GetComponent<Selectable>();
            // An empty slot holds the generator's blank module (a plain BombComponent).
            BombComponent empty = null;
            int slot = -1;
            while (empty == null)
            {
                Vector3 position = face.Anchors[++slot].position;
                empty = Bomb.BombComponents.FirstOrDefault(c => c.GetType() == typeof(BombComponent) && c.transform.position == position);
            }
            Transform anchor = face.Anchors[slot];

            GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prototypes/" + className), anchor.position, anchor.rotation);
            go.transform.parent = Bomb.visualTransform;
            go.transform.localScale = Vector3.one;
            T module = go.GetComponent<T>();
            Bomb.BombComponents[Bomb.BombComponents.IndexOf(empty)] = module;
            Object.DestroyImmediate(empty.gameObject);
            module.OnStrike += Bomb.OnStrike;
            module.OnPass += Bomb.OnPass;
            module.Bomb = Bomb;
            faceSelectable.Children[slot] = go.GetComponent<Selectable>();
            faceSelectable.Children[slot].Parent = faceSelectable;
            Random.seed = seed;
            return module;
        }

        /// <summary>Picks the bomb up and brings the module before the player's eyes.</summary>
        static void Focus(BombComponent module)
        {
            Play.Click(Bomb.gameObject);
            Play.Wait(0.5f);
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
