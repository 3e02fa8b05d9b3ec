using Assets.Scripts.DossierMenu;
using UnityEngine;

namespace Assets.Scenes.Menus
{
    /// <summary>
    /// The dossier (a MainMenu): a folder that opens on its setup menu page when picked up, with
    /// Back (puts it down) and Quit (back to the launcher: the game quits). Its face is its top
    /// (+y), as it lies on a desk. And the pause screen that brings it up over the menu screens.
    /// </summary>
    public static class DossierPrefabs
    {
        public static GameObject Dossier()
        {
            GameObject go = SceneKit.Obj("Dossier");
            SceneKit.Mesh(go, new Vector3(0.22f, 0.01f, 0.3f));
            SceneKit.Selectable(go, new Vector3(0.22f, 0.02f, 0.3f));
            // Held nearer than a bomb (0.63), so it comes up in front of one in hand.
            go.Add<FloatingHoldable>().FocusDistance = 0.5f;
            go.Add<Rigidbody>().isKinematic = true;

            GameObject page = SceneKit.Obj("SetupMenu", go.transform, new Vector3(0f, 0.011f, 0f));
            MenuKit.Text("Title", page.transform, new Vector3(-0.08f, 0.1f, 0f), "Bomb Defusal");
            Selectable back = MenuKit.Button("Back", page.transform, new Vector3(-0.05f, -0.05f, 0f), new Vector3(0.08f, 0.04f, 0.01f), "Back");
            Selectable quit = MenuKit.Button("Quit", page.transform, new Vector3(0.05f, -0.05f, 0f), new Vector3(0.08f, 0.04f, 0.01f), "Quit");
            // The page lies on the folder, read from above.
            page.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            page.SetActive(false);

            MainMenu mainMenu = go.Add<MainMenu>();
            mainMenu.SetupMenuPage = page;
            mainMenu.BackButton = back;
            mainMenu.ReturnToLauncherButton = quit;
            SceneKit.Children(go.GetComponent<Selectable>(), 2, back, quit);
            return go;
        }

        /// <summary>
        /// The pause screen: the dossier comes up at DossierSpawn, facing the player, and is held
        /// in front of the player, who stays put.
        /// </summary>
        public static DossierTitleMenuScreen BuildTitleMenuScreen()
        {
            GameObject go;
            MenuKit.Root("DossierTitleMenuScreen", out go);
            Transform t = go.transform;
            DossierTitleMenuScreen screen = go.Add<DossierTitleMenuScreen>();
            // The screen handles Escape itself (it cancels, which puts the dossier down).
            screen.AllowDossierMenu = false;
            screen.AmbientLight = new Color(0.3f, 0.3f, 0.3f, 1f);

            HoldableTarget target = SceneKit.Obj("HoldableTarget", t, MenuKit.Viewer).Add<HoldableTarget>();
            target.AnimationIndex = -2;
            GameObject spawn = SceneKit.Obj("DossierSpawn", t, MenuKit.At(0f, 0f));
            spawn.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
            screen.DossierSpawn = spawn.Add<HoldableSpawnPoint>();
            screen.DossierSpawn.HoldableTarget = target;

            screen.BaseTrans = SceneKit.Obj("Base", t).transform;
            screen.ControlsScreenTransform = SceneKit.Obj("ControlsScreenPose", t).transform;
            GameObject light = SceneKit.Obj("Light", t, MenuKit.At(0f, 0.5f));
            light.Add<Light>();
            screen.Light = light;

            screen.DossierMenuPrefab = Dossier().GetComponent<MainMenu>();
            return screen;
        }
    }
}
