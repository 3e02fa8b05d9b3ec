using Assets.Scenes.Gameplay;
using Assets.Scripts.Missions;
using DarkTonic.MasterAudio;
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
            EngineHost.RegisterScene("gameplayLoadingScene", BuildLoadingScene);
            EngineHost.RegisterScene("gameplayScene", () => BuildGameplayScene(null));
        }

        static void BuildLoadingScene()
        {
            GameObject root = SceneKit.Obj("GameplayLoadingManager");
            root.SetActive(false);
            GameplayLoadingManager loadingManager = root.Add<GameplayLoadingManager>();
            loadingManager.InputManagerPrefab = LoadingScene.InputManagerPrefab();
            loadingManager.SceneName = "gameplayScene";
            root.SetActive(true);
        }

        /// <summary>
        /// The gameplay scene: the Prefabs object and the GameplayState with the facility room.
        /// The mission is the state's own, played when GameplayState.MissionToLoad is empty (the
        /// scene loaded by itself, as in the editor); the registered scene has none.
        /// </summary>
        public static void BuildGameplayScene(Mission mission)
        {
            GameObject prefabsGo = SceneKit.Obj("Prefabs");
            prefabsGo.SetActive(false);
            ConfigurePrefabs(prefabsGo.Add<Prefabs>());
            // GameplayState's Awake reads Prefabs.Instance.
            prefabsGo.SetActive(true);

            GameObject stateGo = SceneKit.Obj("GameplayState");
            stateGo.SetActive(false);
            GameplayState state = stateGo.Add<GameplayState>();
            state.RoomPrefab = EngineHost.Prefab(FacilityRoomPrefab.Build);
            state.Mission = mission;
            stateGo.SetActive(true);
        }

        /// <summary>Sets the shared prefabs a scene's Prefabs object offers.</summary>
        public static void ConfigurePrefabs(Prefabs prefabs)
        {
            prefabs.MusicPrefabs = new[]
            {
                EngineHost.Prefab(() => Music("GameplayMusicA", "Gameplay A")),
                EngineHost.Prefab(() => Music("GameplayMusicB", "Gameplay B"))
            };
            prefabs.BombGenerator = EngineHost.Prefab(BombGeneratorPrefab.Build);
            prefabs.NeedyTimerPrefab = EngineHost.Prefab(NeedyTimerPrefab);
            prefabs.StatusLightPrefab = EngineHost.Prefab(StatusLightPrefab);
            prefabs.DeathBarPrefab = EngineHost.Prefab(DeathBarPrefab);
            prefabs.StageIndicatorLED_On = EngineHost.Prefab(() => SceneKit.Box("StageLED_On", null, Vector3.zero, new Vector3(0.012f, 0.004f, 0.012f)));
            prefabs.StageIndicatorLED_Off = EngineHost.Prefab(() => SceneKit.Box("StageLED_Off", null, Vector3.zero, new Vector3(0.012f, 0.004f, 0.012f)));
        }

        /// <summary>
        /// A round's music: a playlist whose songs follow the time left on the bomb, the last one
        /// for the final 30 seconds, with a 3 s stinger that leads into it.
        /// </summary>
        static GameObject Music(string name, string playlistName)
        {
            GameObject go = SceneKit.Obj(name);
            PlaylistController playlist = go.Add<PlaylistController>();
            playlist.Playlists.Add(SceneKit.Playlist(playlistName, 90f, 90f, 90f, 60f));
            playlist.startPlaylistName = playlistName;
            GameplayMusicController music = go.Add<GameplayMusicController>();
            music.MaxVolume = 0.5f;
            music.StingerName = "music_stinger";
            music.StingerTime = 3f;
            return go;
        }

        /// <summary>A module's status light: off, strike (red) and pass (green) lamps.</summary>
        static StatusLight StatusLightPrefab()
        {
            GameObject go = SceneKit.Obj("StatusLight");
            StatusLight light = go.Add<StatusLight>();
            Vector3 size = new Vector3(0.02f, 0.01f, 0.02f);
            light.InactiveLight = SceneKit.Box("Off", go.transform, Vector3.zero, size);
            light.StrikeLight = SceneKit.Box("Strike", go.transform, Vector3.zero, size);
            light.PassLight = SceneKit.Box("Pass", go.transform, Vector3.zero, size);
            return light;
        }

        /// <summary>
        /// A needy module's countdown: two seven-segment digits. The needy puts the timer at its
        /// origin, so the digits sit at the top centre of the module.
        /// </summary>
        static NeedyTimer NeedyTimerPrefab()
        {
            GameObject go = SceneKit.Obj("NeedyTimer");
            SevenSegDisplay display = go.Add<SevenSegDisplay>();
            display.Digits = SceneKit.Text("Digits", go.transform, new Vector3(0f, ModuleKit.PartHeight, ModuleKit.Size * 0.4f), "");
            NeedyTimer timer = go.Add<NeedyTimer>();
            timer.Display = display;
            return timer;
        }

        /// <summary>
        /// The needy discharge bar: a fill that shrinks towards its empty end. DeathBar scales the
        /// fill's y and shifts it along z by half its y scale, so the fill is a unit box scaled to
        /// the bar's size and turned to lie along z.
        /// </summary>
        static DeathBar DeathBarPrefab()
        {
            GameObject go = SceneKit.Obj("DeathBar");
            DeathBar bar = go.Add<DeathBar>();
            bar.Fill = SceneKit.Box("Fill", go.transform, Vector3.zero, Vector3.one).transform;
            bar.Fill.localScale = new Vector3(0.01f, 0.1f, 0.01f);
            bar.Fill.localRotation = Quaternion.Euler(90f, 0f, 0f);
            return bar;
        }
    }
}
