using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Missions
{
	/// <summary>
	/// What the bomb generator builds for a mission: time, strikes and the pools modules are drawn from.
	/// </summary>
	[Serializable]
	public class GeneratorSetting
	{
		public float TimeLimit;
		public int NumStrikes;
		public List<ComponentPool> ComponentPools = new List<ComponentPool>();
		public bool FrontFaceOnly;

		public int GetComponentCount()
		{
			return ComponentPools.Sum(pool => pool.Count);
		}

		public override string ToString()
		{
			return string.Format("Time: {0}, Strikes: {1}, FrontFaceOnly: {2}, Pools: {3}", TimeLimit, NumStrikes, FrontFaceOnly,
				string.Join(", ", ComponentPools.Select(pool => pool.ToString()).ToArray()));
		}
	}
}
