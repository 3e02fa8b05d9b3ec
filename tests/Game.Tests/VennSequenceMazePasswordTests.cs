/*
 * Plays complicated wires, wire sequence, maze and password modules by mouse, each on a bomb that
 * carries only that module, and checks their rule sets directly. The Start helper builds a
 * one-module mission, loads the gameplay scene, and leaves the bomb held with the module in view.
 * Each module test then works out the correct moves from RuleManager's current rule sets, makes
 * one deliberate mistake to see a strike, and finishes the module. The maze helpers read the
 * markers on the screen, pick the maze by its identifier cells and find a route breadth first; the
 * maze rule test reuses that search to check reachability.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scenes;
using Assets.Scripts.Components.VennWire;
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using BombGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Complicated wires, wire sequence, maze and password, each played by mouse in a round of its
	/// own (the rules are the default seed's), and their rule sets.
	/// </summary>
	public class VennSequenceMazePasswordTests : EngineTest
	{
		/// <summary>
		/// The root of the bomb's visual tree, under which each module and the serial widget are
		/// found by path.
		/// </summary>
		const string Visual = "Bomb(Clone)/Visual/";

		[Fact]
		public void ComplicatedWiresAreCutByTheirLookAndTheSerialAndAWrongCutStrikes()
		{
			// A null module makes the loop deal at least once, and each pass resets the engine and
			// builds a fresh bomb.
			VennWireComponent module = null;
			// A module whose wires all must be cut leaves no wrong cut to make: deal another round.
			while (module == null || module.ActiveWires.All(MustCut))
			{
				EngineHost.Reset();
				module = Start<VennWireComponent>(ComponentTypeEnum.Venn);
			}

			// The first wire that must stay is cut on purpose and must give exactly one strike.
			Play.Click(module.ActiveWires.First(w => !MustCut(w)).gameObject);
			Assert.Equal(1, Bomb.NumStrikes);
			// The module stays unsolved until the last required wire is cut, and those cuts add no
			// further strike.
			foreach (VennSnippableWire wire in module.ActiveWires.Where(MustCut))
			{
				Assert.False(module.IsSolved);
				Play.Click(wire.gameObject);
			}
			Assert.True(module.IsSolved);
			Assert.Equal(1, Bomb.NumStrikes);
		}

		/// <summary>What the manual says of a wire: its colours, symbol and LED, and the serial's last digit.</summary>
		static bool MustCut(VennSnippableWire wire)
		{
			// The wire's red and blue flags, symbol and LED form the key into the rule table; one
			// wire may set both the red and the blue bit.
			VennWireState state = new VennWireState((wire.Color & VennWireColor.Red) != 0, (wire.Color & VennWireColor.Blue) != 0, wire.HasSymbol, wire.IsLEDOn);
			CutInstruction rule = RuleManager.Instance.VennWireRuleSet.Rules[state];
			string serial = Play.Text(Visual + "SerialNumber(Clone)/Serial");
			// Any instruction other than these two means keep the wire. For CutIfSerialEven, the
			// serial's last character is turned into a digit: a serial ending in 4 gives 4 % 2 ==
			// 0, so the wire is cut.
			return rule == CutInstruction.Cut || (rule == CutInstruction.CutIfSerialEven && (serial[serial.Length - 1] - '0') % 2 == 0);
		}

		[Fact]
		public void WireSequencePagesMoveOnOnlyOnceTheirWiresAreCutAndMovingPastTheLastSolves()
		{
			WireSequenceComponent module = Start<WireSequenceComponent>(ComponentTypeEnum.WireSequence);
			WireSequenceRuleSet rules = RuleManager.Instance.WireSequenceRuleSet;
			// For each colour, seen counts the wires of that colour met so far across all pages,
			// because a wire's rule is indexed by that running count.
			Dictionary<WireColor, int> seen = new Dictionary<WireColor, int> { { WireColor.red, 0 }, { WireColor.blue, 0 }, { WireColor.black, 0 } };
			int strikes = 0;
			bool pressedEarly = false, cutWrong = false;
			for (int page = 0; page < WireSequenceRuleSetGenerator.NUM_PAGES; page++)
			{
				WireSequencePage shown = module.GetComponentsInChildren<WireSequencePage>().Single();
				// A page's first plug shows page * 3 + 1, so the pages read 1, 4, 7 and so on.
				Assert.Equal((page * 3 + 1).ToString(), shown.OneText.text);
				// Wires[plug * 3 + terminal]: each colour's wires count on from the pages before.
				Dictionary<int, bool> cuts = new Dictionary<int, bool>();
				// Null entries are empty slots. For each wire present, the rule list for its
				// colour and running index holds the terminals, 0 to 2, at which it must be cut.
				for (int i = 0; i < shown.Wires.Count; i++)
				{
					if (shown.Wires[i] == null) continue;
					WireColor colour = shown.Wires[i].GetColor();
					// For example, the second blue wire so far, on terminal B (i % 3 == 1), is to
					// be cut when CutTerminals[blue][1] contains 1.
					cuts[i] = rules.CutTerminals[colour][seen[colour]++].Contains(i % 3);
				}

				// Once, on the first page that has a wire to cut, pressing down before cutting
				// must strike and leave the page shown.
				if (!pressedEarly && cuts.Values.Any(cut => cut))
				{
					Play.Click(Visual + "WireSequenceModule(Clone)/DownButton");
					pressedEarly = true;
					Assert.Equal(++strikes, Bomb.NumStrikes);
					Play.Wait(1.5f);
					Assert.True(shown.gameObject.activeSelf);
				}
				// Wires to cut are always cut, but wires to keep are cut only until the first such
				// cut, so the whole run makes at most one wrong cut.
				foreach (KeyValuePair<int, bool> wire in cuts.Where(w => w.Value || !cutWrong))
				{
					// The wire's name comes from its index, with plug index / 3 + 1 and terminal
					// letter A, B or C from index % 3; index 5 gives Wire2C.
					Play.Click(Visual + "WireSequenceModule(Clone)/PageAnchor/WireSequencePage(Clone)/Wire" + (wire.Key / 3 + 1) + "ABC"[wire.Key % 3]);
					Assert.True(shown.Wires[wire.Key].Snipped);
					if (!wire.Value)
					{
						cutWrong = true;
						strikes++;
					}
				}
				Assert.Equal(strikes, Bomb.NumStrikes);
				Assert.False(module.IsSolved);
				Play.Click(Visual + "WireSequenceModule(Clone)/DownButton");
				// The wait covers the page change before the next page is read.
				Play.Wait(1.5f);
			}
			Assert.True(pressedEarly);
			Assert.True(module.IsSolved);
			Assert.Equal(strikes, Bomb.NumStrikes);
		}

		[Fact]
		public void TheMazeIsWalkedToItsGoalAndAWallWalkedIntoShowsAndStrikes()
		{
			InvisibleWallsComponent module = Start<InvisibleWallsComponent>(ComponentTypeEnum.Maze);
			// The screen: the player's dot, the goal and the two identifier rings that tell the maze.
			int[] at = Showing(module, c => c.PlayerIndicator).Single();
			int[] goal = Showing(module, c => c.Goal).Single();
			Maze maze = MazeOf(module);

			bool bumped = false;
			foreach (int step in Path(maze, at, goal))
			{
				InvisibleMazeCell cell = module.Cells[at[0]][at[1]];
				MazeCell here = maze.GetCell(at[0], at[1]);
				// The first direction, in Up, Left, Right, Down order, in which a wall stands
				// between this cell and a neighbour inside the grid; -1 when every such side is
				// open.
				int wall = Enumerable.Range(0, 4).Where(i => Inside(at, Moves[i]) && MazeCell.WallBetween(here, maze.GetCell(at[0] + Moves[i][0], at[1] + Moves[i][1]), false)).DefaultIfEmpty(-1).First();
				// Only the first wall on the route is walked into. Before the press no wall shows
				// in the cell; after it there is one strike and a Wall child, and the player has
				// not moved.
				if (!bumped && wall >= 0)
				{
					Assert.Null(cell.transform.Find("Wall"));
					Play.Click(Visual + "MazeModule(Clone)/" + Buttons[wall]);
					bumped = true;
					Assert.Equal(1, Bomb.NumStrikes);
					Assert.NotNull(cell.transform.Find("Wall"));
					Assert.True(cell.PlayerIndicator.activeSelf);
				}
				Play.Click(Visual + "MazeModule(Clone)/" + Buttons[step]);
				// After a real step, the old cell no longer shows the player, and the tracked
				// position moves on by the same step.
				Assert.False(cell.PlayerIndicator.activeSelf);
				at = new[] { at[0] + Moves[step][0], at[1] + Moves[step][1] };
			}
			Assert.True(bumped);
			Assert.True(module.IsSolved);
			Assert.Equal(1, Bomb.NumStrikes);
		}

		[Fact]
		public void AWallWalkedIntoOnTheRightShowsInsideItsCell()
		{
			InvisibleWallsComponent module = null;
			int[] at = null;
			// A start with no wall on its right (inside the grid) leaves none to walk into: deal another round.
			while (module == null || at[0] == 5 || !MazeCell.WallBetween(MazeOf(module).GetCell(at[0], at[1]), MazeOf(module).GetCell(at[0] + 1, at[1]), false))
			{
				EngineHost.Reset();
				module = Start<InvisibleWallsComponent>(ComponentTypeEnum.Maze);
				at = Showing(module, c => c.PlayerIndicator).Single();
			}
			// Moving right walks into the wall the loop made sure of, and it must strike once.
			Play.Click(Visual + "MazeModule(Clone)/Right");
			Assert.Equal(1, Bomb.NumStrikes);
			// A cell is 1/60 wide in its own space: the wall stands inside its right edge.
			Assert.InRange(module.Cells[at[0]][at[1]].transform.Find("Wall").localPosition.x, 0f, 1f / 120f);
		}

		/// <summary>The cells (x, y) that show the given marker on the screen.</summary>
		static IEnumerable<int[]> Showing(InvisibleWallsComponent module, System.Func<InvisibleMazeCell, GameObject> marker)
		{
			// A cell is yielded as [x, y] only when its marker object exists and is active; cells
			// without that object are skipped.
			for (int x = 0; x < 6; x++)
				for (int y = 0; y < 6; y++)
					if (marker(module.Cells[x][y]) != null && marker(module.Cells[x][y]).activeSelf)
						yield return new[] { x, y };
		}

		/// <summary>The maze that the two identifier rings on the screen tell.</summary>
		static Maze MazeOf(InvisibleWallsComponent module)
		{
			List<int[]> identifiers = Showing(module, c => c.Identifier1).Concat(Showing(module, c => c.Identifier2)).ToList();
			// Exactly two identifier cells must show, and Single demands exactly one maze in the
			// rule set with both cells flagged as identifiers.
			Assert.Equal(2, identifiers.Count);
			return RuleManager.Instance.MazeRuleSet.Mazes.Single(m => identifiers.All(c => m.GetCell(c[0], c[1]).IsIdentifier));
		}

		/// <summary>The arrow buttons and their moves (y counts rows down).</summary>
		static readonly string[] Buttons = { "Up", "Left", "Right", "Down" };
		/// <summary>
		/// Moves[i] goes with Buttons[i]; Up is y - 1 because y counts rows down.
		/// </summary>
		static readonly List<int[]> Moves = new List<int[]> { new[] { 0, -1 }, new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, 1 } };

		static bool Inside(int[] at, int[] move)
		{
			int x = at[0] + move[0], y = at[1] + move[1];
			// For example, from (5, 2) moving Right gives x = 6, which is outside the 6 by 6 grid.
			return x >= 0 && x < 6 && y >= 0 && y < 6;
		}

		/// <summary>The buttons to press from one cell to another, found breadth first through the open sides.</summary>
		static List<int> Path(Maze maze, int[] from, int[] to)
		{
			// The target must be reachable, otherwise the dictionary lookup throws.
			return Paths(maze, from)[maze.GetCell(to[0], to[1])];
		}

		static Dictionary<MazeCell, List<int>> Paths(Maze maze, int[] from)
		{
			// The start maps to an empty route. Each newly reached cell gets its parent's route
			// plus one move and is entered only the first time, so every route is a shortest one.
			Dictionary<MazeCell, List<int>> paths = new Dictionary<MazeCell, List<int>> { { maze.GetCell(from[0], from[1]), new List<int>() } };
			Queue<MazeCell> queue = new Queue<MazeCell>(paths.Keys);
			while (queue.Count > 0)
			{
				MazeCell cell = queue.Dequeue();
				for (int i = 0; i < Moves.Count; i++)
				{
					if (!Inside(new[] { cell.X, cell.Y }, Moves[i])) continue;
					MazeCell next = maze.GetCell(cell.X + Moves[i][0], cell.Y + Moves[i][1]);
					if (paths.ContainsKey(next) || MazeCell.WallBetween(cell, next, false)) continue;
					paths[next] = paths[cell].Concat(new[] { i }).ToList();
					queue.Enqueue(next);
				}
			}
			// The map holds only the cells that can be reached, which the maze rule test counts
			// against 36.
			return paths;
		}

		[Fact]
		public void ThePasswordIsSpelledWithTheSpinnersAndAWrongWordStrikes()
		{
			PasswordComponent module = Start<PasswordComponent>(ComponentTypeEnum.Password);
			string path = Visual + "PasswordModule(Clone)/Spinner";
			// Each spinner's letters, read by turning it round once.
			List<List<char>> letters = new List<List<char>>();
			for (int i = 1; i <= 5; i++)
			{
				List<char> column = new List<char>();
				string first = Play.Text(path + i + "/Letter");
				// The first letter is recorded before any turn, and the loop stops when that
				// letter shows again, so each letter is recorded once.
				do
				{
					column.Add(Play.Text(path + i + "/Letter")[0]);
					Play.Click(path + i + "/Down");
				}
				while (Play.Text(path + i + "/Letter") != first);
				letters.Add(column);
			}
			// Single requires exactly one word in the list whose every letter appears on its
			// spinner.
			string word = RuleManager.Instance.PasswordRuleSet.Words.Single(w => Enumerable.Range(0, 5).All(i => letters[i].Contains(w[i])));

			for (int i = 1; i <= 5; i++)
				while (Play.Text(path + i + "/Letter")[0] != word[i - 1])
					Play.Click(path + i + "/Down");
			// One step up on the middle spinner makes a wrong word, which must strike; the step
			// down then restores the right word.
			Play.Click(path + "3/Up");
			Play.Click(Visual + "PasswordModule(Clone)/Submit");
			Assert.Equal(1, Bomb.NumStrikes);
			Assert.False(module.IsSolved);

			Play.Click(path + "3/Down");
			Play.Click(Visual + "PasswordModule(Clone)/Submit");
			Assert.True(module.IsSolved);
			Assert.Equal(1, Bomb.NumStrikes);
		}

		[Fact]
		public void EachRuleSetIsTheSameForTheSameSeedAndDiffersForAnother()
		{
			// Joins the four generators' output for a seed into one string, with | between rule
			// sets, so the rule sets can be compared as a whole and part by part.
			System.Func<int, string> rules = seed =>
			{
				VennWireRuleSet venn = (VennWireRuleSet)new VennWireRuleSetGenerator().GenerateRuleSet(seed);
				WireSequenceRuleSet sequence = (WireSequenceRuleSet)new WireSequenceRuleSetGenerator().GenerateRuleSet(seed);
				MazeRuleSet mazes = (MazeRuleSet)new MazeRuleSetGenerator().GenerateRuleSet(seed);
				PasswordRuleSet password = (PasswordRuleSet)new PasswordRuleSetGenerator().GenerateRuleSet(seed);
				return string.Join(" ", venn.Rules.Values) + "|"
					+ string.Join(" ", sequence.CutTerminals.Values.SelectMany(c => c).Select(t => string.Concat(t))) + "|"
					+ string.Concat(mazes.Mazes.SelectMany(m => Enumerable.Range(0, 36).Select(i => m.GetCell(i % 6, i / 6)))
						.Select(c => (c.WallUp ? "u" : "") + (c.WallLeft ? "l" : "") + (c.IsIdentifier ? "*" : "") + ".")) + "|"
					+ string.Join(" ", password.Words);
			};
			Assert.Equal(rules(RuleManager.DEFAULT_SEED), rules(RuleManager.DEFAULT_SEED));
			Assert.Equal(rules(5), rules(5));
			// The zip keeps the default seed's part where the two seeds differ and null where they
			// match, so each of the four parts must differ.
			foreach (string part in rules(RuleManager.DEFAULT_SEED).Split('|').Zip(rules(5).Split('|'), (a, b) => a == b ? null : a))
				Assert.NotNull(part);
		}

		[Fact]
		public void ComplicatedWireRulesCutThePlainWireAndJudgeTheRestByTheSerial()
		{
			VennWireRuleSet rules = RuleManager.Instance.VennWireRuleSet;
			// The 16 rules are one for each combination of the four true/false wire features, 2^4.
			Assert.Equal(16, rules.Rules.Count);
			Assert.Equal(CutInstruction.Cut, rules.Rules[new VennWireState(false, false, false, false)]);
			Assert.Equal(rules.Rules.Where(r => r.Value == CutInstruction.Cut).Select(r => r.Key), rules.GetStatesThatRequiresCutting());

			// Bombs from several seeds, until each instruction has been judged and the serial
			// condition with an even and an odd serial.
			GameScenes.Register();
			// The generator is created from the configured prefabs and builds bombs directly,
			// without loading the gameplay scene.
			GameplayScenes.ConfigurePrefabs(new GameObject("Prefabs").AddComponent<Prefabs>());
			BombGenerator generator = Object.Instantiate(Prefabs.Instance.BombGenerator) as BombGenerator;
			HoldableSpawnPoint spawn = new GameObject("Spawn").AddComponent<HoldableSpawnPoint>();
			GeneratorSetting settings = new GeneratorSetting { TimeLimit = 300f, NumStrikes = 3, FrontFaceOnly = true };
			settings.ComponentPools.Add(new ComponentPool { Count = 1, ComponentTypes = new List<ComponentTypeEnum> { ComponentTypeEnum.Venn } });
			HashSet<string> judged = new HashSet<string>();
			// The loop ends once four distinct keys have been collected; a key is the
			// instruction's name, with True or False appended from the serial's parity for
			// CutIfSerialEven.
			for (int seed = 1; judged.Count < 4; seed++)
			{
				Bomb bomb = generator.CreateBomb(settings, spawn, seed);
				// A step of 0.1 s runs before the module and the serial are read.
				EngineHost.Step(0.1f);
				VennWireComponent module = bomb.GetComponentInChildren<VennWireComponent>();
				bool even = bomb.WidgetManager.GetBehavior<SerialNumber>().IsLastDigitEven;
				for (int i = 0; i < module.ActiveWires.Length; i++)
				{
					VennSnippableWire wire = module.ActiveWires[i];
					CutInstruction rule = rules.Rules[new VennWireState((wire.Color & VennWireColor.Red) != 0, (wire.Color & VennWireColor.Blue) != 0, wire.HasSymbol, wire.IsLEDOn)];
					// The rule set's own check must agree, for every wire, with the table lookup
					// combined with the serial's parity.
					Assert.Equal(rule == CutInstruction.Cut || (rule == CutInstruction.CutIfSerialEven && even), rules.ShouldWireBeSnipped(module, i, false));
					judged.Add(rule + (rule == CutInstruction.CutIfSerialEven ? even.ToString() : ""));
				}
				// Each bomb is destroyed immediately, before the next seed's bomb is built.
				Object.DestroyImmediate(bomb.gameObject);
			}
		}

		[Fact]
		public void WireSequenceRulesAskForACutAtSomeTerminalOfEveryWire()
		{
			WireSequenceRuleSet rules = RuleManager.Instance.WireSequenceRuleSet;
			// The colour keys must come in red, blue, black order.
			Assert.Equal(new[] { WireColor.red, WireColor.blue, WireColor.black }, rules.CutTerminals.Keys);
			foreach (List<List<int>> colour in rules.CutTerminals.Values)
			{
				Assert.Equal(WireSequenceRuleSetGenerator.NumWiresPerColour, colour.Count);
				// Every wire of every colour has at least one terminal to cut at, and each
				// terminal is 0, 1 or 2.
				Assert.All(colour, terminals => Assert.True(terminals.Count > 0 && terminals.All(t => t >= 0 && t < 3)));
			}
			// Yellow has no entry in the table, and asking about it must answer false.
			Assert.False(rules.ShouldBeSnipped(WireColor.yellow, 0, 0));
		}

		[Fact]
		public void EveryMazeIsSixBySixWithEveryCellReachableAndTwoIdentifiersOfItsOwn()
		{
			List<Maze> mazes = RuleManager.Instance.MazeRuleSet.Mazes;
			List<MazeCell> identifiers = new List<MazeCell>();
			foreach (Maze maze in mazes)
			{
				// GetCell must return the same object for the same coordinates, and that cell must
				// carry its own X and Y.
				Assert.Same(maze.GetCell(2, 3), maze.GetCell(2, 3));
				Assert.Equal(new[] { 2, 3 }, new[] { maze.GetCell(2, 3).X, maze.GetCell(2, 3).Y });
				// All 36 cells must be reachable from (0, 0) through open sides.
				Assert.Equal(36, Paths(maze, new[] { 0, 0 }).Count);
				MazeCell a = maze.GetCell(1, 1), right = maze.GetCell(2, 1), below = maze.GetCell(1, 2);
				// A wall between neighbours must read the same from either side, and WallBetween
				// must report true for (1, 1) and (3, 1), which are two columns apart.
				Assert.Equal(MazeCell.WallBetween(a, right, false), MazeCell.WallBetween(right, a, false));
				Assert.Equal(MazeCell.WallBetween(a, below, false), MazeCell.WallBetween(below, a, false));
				Assert.True(MazeCell.WallBetween(a, maze.GetCell(3, 1), false));
				identifiers.AddRange(Enumerable.Range(0, 36).Select(i => maze.GetCell(i % 6, i / 6)).Where(c => c.IsIdentifier));
			}
			Assert.True(mazes.Count > 1);
			Assert.Equal(2 * mazes.Count, identifiers.Count);
			// Identifier cells are keyed x * 6 + y, so (2, 3) becomes 15. No two identifiers in
			// the whole set may share a position, which lets the pair on the screen pick a single
			// maze.
			Assert.Equal(identifiers.Count, identifiers.Select(c => c.X * 6 + c.Y).Distinct().Count());
		}

		[Fact]
		public void ThePasswordLettersSpellTheirWordAndNoOtherOfTheList()
		{
			List<string> words = RuleManager.Instance.PasswordRuleSet.Words;
			foreach (string word in words)
			{
				// There must be five columns, one per spinner, and no letter may appear twice in a
				// column.
				List<List<char>> letters = RuleManager.Instance.PasswordRuleSet.GetCharacterValues(word);
				Assert.Equal(5, letters.Count);
				Assert.All(letters, l => Assert.Equal(l.Count, l.Distinct().Count()));
				// From its own columns, only the word itself may be spelled out of the whole list.
				Assert.Equal(new[] { word }, words.Where(w => Enumerable.Range(0, 5).All(i => letters[i].Contains(w[i]))));
			}
		}

		/// <summary>
		/// Read afresh on each use, so it follows the bomb of the current gameplay state.
		/// </summary>
		static Bomb Bomb { get { return SceneManager.Instance.GameplayState.Bomb; } }

		/// <summary>
		/// A round with the one module of the given type on the bomb's front, past the intro, with
		/// the bomb picked up and the module before the player's eyes.
		/// </summary>
		static T Start<T>(ComponentTypeEnum type) where T : BombComponent
		{
			Mission mission = ScriptableObject.CreateInstance<Mission>();
			mission.name = "moduletest";
			// One pool of one module of the given type, on the front face only, with a 300 s limit
			// and NumStrikes 3.
			mission.GeneratorSetting = new GeneratorSetting { TimeLimit = 300f, NumStrikes = 3, FrontFaceOnly = true };
			mission.GeneratorSetting.ComponentPools.Add(new ComponentPool { Count = 1, ComponentTypes = new List<ComponentTypeEnum> { type } });
			GameScenes.Register();
			// The gameplay scene is registered with a builder for this mission, so loading it by
			// name builds this bomb.
			EngineHost.RegisterScene("gameplayScene", () => GameplayScenes.BuildGameplayScene(mission));
			new GameObject("SceneManager").AddComponent<SceneManager>().InputManagerPrefab = LoadingScene.InputManagerPrefab();
			Application.LoadLevel("gameplayScene");
			// One frame lets the load take place, and the wait runs past the intro.
			Play.Frames(1);
			Play.Wait(10f);
			// The control type is set to mouse so that the clicks below drive the selection.
			KTInputManager.Instance.SetControlType(ControlType.Mouse);
			T module = Object.FindObjectOfType<T>();
			// The first click picks up the bomb and the second brings the module into view; each
			// wait lets that move finish.
			Play.Click(Bomb.gameObject);
			Play.Wait(0.5f);
			Play.Click(module.gameObject);
			Play.Wait(0.5f);
			return module;
		}

	}
}
