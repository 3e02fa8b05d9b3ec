/*
 * Registers the title scene and a set of shared resource factories with EngineHost, and builds the
 * title scene when asked. Build fills an inactive LoadingManager root, hands its texts, camera,
 * sky sphere and playlist to LoadingManager and TitleScreen, then activates it. After that it adds
 * standalone analytics and problem-reporting objects, plus debug tools in development builds.
 * InputManagerPrefab is public because the gameplay loading scene also uses it. The other
 * factories build the player controller, both camera rigs, the loading overlay and the highlight;
 * both rigs get their camera object from CameraObject.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

namespace Assets.Scenes
{
    /// <summary>
    /// The engine's first scene, the title screen, and the prefabs every scene shares: the input
    /// manager, the player controller and its camera rigs, the loading overlay and the highlight.
    /// </summary>
    public static class LoadingScene
    {
        /// <summary>
        /// Only binds names and paths to factories: the method groups and the lambda are passed,
        /// not called, so nothing is built here.
        /// </summary>
        public static void Register()
        {
            EngineHost.RegisterScene("loadingScene", Build);
            EngineHost.RegisterResource("All/Prefabs/KTPlayerController", PlayerControllerPrefab);
            EngineHost.RegisterResource("All/Prefabs/FixedCameraRig", FixedCameraRigPrefab);
            EngineHost.RegisterResource("Oculus/Prefabs/KTOVRCameraRig", OVRCameraRigPrefab);
            EngineHost.RegisterResource("All/Prefabs/LoadingOverlay", LoadingOverlayPrefab);
            EngineHost.RegisterResource("Highlight", HighlightPrefab);
            // Each call of this factory creates a new AnalyticsProjectID asset in memory with a
            // fixed project id, instead of loading one from disk.
            EngineHost.RegisterResource("Analytics/AnalyticsProjectID", () =>
            {
                AnalyticsProjectID id = ScriptableObject.CreateInstance<AnalyticsProjectID>();
                id.ProjectID = "local";
                return id;
            });
        }

        static void Build()
        {
            GameObject root = SceneKit.Obj("LoadingManager");
            // Unity defers Awake and OnEnable of components added to an inactive object until it
            // is activated at the end of Build, so LoadingManager and TitleScreen see every field
            // below already set.
            root.SetActive(false);
            GameObject titleMusic = SceneKit.Obj("TitleMusic", root.transform);
            PlaylistController playlist = titleMusic.Add<PlaylistController>();
            playlist.Playlists.Add(SceneKit.Playlist("Title", 150f));

            // The title texts sit 2 units out along z, the same figure the follow camera gets as
            // its FollowDistance.
            TextMeshPro loadingText = SceneKit.Text("LoadingText", root.transform, new Vector3(0f, 0f, 2f), "Loading...");
            GameObject continueText = SceneKit.Obj("ContinueText", root.transform, new Vector3(0f, -0.3f, 2f));
            PulseChildOpacity continuePulse = continueText.Add<PulseChildOpacity>();
            // The prompt text is a child of the pulsing object: LoadingManager gets the
            // PulseChildOpacity, while TitleScreen gets the text itself to fill in.
            TextMeshPro continuePrompt = SceneKit.Text("ContinuePrompt", continueText.transform, Vector3.zero, "");
            // One text object is shared: both LoadingManager and TitleScreen receive this same
            // manual version text.
            TextMeshPro manualVersionText = SceneKit.Text("ManualVersionText", root.transform, new Vector3(0f, -0.6f, 2f), "");
            GameObject skySphere = SceneKit.Box("SkySphere", root.transform, Vector3.zero, Vector3.one * 50f);
            // Seen from inside.
            skySphere.Add<InvertNormals>();
            GameObject followCamera = SceneKit.Obj("TitleFollowCamera", root.transform);
            FollowCamera follow = followCamera.Add<FollowCamera>();
            follow.FollowDistance = 2f;

            LoadingManager loadingManager = root.Add<LoadingManager>();
            loadingManager.InputManagerPrefab = InputManagerPrefab();
            loadingManager.PlaylistController = playlist;
            loadingManager.LoadingText = loadingText;
            loadingManager.ContinueText = continuePulse;
            loadingManager.ManualVersionText = manualVersionText;
            loadingManager.SkySphere = skySphere;
            loadingManager.TitleFollowCamera = follow;

            TitleScreen titleScreen = root.Add<TitleScreen>();
            titleScreen.ManualVersionText = manualVersionText;
            titleScreen.ContinuePromptText = continuePrompt;

            root.SetActive(true);

            // What lives through every load: analytics, the problem snapshot and, in a development
            // build only, the debug tools.
            SceneKit.Obj("Analytics").Add<UnityAnalyticsIntegration>();
            // These objects are made after the root is active and are not parented to it, so they
            // stand on their own in the scene.
            SceneKit.Obj("ProblemReporter").Add<ProblemReporter>();
            if (Debug.isDebugBuild)
            {
                DebugTools();
            }
        }

        /// <summary>
        /// The debug tools bound to gamepad buttons: they keep themselves through loads, and the
        /// ones that don't are children of one that does.
        /// </summary>
        static void DebugTools()
        {
            GameObject tools = SceneKit.Obj("DebugTools");
            // Kept inactive while its children are added and configured, so their Awake runs only
            // on activation at the end of this method.
            tools.SetActive(false);
            tools.Add<DetectLeaks>();

            LightmapPreview preview = SceneKit.Obj("LightmapPreview", tools.transform).Add<LightmapPreview>();
            // Shader.Find looks shaders up by name and returns null for a name it does not find.
            preview.NormalShader = Shader.Find("Lightmapped/Diffuse");
            preview.PreviewShader = Shader.Find("Lightmapped/Preview");
            preview.NoLightmapShader = Shader.Find("Diffuse");

            GameObject ambient = SceneKit.Obj("AmbientLightTest", tools.transform);
            ambient.Add<MeshRenderer>();
            ambient.Add<TextMeshPro>();
            ambient.Add<AmbientLightTest>();

            SkySphereTester skyTester = SceneKit.Obj("SkySphereTester", tools.transform).Add<SkySphereTester>();
            // Two inverted spheres share one size; only SkySphere starts visible, and
            // SkySphereLite is switched off below.
            skyTester.SkySphere = SceneKit.Box("SkySphere", skyTester.transform, Vector3.zero, Vector3.one * 50f);
            skyTester.SkySphereLite = SceneKit.Box("SkySphereLite", skyTester.transform, Vector3.zero, Vector3.one * 50f);
            skyTester.SkySphere.Add<InvertNormals>();
            skyTester.SkySphereLite.Add<InvertNormals>();
            skyTester.SkySphereLite.SetActive(false);

            TextMeshProConverter converter = SceneKit.Obj("TextMeshProConverter", tools.transform).Add<TextMeshProConverter>();
            // A single conversion pair: the SceneKit font is mapped to a new, empty
            // TextMeshProFont instance.
            converter.ConversionParams = new[]
            {
                new TextMeshProConversionParam { OriginalFont = SceneKit.Font, TMProFont = ScriptableObject.CreateInstance<TextMeshProFont>() }
            };
            tools.SetActive(true);
        }

        /// <summary>The input subsystem: selection, gamepad and mouse controls.</summary>
        public static GameObject InputManagerPrefab()
        {
            return EngineHost.Prefab(() =>
            {
                // The input manager's sub-objects are separate root objects, not children of it;
                // the manager holds them as prefab references.
                GameObject go = SceneKit.Obj("InputManager");
                KTInputManager inputManager = go.Add<KTInputManager>();
                // Read before the saved settings load, which decide it afterwards.
                inputManager.PlayerSettings.VRModeRequested = false;

                GameObject selectableManager = SceneKit.Obj("SelectableManager");
                selectableManager.Add<SelectableManager>();
                inputManager.SelectableManagerPrefab = selectableManager;

                GameObject gamepadControls = SceneKit.Obj("GamepadControls");
                // Gamepad rotation is set to FreeHorizontalSnapVertical on the component itself,
                // before the object is stored as a prefab.
                gamepadControls.Add<GamepadControls>().RotateMode = GamepadControls.RotateModeEnum.FreeHorizontalSnapVertical;
                inputManager.GamepadControlsPrefab = gamepadControls;

                GameObject mouseControls = SceneKit.Obj("MouseControls");
                mouseControls.Add<MouseControls>();
                inputManager.MouseControlsPrefab = mouseControls;
                inputManager.GazeControlsPrefab = GazeControlsPrefab();
                return go;
            });
        }

        /// <summary>Gaze and touchpad control, for the platforms that support it (not this one).</summary>
        static GameObject GazeControlsPrefab()
        {
            GameObject go = SceneKit.Obj("GazeControls");
            // Tracker and controls live on one object and are linked both ways, so each can reach
            // the other.
            GazeTracker tracker = go.Add<GazeTracker>();
            GazeControls gazeControls = go.Add<GazeControls>();
            tracker.GazeControls = gazeControls;
            gazeControls.Tracker = tracker;

            GameObject crosshairGO = SceneKit.Box("Crosshair", go.transform, Vector3.zero, Vector3.one * 0.01f);
            Crosshair crosshair = crosshairGO.Add<Crosshair>();
            crosshair.GazeTracker = tracker;
            crosshair.HitMaterial = SceneKit.BlankMaterial();
            crosshair.TimerMaterial = SceneKit.BlankMaterial();
            // The volume control is a small box parented to the crosshair, so it follows the
            // crosshair.
            crosshair.VolumeControl = SceneKit.Box("VolumeControl", crosshairGO.transform, Vector3.zero, Vector3.one * 0.01f).Add<KTVolumeControl>();
            gazeControls.Crosshair = crosshair;
            return go;
        }

        static Object PlayerControllerPrefab()
        {
            GameObject go = SceneKit.Obj("KTPlayerController");
            PlayerController playerController = go.Add<PlayerController>();
            HoldableTarget target = SceneKit.Obj("HoldableTarget", go.transform).Add<HoldableTarget>();
            target.AnimationIndex = -1;
            playerController.FloatingHoldableTargetTransform = target;
            return go;
        }

        static GameObject CameraObject(string name, Transform parent)
        {
            GameObject go = SceneKit.Obj(name, parent);
            // The MainCamera tag is what Camera.main looks for, so whichever rig is in the scene
            // supplies Camera.main through this object.
            go.tag = "MainCamera";
            go.Add<Camera>();
            go.Add<ScreenFader>();
            go.Add<ScreenshotSaver>();
            return go;
        }

        static Object FixedCameraRigPrefab()
        {
            GameObject go = SceneKit.Obj("FixedCameraRig");
            FixedCameraRig rig = go.Add<FixedCameraRig>();
            // The fixed rig's camera is a child of the rig, so moving the rig moves the camera.
            rig.MainCamera = CameraObject("MainCamera", go.transform).GetComponent<Camera>();
            return go;
        }

        static Object OVRCameraRigPrefab()
        {
            GameObject go = SceneKit.Obj("KTOVRCameraRig");
            KTOVRCameraRig rig = go.Add<KTOVRCameraRig>();
            // In the headset rig the centre eye anchor is the camera object; the mirrored overlay
            // below hangs 0.5 units in front of it.
            rig.CenterEyeAnchor = CameraObject("CenterEyeAnchor", go.transform).transform;

            // What spectators see on the monitor while the headset is mirrored.
            GameObject overlay = SceneKit.Obj("MirroredDisplayOverlay", rig.CenterEyeAnchor, new Vector3(0f, 0f, 0.5f));
            GameObject warning = SceneKit.Obj("SpectatorWarning", overlay.transform);
            SceneKit.Text("Text", warning.transform, Vector3.zero, "The player is wearing a headset: what you see is what they see.");
            MirroredDisplayOverlay mirrored = overlay.Add<MirroredDisplayOverlay>();
            // The warning's pulse acts on its Text child; MirroredDisplayOverlay holds that pulse
            // as its spectator warning.
            mirrored.SpectatorWarning = warning.Add<PulseChildOpacity>();
            // MirroredScreen gets its own version text, placed 0.2 units below the overlay's
            // centre.
            overlay.Add<MirroredScreen>().ManualVersionText = SceneKit.Text("ManualVersionText", overlay.transform, new Vector3(0f, -0.2f, 0f), "");
            rig.MirroredDisplayOverlay = mirrored;
            return go;
        }

        static Object LoadingOverlayPrefab()
        {
            GameObject go = SceneKit.Obj("LoadingOverlay");
            GameObject label = SceneKit.Obj("LoadingLabel", go.transform, new Vector3(0f, -0.4f, 1f));
            PulseChildOpacity pulse = label.Add<PulseChildOpacity>();
            SceneKit.Text("Text", label.transform, Vector3.zero, "Loading...");
            // The label pulses its Text child, and LoadingOverlayLabel holds that same pulse as
            // its ChildOpacity.
            label.Add<LoadingOverlayLabel>().ChildOpacity = pulse;
            return go;
        }

        /// <summary>The outline a Highlightable shows: a renderer and the pulse animator, no mesh of its own.</summary>
        static Object HighlightPrefab()
        {
            GameObject go = SceneKit.Obj("Highlight");
            go.Add<MeshRenderer>().sharedMaterial = SceneKit.BlankMaterial();
            // GetComponent<Renderer> returns the MeshRenderer just added, so _Outline is set to 0
            // on the material assigned on the line above.
            go.GetComponent<Renderer>().sharedMaterial.SetFloat("_Outline", 0f);
            // The Animator is added with no controller assigned here.
            go.Add<Animator>();
            return go;
        }
    }
}
