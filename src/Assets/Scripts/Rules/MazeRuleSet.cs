using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// The mazes of the manual; no two share an identifier cell.
	/// </summary>
	public class MazeRuleSet : AbstractRuleSet
	{
		public List<Maze> Mazes = new List<Maze>();

		public Maze GetRandomMaze()
		{
			return Mazes[UnityEngine.Random.Range(0, Mazes.Count)];
		}
	}
}
