/*
 * Builds a freeplay mission in memory from the player's freeplay settings. Hardcore mode allows
 * one strike instead of three, and the time limit is copied over. The module count is split into a
 * solvable pool and an optional needy pool. Each call creates a new Mission ScriptableObject
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Settings;

namespace Assets.Scripts.Missions
{
	public class FreeplayMissionGenerator
	{
		public static string FREEPLAY_MISSION_ID = "freeplay";

		public static Mission Generate(FreeplaySettings freeplaySettings)
		{
			Mission freeplayMission = ScriptableObject.CreateInstance<Mission>();

			freeplayMission.name = FREEPLAY_MISSION_ID;

			freeplayMission.DisplayName = "Freeplay";

			freeplayMission.GeneratorSetting = new GeneratorSetting()
			{
				NumStrikes = (freeplaySettings.IsHardCore) ? 1 : 3,
				TimeLimit = freeplaySettings.Time,
				ComponentPools = new List<ComponentPool>()
			};

			freeplayMission.PacingEventsEnabled = true;

			// One needy slot is taken out of the total. For example, ModuleCount 11 with needy on
			// gives 10 solvable modules plus 1 needy module.
			int needyCount = (freeplaySettings.HasNeedy) ? 1 : 0;

			freeplayMission.GeneratorSetting.ComponentPools.Add(new ComponentPool()
			{
				Count = freeplaySettings.ModuleCount - needyCount,
				SpecialComponentType = SpecialComponentTypeEnum.ALL_SOLVABLE
			});

			if (needyCount > 0)
			{
				freeplayMission.GeneratorSetting.ComponentPools.Add(new ComponentPool()
				{
					Count = needyCount,
					SpecialComponentType = SpecialComponentTypeEnum.ALL_NEEDY
				});
			}

			return freeplayMission;
		}
	}
}
