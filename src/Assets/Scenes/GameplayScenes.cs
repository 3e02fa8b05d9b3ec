using UnityEngine;

namespace Assets.Scenes
{
    /// <summary>
    /// The gameplay loading scene, the gameplay scene with the facility room, and the prefabs a
    /// round uses: the bomb generator with the bomb case, the timer and the modules.
    /// </summary>
    public static class GameplayScenes
    {
        public static void Register()
        {
        }

        /// <summary>Sets the shared prefabs a scene's Prefabs object offers.</summary>
        public static void ConfigurePrefabs(Prefabs prefabs)
        {
        }
    }
}
