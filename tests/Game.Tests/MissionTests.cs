/*
 * Checks that FreeplayMissionGenerator turns freeplay settings into a mission's generator setting,
 * and how ComponentPool expands special types and prints itself. The tests build plain objects and
 * never call Play.Start.
 */
using System.Linq;
using Assets.Scripts.Missions;
using Assets.Scripts.Settings;
using Xunit;

namespace Game.Tests
{
    public class MissionTests : EngineTest
    {
        [Fact]
        public void FreeplayMissionFollowsTheSettings()
        {
            FreeplaySettings settings = new FreeplaySettings { ModuleCount = 5, Time = 420f, HasNeedy = true, IsHardCore = true };

            Mission mission = FreeplayMissionGenerator.Generate(settings);

            Assert.Equal("freeplay", mission.ID);
            // IsHardCore gives one strike, against the three that the default settings give.
            Assert.Equal(1, mission.GeneratorSetting.NumStrikes);
            Assert.Equal(420f, mission.GeneratorSetting.TimeLimit);
            Assert.True(mission.PacingEventsEnabled);
            // With HasNeedy, the five modules split into a pool of four solvable modules and one
            // needy module; GetComponentCount sums the pools back to 5.
            Assert.Equal(2, mission.GeneratorSetting.ComponentPools.Count);
            Assert.Equal(4, mission.GeneratorSetting.ComponentPools[0].Count);
            Assert.Equal(SpecialComponentTypeEnum.ALL_SOLVABLE, mission.GeneratorSetting.ComponentPools[0].SpecialComponentType);
            Assert.Equal(1, mission.GeneratorSetting.ComponentPools[1].Count);
            Assert.Equal(SpecialComponentTypeEnum.ALL_NEEDY, mission.GeneratorSetting.ComponentPools[1].SpecialComponentType);
            Assert.Equal(5, mission.GeneratorSetting.GetComponentCount());
        }

        [Fact]
        public void FreeplayWithoutNeedyHasOnlySolvableModulesAndThreeStrikes()
        {
            FreeplaySettings settings = FreeplaySettings.CreateDefaultFreeplaySettings();

            Mission mission = FreeplayMissionGenerator.Generate(settings);

            Assert.Equal(3, mission.GeneratorSetting.NumStrikes);
            // Without needy modules, a single pool holds all the modules.
            ComponentPool pool = Assert.Single(mission.GeneratorSetting.ComponentPools);
            Assert.Equal(settings.ModuleCount, pool.Count);
        }

        [Fact]
        public void SpecialPoolsListTheirTypesAndOtherPoolsTheirOwn()
        {
            ComponentPool solvable = new ComponentPool { SpecialComponentType = SpecialComponentTypeEnum.ALL_SOLVABLE, Count = 2 };
            ComponentPool needy = new ComponentPool { SpecialComponentType = SpecialComponentTypeEnum.ALL_NEEDY, Count = 1 };
            ComponentPool own = new ComponentPool { ComponentTypes = new System.Collections.Generic.List<ComponentTypeEnum> { ComponentTypeEnum.Wires, ComponentTypeEnum.Keypad }, Count = 1 };

            // Distinct counts the types without repeats: ALL_SOLVABLE covers 11 types, none of
            // them needy.
            Assert.Equal(11, solvable.GetComponentTypes().Distinct().Count());
            Assert.DoesNotContain(ComponentTypeEnum.NeedyKnob, solvable.GetComponentTypes());
            // ALL_NEEDY expands to exactly these three types, in this order.
            Assert.Equal(new[] { ComponentTypeEnum.NeedyCapacitor, ComponentTypeEnum.NeedyKnob, ComponentTypeEnum.NeedyVentGas }, needy.GetComponentTypes());
            // A pool without a special type returns its own list instance, not a copy.
            Assert.Same(own.ComponentTypes, own.GetComponentTypes());
            // ToString puts the type names or the special name in brackets, followed by the count.
            Assert.Equal("[Wires, Keypad] Count: 1", own.ToString());
            Assert.Equal("[ALL_NEEDY] Count: 1", needy.ToString());
        }
    }
}
