using UnityEngine;

namespace Assets.Scenes
{
    /// <summary>
    /// The menu screens MenuManager shows over the rooms, and the dossier (MainMenu) that lies in
    /// each room.
    /// </summary>
    public static class MenuScreens
    {
        public static void Register()
        {
        }

        /// <summary>Sets the menu manager's screen prefabs and stack steps.</summary>
        public static void Configure(MenuManager menuManager)
        {
            menuManager.StackTransparencySteps = new[] { 1f };
            menuManager.StackLocalPositionSteps = new[] { Vector3.zero };
            menuManager.StackRenderQueueOffsets = new[] { 0 };
        }

        /// <summary>Builds the dossier template (a MainMenu).</summary>
        public static GameObject Dossier()
        {
            throw new System.NotImplementedException("The dossier prefab is not built yet.");
        }
    }
}
