using Assets.Scenes.Menus;
using UnityEngine;

namespace Assets.Scenes
{
    /// <summary>
    /// The menu screens MenuManager shows over the rooms, and the dossier (MainMenu) that lies in
    /// each room.
    /// </summary>
    public static class MenuScreens
    {
        /// <summary>The controls diagrams the tutorial loads for the control type (PC resources).</summary>
        public static void Register()
        {
            EngineHost.RegisterResource("PC/" + ControlsTutorialPrefab.MouseDiagramPath, () => ControlsTutorialPrefab.DiagramGraphics(
                "Mouse", "Left click: select, pick up", "Move the mouse: change selection", "Right click: back, put down", "Drag with the left button: turn"));
            EngineHost.RegisterResource("PC/" + ControlsTutorialPrefab.GamepadDiagramPath, () => ControlsTutorialPrefab.DiagramGraphics(
                "Gamepad", "A: select, pick up", "Left stick: change selection", "B: back, put down", "Right stick: turn"));
        }

        /// <summary>
        /// Sets the menu manager's screen prefabs and stack steps. The screens are laid out around
        /// the manager's origin, facing a player MenuKit.ViewerDistance behind it (unrotated).
        /// </summary>
        public static void Configure(MenuManager menuManager)
        {
            // Screens further down the stack move back and fade out.
            menuManager.StackTransparencySteps = new[] { 1f, 0.25f, 0f };
            menuManager.StackLocalPositionSteps = new[] { Vector3.zero, new Vector3(0f, 0f, 0.5f), new Vector3(0f, 0f, 1f) };
            menuManager.StackRenderQueueOffsets = new[] { 0, -10, -20 };

            menuManager.VerificationScreenPrefab = EngineHost.Prefab(VerificationScreenPrefab.Build);
            menuManager.LearnMoreScreenNonVRPrefab = EngineHost.Prefab(LearnMoreScreenPrefabs.BuildNonVR);
            menuManager.LearnMoreScreenVRPrefab = EngineHost.Prefab(LearnMoreScreenPrefabs.BuildVR);
            menuManager.ControlsScreenPrefab = EngineHost.Prefab(ControlsScreenPrefabs.BuildControls);
            menuManager.ControlsTutorialIntroPrefab = EngineHost.Prefab(ControlsScreenPrefabs.BuildIntro);
            menuManager.ControlsTutorialScreenPrefab = EngineHost.Prefab(ControlsTutorialPrefab.Build);
            menuManager.ControlsTutorialCompletePrefab = EngineHost.Prefab(ControlsScreenPrefabs.BuildComplete);
            menuManager.DossierTitleMenuScreenPrefab = EngineHost.Prefab(DossierPrefabs.BuildTitleMenuScreen);
        }

        /// <summary>
        /// Builds the dossier template (a MainMenu; call inside EngineHost.Prefab or a prefab
        /// builder). It opens on its setup menu page when picked up; its face is its top (+y),
        /// so lay it flat. In a room, make it a child of the room's Selectable with its Parent set
        /// to that selectable, so its Back can put it down.
        /// </summary>
        public static GameObject Dossier()
        {
            return DossierPrefabs.Dossier();
        }
    }
}
