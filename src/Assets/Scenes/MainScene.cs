using Assets.Scenes.Gameplay;
using Assets.Scripts.DossierMenu;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Assets.Scenes
{
    /// <summary>
    /// mainScene: the scene manager, the setup room with the freeplay briefcase, the binder and the
    /// dossier, the unlock room with the menu screens, and the menu music.
    /// </summary>
    public static class MainScene
    {
        /// <summary>Where the objects lie in the rooms: on a table below and in front of the player.</summary>
        static readonly float TableHeight = -0.3f;
        static readonly float TableDistance = 1f;

        /// <summary>The control hint's materials, one per way of playing, under the platform's resources.</summary>
        static readonly string[] HintMaterials = { "Gamepad", "GamepadNonVR", "Gaze", "Mouse" };

        public static void Register()
        {
            EngineHost.RegisterScene("mainScene", Build);
            foreach (string hint in HintMaterials)
            {
                string name = "ControlsHint" + hint;
                EngineHost.RegisterResource("PC/Materials/" + name, () => new Material(Shader.Find("Diffuse")) { name = name });
            }
        }

        static void Build()
        {
            GameObject sceneManagerGO = SceneKit.Obj("SceneManager");
            sceneManagerGO.SetActive(false);
            sceneManagerGO.Add<SceneManager>().InputManagerPrefab = LoadingScene.InputManagerPrefab();

            GameObject prefabsGO = SceneKit.Obj("Prefabs");
            prefabsGO.SetActive(false);
            GameplayScenes.ConfigurePrefabs(prefabsGO.Add<Prefabs>());

            GameObject musicGO = SceneKit.Obj("MusicController");
            musicGO.SetActive(false);
            PlaylistController playlists = musicGO.Add<PlaylistController>();
            playlists.Playlists.Add(SceneKit.Playlist("Intro", 30f, 240f));
            playlists.Playlists.Add(SceneKit.Playlist("Title", 150f));
            playlists.Playlists.Add(SceneKit.Playlist("PostGameWin", 60f));
            playlists.Playlists.Add(SceneKit.Playlist("PostGameLose", 60f));
            musicGO.Add<MusicController>();

            GameObject menuGO = SceneKit.Obj("MenuManager", (Transform)null, new Vector3(0f, 0f, 0.8f));
            menuGO.SetActive(false);
            MenuScreens.Configure(menuGO.Add<MenuManager>());

            GameObject setupGO = SceneKit.Obj("SetupState");
            setupGO.SetActive(false);
            setupGO.Add<SetupState>().RoomPrefab = EngineHost.Prefab(SetupRoomPrefab);

            GameObject unlockGO = SceneKit.Obj("UnlockState");
            unlockGO.SetActive(false);
            unlockGO.Add<UnlockState>().RoomPrefab = EngineHost.Prefab(UnlockRoomPrefab);

            // The scene manager wakes first: the states reach the input manager through it.
            sceneManagerGO.SetActive(true);
            prefabsGO.SetActive(true);
            musicGO.SetActive(true);
            menuGO.SetActive(true);
            setupGO.SetActive(true);
            unlockGO.SetActive(true);
        }

        /// <summary>
        /// The setup room: its root Selectable has three empty slots that SetupState fills with the
        /// briefcase (when freeplay is open), the binder and the dossier.
        /// </summary>
        static GameObject SetupRoomPrefab()
        {
            GameObject room = SceneKit.Obj("SetupRoom");
            SetupRoom setupRoom = room.Add<SetupRoom>();
            setupRoom.PlayerSpawnPosition = SceneKit.Obj("PlayerSpawn", room.transform).transform;
            Selectable root = room.Add<Selectable>();
            root.Children = new Selectable[3];
            root.ChildRowLength = 3;

            GameObject briefcase = FreeplayDevicePrefab.Build();
            Place(briefcase, room.transform, -0.45f);
            setupRoom.FreeplayDevice = briefcase.GetComponent<FreeplayDevice>();

            GameObject binder = BinderPrefab.Build();
            Place(binder, room.transform, 0f);
            setupRoom.BombBinder = binder.GetComponent<BombBinder>();
            setupRoom.BombBinderSpawn = SceneKit.Obj("BombBinderSpawn", room.transform, binder.transform.localPosition).Add<HoldableSpawnPoint>();

            GameObject dossier = MenuScreens.Dossier();
            Place(dossier, room.transform, 0.45f);
            setupRoom.MainMenu = dossier.GetComponent<MainMenu>();

            foreach (Selectable child in new[] { briefcase.GetComponent<Selectable>(), binder.GetComponent<Selectable>(), dossier.GetComponent<Selectable>() })
            {
                child.Parent = root;
            }

            // The ceiling light, on by default, casts the held objects' shadows on the table.
            Light ceiling = FacilityRoomPrefab.Lamp("CeilingLight", room.transform, new Vector3(0f, 1.5f, TableDistance), Color.white);
            room.Add<LightmapRoom>().LightingConfigs = new[]
            {
                FacilityRoomPrefab.Config("LightsOn", true, new Color(0.4f, 0.4f, 0.4f), ceiling),
                FacilityRoomPrefab.Config("LightsOff", false, new Color(0.05f, 0.05f, 0.05f))
            };
            setupRoom.ShadowInfo = ShadowPlane(room.transform, ceiling);

            // A card on the table that shows how to pick things up with the controls in use.
            MaterialOverride hint = SceneKit.Box("ControlsHint", room.transform, new Vector3(0f, TableHeight, TableDistance + 0.3f), new Vector3(0.2f, 0.005f, 0.1f)).Add<MaterialOverride>();
            hint.InputBasedOverride = true;
            hint.PathToGamepadMaterial = "Materials/ControlsHintGamepad";
            hint.PathToGamepadNonVRMaterial = "Materials/ControlsHintGamepadNonVR";
            hint.PathToGazeMaterial = "Materials/ControlsHintGaze";
            hint.PathToMouseMaterial = "Materials/ControlsHintMouse";
            return room;
        }

        /// <summary>Lays a holdable on the table, and makes the player stand at the spawn point while holding it.</summary>
        static void Place(GameObject holdable, Transform room, float x)
        {
            holdable.transform.parent = room;
            holdable.transform.localPosition = new Vector3(x, TableHeight, TableDistance);
            SceneKit.CastShadow(holdable);
            FloatingHoldable floatingHoldable = holdable.GetComponent<FloatingHoldable>();
            if (floatingHoldable.HoldableTarget == null)
            {
                floatingHoldable.HoldableTarget = SceneKit.Obj(holdable.name + "HoldableTarget", room).Add<HoldableTarget>();
            }
        }

        /// <summary>The room the menu screens show in.</summary>
        static GameObject UnlockRoomPrefab()
        {
            GameObject room = SceneKit.Obj("UnlockRoom");
            Room unlockRoom = room.Add<Room>();
            unlockRoom.PlayerSpawnPosition = SceneKit.Obj("PlayerSpawn", room.transform).transform;
            // One lighting configuration, so the lighting debug tool finds a room here too.
            Light light = FacilityRoomPrefab.Lamp("Light", room.transform, new Vector3(0f, 1.5f, TableDistance), Color.white);
            room.Add<LightmapRoom>().LightingConfigs = new[] { FacilityRoomPrefab.Config("LightsOn", true, new Color(0.4f, 0.4f, 0.4f), light) };
            unlockRoom.ShadowInfo = ShadowPlane(room.transform, light);
            return room;
        }

        /// <summary>The table top that the light casts the held objects' shadows on.</summary>
        static ShadowInfo ShadowPlane(Transform room, Light light)
        {
            ShadowInfo shadowInfo = SceneKit.Obj("ShadowPlane", room, new Vector3(0f, TableHeight - 0.05f, TableDistance)).Add<ShadowInfo>();
            shadowInfo.ShadowLight = light;
            shadowInfo.PlaneXHalfSize = 0.8f;
            shadowInfo.PlaneZHalfSize = 0.4f;
            shadowInfo.AOFalloff = 0.5f;
            return shadowInfo;
        }
    }
}
