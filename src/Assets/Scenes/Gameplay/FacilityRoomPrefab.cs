using Assets.Scripts.DossierMenu;
using Assets.Scripts.Lightmapping;
using Assets.Scripts.Props;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The room a round is played in: the player's place, the bomb's spawn point on the table in
    /// front of it, the dossier beside the bomb, and the lighting: dark at first, the ceiling lights
    /// once the round starts, and the emergency lights the pacing events switch to.
    /// </summary>
    public static class FacilityRoomPrefab
    {
        static readonly Vector3 PlayerPosition = new Vector3(0f, 1.2f, 0f);

        /// <summary>Builds the room template (call inside EngineHost.Prefab).</summary>
        public static GameObject Build()
        {
            GameObject go = SceneKit.Obj("FacilityRoom");
            // The root of the room's selection: GameplayState puts the bomb in slot 1 and the
            // dossier in the first empty one (slot 0, on the bomb's left).
            Selectable selectable = go.Add<Selectable>();
            selectable.Children = new Selectable[2];
            selectable.ChildRowLength = 2;

            FacilityRoom room = go.Add<FacilityRoom>();
            room.PlayerSpawnPosition = SceneKit.Obj("PlayerSpawn", go.transform, PlayerPosition).transform;
            SceneKit.Box("Table", go.transform, new Vector3(0f, 0.85f, 0.6f), new Vector3(1.6f, 0.05f, 0.8f));

            // The bomb lies face towards the player; held, it floats before the player's eyes.
            GameObject holdTarget = SceneKit.Obj("HoldTarget", go.transform, PlayerPosition);
            HoldableTarget target = holdTarget.Add<HoldableTarget>();
            target.AnimationIndex = -1;
            GameObject bombSpawn = SceneKit.Obj("BombSpawn", go.transform, new Vector3(0f, 1.05f, 0.6f));
            bombSpawn.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
            room.BombSpawnPosition = bombSpawn.Add<HoldableSpawnPoint>();
            room.BombSpawnPosition.HoldableTarget = target;

            room.MainMenu = Dossier(go.transform, new Vector3(-0.45f, 1.0f, 0.6f), target);
            room.MainMenu.GetComponent<Selectable>().Parent = selectable;

            Light ceiling = Lamp("CeilingLight", go.transform, new Vector3(0f, 2.8f, 0.5f), Color.white);
            Light emergency = Lamp("EmergencyLamp", go.transform, new Vector3(0f, 2.6f, 1.5f), Color.red);
            GameObject emergencyLight = SceneKit.Obj("EmergencyLight", go.transform, new Vector3(0f, 2.6f, 1.5f));
            emergencyLight.Add<EmergencyLight>();
            // The emergency lamp's glow shows only while the room lights are off.
            SceneKit.Box("Glow", emergencyLight.transform, Vector3.zero, new Vector3(0.2f, 0.1f, 0.05f)).Add<HideOnLightsChange>().ShowOnLightsOn = false;

            LightmapRoom lighting = go.Add<LightmapRoom>();
            lighting.LightingConfigs = new[]
            {
                Config("Dark", false, new Color(0.05f, 0.05f, 0.05f)),
                Config(room.CeilingLightsConfig, true, new Color(0.4f, 0.4f, 0.4f), ceiling),
                Config(emergencyLight.GetComponent<EmergencyLight>().EmergencyConfig, false, new Color(0.2f, 0.02f, 0.02f), emergency)
            };
            lighting.DefaultLightingConfig = 0;

            ShadowInfo shadow = SceneKit.Obj("ShadowPlane", go.transform, new Vector3(0f, 0.875f, 0.6f)).Add<ShadowInfo>();
            shadow.ShadowLight = ceiling;
            shadow.PlaneXHalfSize = 0.8f;
            shadow.PlaneZHalfSize = 0.4f;
            shadow.AOFalloff = 0.5f;
            room.ShadowInfo = shadow;
            return go;
        }

        public static Light Lamp(string name, Transform parent, Vector3 position, Color color)
        {
            Light light = SceneKit.Obj(name, parent, position).Add<Light>();
            light.color = color;
            light.enabled = false;
            return light;
        }

        public static LightConfiguration Config(string name, bool roomLightsOn, Color ambient, params Light[] lights)
        {
            return new LightConfiguration
            {
                Name = name,
                RoomLightsOn = roomLightsOn,
                Ambient = ambient,
                Lights = lights,
                LightmapInactiveGameObjects = new GameObject[0],
                RealtimeInactiveGameObjects = new GameObject[0],
                LightMapTextures = new Texture2D[0],
                LightMaps = new LightmapData[0]
            };
        }

        /// <summary>
        /// A plain dossier (MenuScreens.Dossier builds the full one): a holdable folder
        /// with the MainMenu and its setup page's two buttons.
        /// </summary>
        static MainMenu Dossier(Transform parent, Vector3 position, HoldableTarget target)
        {
            GameObject go = SceneKit.Obj("Dossier", parent, position);
            SceneKit.Selectable(go, new Vector3(0.2f, 0.28f, 0.02f));
            go.Add<Rigidbody>().isKinematic = true;
            go.Add<FloatingHoldable>().HoldableTarget = target;
            SceneKit.CastShadow(go);

            MainMenu menu = go.Add<MainMenu>();
            menu.SetupMenuPage = SceneKit.Obj("SetupMenuPage", go.transform, new Vector3(0f, 0f, -0.011f));
            menu.BackButton = Button("Back", menu.SetupMenuPage.transform, new Vector3(0f, 0.05f, 0f));
            menu.ReturnToLauncherButton = Button("ReturnToLauncher", menu.SetupMenuPage.transform, new Vector3(0f, -0.05f, 0f));
            SceneKit.Children(go.GetComponent<Selectable>(), 1, menu.BackButton, menu.ReturnToLauncherButton);
            return menu;
        }

        static Selectable Button(string name, Transform parent, Vector3 position)
        {
            return SceneKit.Selectable(SceneKit.Obj(name, parent, position), new Vector3(0.16f, 0.06f, 0.01f));
        }
    }
}
