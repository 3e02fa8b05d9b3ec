/*
 * Each test plays one round whose bomb carries a single module of the given type, then drives that
 * module only by clicking object paths and reading label and display text. Start builds the
 * mission, loads the gameplay scene, waits out the intro, switches to mouse control, picks the
 * bomb up and focuses the module, returning its path. The tests work out the correct presses from
 * RuleManager's rule sets, or overwrite those rules first, and check strikes, stage counters and
 * solved state. The last test reseeds RuleManager and checks that its rules repeat for a seed and
 * stay within ranges the modules read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scenes;
using Assets.Scripts.Input;
using Assets.Scripts.Logging;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Who's on First, memory and Morse code on a bomb of their own, worked by mouse; and the
    /// generators of their rule sets.
    /// </summary>
    public class WordModuleTests : EngineTest
    {
        /// <summary>
        /// Prefix of every module path: the bomb clone's Visual child, followed by the component
        /// object's name in Start.
        /// </summary>
        const string Visual = "Bomb(Clone)/Visual/";

        /// <summary>
        /// Read through SceneManager on each use, so it is only meaningful after Start has loaded
        /// the gameplay scene.
        /// </summary>
        static Bomb Bomb { get { return SceneManager.Instance.GameplayState.Bomb; } }

        [Fact]
        public void WhosOnFirstPassesAStagePerRightPressAndStrikesOtherwise()
        {
            string module = Start(ComponentTypeEnum.WhosOnFirst);
            WhosOnFirstComponent component = Play.Find(module).GetComponent<WhosOnFirstComponent>();

            // A wrong press: a strike and a new word and labels, the stage kept.
            Play.Click(module + "/Button" + ((Answer(module) + 1) % 6 + 1));
            Assert.Equal(1, Bomb.NumStrikes);
            Assert.Equal(0, component.CurrentStage);
            // Right after the strike the display is blank; the 3.5 s wait lets the new word
            // appear.
            Assert.Equal("", Play.Text(module + "/Display"));
            Play.Wait(3.5f);
            Assert.NotEqual("", Play.Text(module + "/Display"));

            Play.Click(module + "/Button" + (Answer(module) + 1));
            Assert.Equal(1, component.CurrentStage);
            // Pressed while the display is blank between stages, before the buttons sink: not taken.
            Play.Click(module + "/Button" + (component.Buttons[0].IsStayingDown ? 2 : 1));
            Assert.Equal(1, Bomb.NumStrikes);
            Play.Wait(3.5f);

            Play.Click(module + "/Button" + (Answer(module) + 1));
            Play.Wait(3.5f);
            Play.Click(module + "/Button" + (Answer(module) + 1));
            Assert.True(component.IsSolved);
            // Three right presses leave CurrentStage at 3, with only the first wrong press
            // counted.
            Assert.Equal(3, component.CurrentStage);
            Assert.Equal(1, Bomb.NumStrikes);
        }

        /// <summary>
        /// The button to press, from the rules as the manual gives them: the display word names the
        /// button to read, its label names a list, whose first word on a button is the answer.
        /// </summary>
        static int Answer(string module)
        {
            WhosOnFirstRuleSet rules = RuleManager.Instance.WhosOnFirstRuleSet;
            List<string> labels = Enumerable.Range(1, 6).Select(i => Play.Text(module + "/Button" + i + "/Label")).ToList();
            // The display word gives a 0-based button index whose label is read; e.g. index 2
            // reads Button3's label.
            string read = labels[rules.displayWordToButtonIndexMap[Play.Text(module + "/Display")]];
            // The first word in that label's precedence list that appears on any button is the
            // answer, returned 0-based; First throws if no listed word is shown.
            return labels.IndexOf(rules.precedenceMap[read].First(labels.Contains));
        }

        [Fact]
        public void MemoryFollowsEachKindOfRuleAndRestartsOnAWrongPress()
        {
            string module = Start(ComponentTypeEnum.Memory);
            MemoryComponent component = Play.Find(module).GetComponent<MemoryComponent>();
            // Whatever the digit: stage 1 the third position, 2 the label 3, 3 stage 2's
            // position, 4 stage 3's label, 5 the label 4.
            MemoryRuleSet.Instruction[] stages =
            {
                Rule(MemoryRuleSet.InstructionType.Position, 2),
                Rule(MemoryRuleSet.InstructionType.Label, 3),
                Rule(MemoryRuleSet.InstructionType.PositionFromStage, 2),
                Rule(MemoryRuleSet.InstructionType.LabelFromStage, 3),
                Rule(MemoryRuleSet.InstructionType.Label, 4)
            };
            // Every stage gets four copies of its instruction, so whichever entry the displayed
            // digit selects, the rule is the same; the test relies on the module reading these
            // when a press is judged, since they are set after Start.
            RuleManager.Instance.MemoryRuleSet.Instructions = stages.Select(rule => Enumerable.Repeat(rule, 4).ToList()).ToList();

            // Index 1 is the second position, but stage 1 wants the third, so this strikes and the
            // module returns to stage 0 with a fresh digit.
            Press(module, 1);
            Assert.Equal(1, Bomb.NumStrikes);
            Assert.Equal("", Play.Text(module + "/Display"));
            Play.Wait(3.5f);
            Assert.Equal(0, component.CurrentStage);
            Assert.Matches("^[1-4]$", Play.Text(module + "/Display"));
            Assert.Equal(component.DisplaySequence.Substring(0, 1), Play.Text(module + "/Display"));

            // Index 2 is the third position, right for stage 1; the immediate second press lands
            // during the transition.
            Press(module, 2);
            // Between stages the buttons take no press, and give no strike.
            Press(module, 0);
            Assert.Equal(1, Bomb.NumStrikes);
            Play.Wait(3.5f);
            // Each stage shows the next character of DisplaySequence.
            Assert.Equal(component.DisplaySequence.Substring(1, 1), Play.Text(module + "/Display"));
            int stage2 = LabelIndex(module, "3");
            Press(module, stage2);
            Play.Wait(3.5f);
            // Stage 4 needs the label pressed in stage 3, and labels change each stage, so it is
            // read now, before stage 3's press at the same position as stage 2.
            string stage3Label = Play.Text(module + "/Button" + (stage2 + 1) + "/Label");
            Press(module, stage2);
            Play.Wait(3.5f);
            Press(module, LabelIndex(module, stage3Label));
            Play.Wait(3.5f);
            // CurrentStage is 0-based, so 4 is the fifth and last stage.
            Assert.Equal(4, component.CurrentStage);
            Press(module, LabelIndex(module, "4"));

            Assert.True(component.IsSolved);
            Assert.Equal(1, Bomb.NumStrikes);
        }

        static MemoryRuleSet.Instruction Rule(MemoryRuleSet.InstructionType type, int value)
        {
            return new MemoryRuleSet.Instruction { Type = type, Value = value };
        }

        static void Press(string module, int index)
        {
            Play.Click(module + "/Button" + (index + 1));
        }

        /// <summary>
        /// 0-based index of the first of the four buttons carrying the label; First throws if none
        /// does.
        /// </summary>
        static int LabelIndex(string module, string label)
        {
            return Enumerable.Range(0, 4).First(i => Play.Text(module + "/Button" + (i + 1) + "/Label") == label);
        }

        [Fact]
        public void MorseBlinksItsWordAndTransmittingOnItsFrequencySolves()
        {
            string module = Start(ComponentTypeEnum.Morse);
            MorseCodeComponent component = Play.Find(module).GetComponent<MorseCodeComponent>();
            // The chosen word and frequency come from the module's log line; Single requires
            // exactly one such line in the round.
            Match chosen = Play.Log().Select(m => Regex.Match(m, @"^Chosen word is: (\w+) \(freq=(\d+)\)")).Single(m => m.Success);
            string word = chosen.Groups[1].Value;
            int frequency = int.Parse(chosen.Groups[2].Value);
            List<int> frequencies = RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies;
            // WordDict maps each valid frequency to its word; the light is then watched for 100 s
            // and must spell the word between two word gaps.
            Assert.Equal(word, RuleManager.Instance.MorseCodeRuleSet.WordDict[frequency]);

            // The light, watched for two words' time, spells the word between word gaps.
            Assert.Contains("/" + Morse(word) + "/", Blinks(component.LEDLit, 100f));

            // Down at the lowest frequency stays there; a transmit on another frequency strikes.
            Assert.Equal("3." + frequencies[0] + " MHz", Play.Text(module + "/Display"));
            // The display reads "3." plus the frequency and " MHz", e.g. 505 gives "3.505 MHz";
            // Down at the lowest frequency leaves it there.
            Play.Click(module + "/Down");
            Assert.Equal("3." + frequencies[0] + " MHz", Play.Text(module + "/Display"));
            // If the answer is the lowest frequency, one Up makes the coming transmit wrong.
            if (frequency == frequencies[0])
            {
                Play.Click(module + "/Up");
            }
            Play.Click(module + "/Transmit");
            Assert.Equal(1, Bomb.NumStrikes);
            Assert.False(component.IsSolved);

            // After the strike the dial sits on the lowest or second frequency, so one Down
            // reaches the lowest in either case, and then the answer's list index in Ups reaches
            // it.
            Play.Click(module + "/Down");
            for (int i = 0; i < frequencies.IndexOf(frequency); i++)
            {
                Play.Click(module + "/Up");
            }
            Assert.Equal("3." + frequency + " MHz", Play.Text(module + "/Display"));
            Play.Wait(5f);
            float marker = Play.Find(module + "/FrequencyScale/Marker").transform.localPosition.x;
            // The marker is linear in frequency: 500 gives -0.06, 550 gives 0, 600 gives 0.06,
            // checked to 4 decimals after the 5 s wait.
            Assert.Equal(-0.06f + 0.12f * (frequency - 500) / 100f, marker, 4);
            Play.Click(module + "/Transmit");

            Assert.True(component.IsSolved);
            Assert.Equal(1, Bomb.NumStrikes);
            // Once solved, the light shows no flash over 2 s and ends unlit.
            Assert.Equal("", Blinks(component.LEDLit, 2f));
            Assert.False(component.LEDLit.activeSelf);

            // Solved, it takes a transmit on another frequency without a strike in the record.
            Play.Click(module + (frequency == frequencies[0] ? "/Up" : "/Down"));
            Play.Click(module + "/Transmit");
            Assert.Single(RecordManager.Instance.GetCurrentRecord().Strikes);
        }

        /// <summary>
        /// Dot-dash codes for the letters a to z in order, split on spaces.
        /// </summary>
        static readonly string[] Letters =
            ".- -... -.-. -.. . ..-. --. .... .. .--- -.- .-.. -- -. --- .--. --.- .-. ... - ..- ...- .-- -..- -.-- --..".Split(' ');

        static string Morse(string word)
        {
            // Each character picks its code by c - 'a', e.g. 'c' gives index 2; codes are joined
            // by single spaces, matching the letter gap Blinks writes.
            return string.Join(" ", word.Select(c => Letters[c - 'a']));
        }

        /// <summary>
        /// What the light shows over the given time: a dot or a dash per flash, a space between
        /// letters and a slash between words.
        /// </summary>
        static string Blinks(GameObject light, float seconds)
        {
            string blinks = "";
            bool lit = light.activeSelf;
            float since = 0f;
            // Steps one frame at a time, so the loop runs about seconds / Play.Frame frames.
            for (float t = 0f; t < seconds; t += Play.Frame)
            {
                Play.Frames(1);
                since += Play.Frame;
                // since keeps growing until the light changes state; only then is the finished run
                // classified.
                if (light.activeSelf == lit) continue;
                // A lit run under 0.9 s is a dot, else a dash; a dark run over 2.25 s is a word
                // gap, over 0.9 s a letter gap, and shorter is a gap inside a letter, written as
                // nothing. E.g. on 0.3, off 0.3, on 1.0, off 1.5 gives ".- ".
                if (lit) blinks += since < 0.9f ? "." : "-";
                else if (since > 2.25f) blinks += "/";
                else if (since > 0.9f) blinks += " ";
                // The first run is timed from the start of watching and may be cut short, which is
                // why the word is only looked for between two slashes.
                lit = light.activeSelf;
                since = 0f;
            }
            return blinks;
        }

        [Fact]
        public void TheGeneratorsGiveTheSameRulesForASeedWithinWhatTheModulesRead()
        {
            RuleManager rules = RuleManager.Instance;
            // Describe before any Initialize captures the starting rules, which the DEFAULT_SEED
            // check below must reproduce.
            string defaults = Describe(rules);
            rules.Initialize(5);
            string five = Describe(rules);
            rules.Initialize(5);
            Assert.Equal(five, Describe(rules));
            // Seed 5 must repeat exactly and differ from the default rules.
            Assert.NotEqual(defaults, five);
            rules.Initialize(RuleManager.DEFAULT_SEED);
            Assert.Equal(defaults, Describe(rules));

            for (int seed = 1; seed < 20; seed++)
            {
                rules.Initialize(seed);
                MorseCodeRuleSet morse = rules.MorseCodeRuleSet;
                // Frequencies must be in ascending order, since the dial steps through them by
                // list index.
                Assert.Equal(morse.ValidFrequencies.OrderBy(f => f), morse.ValidFrequencies);
                Assert.All(morse.ValidFrequencies, f => Assert.InRange(f, 500, 600));
                Assert.All(morse.ValidFrequencies, f => Assert.Matches("^[a-z0-9]+$", morse.WordDict[f]));

                List<List<MemoryRuleSet.Instruction>> memory = rules.MemoryRuleSet.Instructions;
                Assert.Equal(5, memory.Count);
                for (int stage = 0; stage < 5; stage++)
                {
                    // Position values are 0-based, 0 to 3; Label values are 1 to 4; rules reading
                    // an earlier stage must name a 1-based stage before the current 0-based one,
                    // so stage 0 allows none and stage 3 allows 1 to 3.
                    Assert.All(memory[stage], rule => Assert.True(rule.Type == MemoryRuleSet.InstructionType.Position
                        ? rule.Value >= 0 && rule.Value < 4
                        : rule.Value >= 1 && rule.Value <= (rule.Type == MemoryRuleSet.InstructionType.Label ? 4 : stage), rule.Type + " " + rule.Value + " in stage " + stage));
                }

                WhosOnFirstRuleSet words = rules.WhosOnFirstRuleSet;
                // Every display word must name one of the six buttons, 0 to 5.
                Assert.All(WhosOnFirstRuleSet.DisplayWords, w => Assert.InRange(words.displayWordToButtonIndexMap[w], 0, 5));
                foreach (List<string> list in WhosOnFirstRuleSet.KeypadWords)
                {
                    // Each keypad word's precedence list must hold exactly the words of its own
                    // keypad list, compared sorted.
                    Assert.All(list, w => Assert.Equal(list.OrderBy(x => x), words.precedenceMap[w].OrderBy(x => x)));
                }
            }
        }

        /// <summary>
        /// Flattens every rule table into one string, so two rule states compare with a single
        /// equality.
        /// </summary>
        static string Describe(RuleManager rules)
        {
            MorseCodeRuleSet morse = rules.MorseCodeRuleSet;
            return string.Join(",", morse.ValidFrequencies.Select(f => f + morse.WordDict[f]))
                + string.Join(",", rules.MemoryRuleSet.Instructions.SelectMany(s => s).Select(r => r.Type + "" + r.Value))
                + string.Join(",", rules.WhosOnFirstRuleSet.displayWordToButtonIndexMap.Select(e => e.Key + e.Value))
                + string.Join(",", rules.WhosOnFirstRuleSet.precedenceMap.Select(e => string.Join("", e.Value)));
        }

        /// <summary>
        /// A round whose bomb has one module of the type on its front face: past the intro, the
        /// bomb picked up and the module focused by mouse. Returns the module's path.
        /// </summary>
        static string Start(ComponentTypeEnum type)
        {
            // One pool of count 1 with only this type, front face only, makes it the bomb's sole
            // module, with 600 s and 3 strikes.
            Mission mission = ScriptableObject.CreateInstance<Mission>();
            mission.name = "wordmodules";
            mission.GeneratorSetting = new GeneratorSetting { TimeLimit = 600f, NumStrikes = 3, FrontFaceOnly = true };
            mission.GeneratorSetting.ComponentPools.Add(new ComponentPool { Count = 1, ComponentTypes = new List<ComponentTypeEnum> { type } });
            // The title scene sets up the game's log before any round.
            LogMan.SetupLogging();
            GameScenes.Register();
            // The gameplay scene is built from this mission when the level below loads.
            EngineHost.RegisterScene("gameplayScene", () => GameplayScenes.BuildGameplayScene(mission));
            new GameObject("SceneManager").AddComponent<SceneManager>().InputManagerPrefab = LoadingScene.InputManagerPrefab();
            Application.LoadLevel("gameplayScene");
            Play.Frames(1);
            // One frame lets the load begin; 8.5 s waits past the intro.
            Play.Wait(8.5f);
            KTInputManager.Instance.SetControlType(ControlType.Mouse);

            // Single also checks that exactly one component of the type was generated.
            string module = Visual + Bomb.BombComponents.Single(c => c.ComponentType == type).name;
            // The first click picks the bomb up; the click on the module then focuses it, each
            // followed by a wait for the move.
            Play.Click("Bomb(Clone)");
            Play.Wait(0.5f);
            Play.Click(module);
            Play.Wait(1.5f);
            return module;
        }
    }
}
