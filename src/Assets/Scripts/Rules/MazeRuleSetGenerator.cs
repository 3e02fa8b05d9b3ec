/*
 * Builds nine 6x6 mazes, each carved by CreateMaze with a random depth-first walk driven by the
 * seeded rand. Each maze then gets two identifier cells, taken from one shuffled list of all 36
 * cell indices, so the nine mazes use 18 different cells.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	public class MazeRuleSetGenerator : AbstractRuleSetGenerator
	{
		public static readonly int NUM_MAZES = 9;
		public static readonly int MAZE_SIZE = 6;

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			MazeRuleSet rules = new MazeRuleSet();

			// Two identifier cells per maze, all different, so either marker names the maze.
			List<int> identifierCells = new List<int>();
			for (int i = 0; i < MAZE_SIZE * MAZE_SIZE; i++)
			{
				identifierCells.Add(i);
			}
			identifierCells.Shuffle(rand);

			for (int i = 0; i < NUM_MAZES; i++)
			{
				Maze maze = CreateMaze();
				for (int j = 0; j < 2; j++)
				{
					// Maze i takes shuffled entries 2i and 2i+1. Cell 14, for example, maps to x =
					// 14 % 6 = 2, y = 14 / 6 = 2.
					int cell = identifierCells[i * 2 + j];
					maze.GetCell(cell % MAZE_SIZE, cell / MAZE_SIZE).IsIdentifier = true;
				}
				rules.Mazes.Add(maze);
			}

			return rules;
		}

		/// <summary>
		/// A random depth-first walk that opens a passage into every cell once, so every cell can be
		/// reached from every other by exactly one path.
		/// </summary>
		protected Maze CreateMaze()
		{
			Maze maze = new Maze(MAZE_SIZE, MAZE_SIZE);
			bool[,] visited = new bool[MAZE_SIZE, MAZE_SIZE];
			Stack<MazeCell> path = new Stack<MazeCell>();

			MazeCell start = maze.GetCell(rand.Next(0, MAZE_SIZE), rand.Next(0, MAZE_SIZE));
			visited[start.X, start.Y] = true;
			path.Push(start);

			while (path.Count > 0)
			{
				MazeCell current = path.Peek();
				List<MazeCell> unvisited = new List<MazeCell>();
				// Collects the four orthogonal neighbours; AddIfUnvisited drops those off the grid
				// or already visited.
				AddIfUnvisited(maze, visited, current.X, current.Y - 1, unvisited);
				AddIfUnvisited(maze, visited, current.X, current.Y + 1, unvisited);
				AddIfUnvisited(maze, visited, current.X - 1, current.Y, unvisited);
				AddIfUnvisited(maze, visited, current.X + 1, current.Y, unvisited);

				if (unvisited.Count == 0)
				{
					// A dead end: back up to the previous cell on the path. The walk ends once the
					// start itself is popped.
					path.Pop();
				}
				else
				{
					MazeCell next = unvisited[rand.Next(0, unvisited.Count)];
					maze.OpenPassage(current, next);
					// The cell is marked visited as soon as it is entered, so no passage ever
					// leads into a cell twice.
					visited[next.X, next.Y] = true;
					path.Push(next);
				}
			}

			return maze;
		}

		protected void AddIfUnvisited(Maze maze, bool[,] visited, int x, int y, List<MazeCell> list)
		{
			if (x >= 0 && x < MAZE_SIZE && y >= 0 && y < MAZE_SIZE && !visited[x, y])
			{
				list.Add(maze.GetCell(x, y));
			}
		}
	}
}
