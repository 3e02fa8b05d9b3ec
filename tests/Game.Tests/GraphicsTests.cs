/*
 * Builds lighting rooms, a dot matrix display, shadows and bombs, either alone or in the setup
 * room. It checks lightmap ordering, text centring, where shadows fall, the pad's debug toggles
 * that depend on GAME_DEVELOPMENT_BUILD, and the texture packer that puts a bomb's case textures
 * into one atlas. CreateBomb generates a bomb after changing its case template, and Tile reads the
 * UV bounds of a renderer's mesh to find the part of the texture it covers.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scenes;
using Assets.Scripts.Lightmapping;
using Assets.Scripts.Missions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rooms' lighting and the held objects' shadows, the lighting and text debug tools, and
    /// the bomb's texture packing.
    /// </summary>
    public class GraphicsTests : EngineTest
    {
        const string Device = "SetupState/SetupRoom(Clone)/FreeplayDevice";

        [Fact]
        public void LightmapTexturesTakeTheirNamesDigitRunsAsNumbers()
        {
            GameObject go = new GameObject("Room");
            // The object stays inactive until its configs are set, so the room's startup code sees
            // them when it is activated.
            go.SetActive(false);
            LightmapRoom room = go.AddComponent<LightmapRoom>();
            Texture2D[] textures = new[] { "Far-10", "Far-2", "far-1a", "Far-01", "Far-9" }.Select(n => new Texture2D(1, 1) { name = n }).ToArray();
            room.LightingConfigs = new[]
            {
                new LightConfiguration { Name = "On", Lights = new Light[0], LightmapInactiveGameObjects = new GameObject[0], RealtimeInactiveGameObjects = new GameObject[0], LightMapTextures = textures }
            };
            go.SetActive(true);

            // Digit runs sort as numbers regardless of case, so 2 and 9 come before 10, where
            // plain string order would put "Far-10" before "Far-2".
            Assert.Equal(new[] { "Far-01", "far-1a", "Far-2", "Far-9", "Far-10" }, LightmapSettings.lightmaps.Select(l => l.lightmapFar.name));
        }

        [Fact]
        public void ADotMatrixDisplayNotScrollingCentersANewText()
        {
            GameObject go = new GameObject("Display");
            // Kept inactive until the text mesh and scroll region are in place.
            go.SetActive(false);
            DotMatrixDisplay display = go.AddComponent<DotMatrixDisplay>();
            display.DisplayTextMesh = new GameObject("Text").AddComponent<TextMesh>();
            display.DisplayTextMesh.gameObject.AddComponent<MeshRenderer>();
            display.DisplayTextMesh.transform.parent = go.transform;
            display.ScrollRegionMin = -0.5f;
            display.ScrollRegionMax = 0.5f;
            go.SetActive(true);
            display.Scroll = false;
            display.Text = "DEFUSED";
            // With scrolling off, the text is centred at x = 0, the middle of the region from -0.5
            // to 0.5.
            Assert.Equal(0f, display.DisplayTextMesh.renderer.bounds.center.x, 4);
        }

        [Fact]
        public void AHeldObjectsShadowFallsFromTheLightOntoTheTableAndGoesWithTheLightsThatThePadCycles()
        {
            // The development-build variable turns on the debug toggles; the next test shows the
            // bumper doing nothing without it.
            System.Environment.SetEnvironmentVariable("GAME_DEVELOPMENT_BUILD", "1");
            Play.StartInSetupRoom();
            Transform device = Play.Find(Device).transform;
            // Picks the one shadow cast by the freeplay device.
            Shadow shadow = Object.FindObjectsOfType<Shadow>().Single(s => s.ShadowSource == device);
            AssertOnTheLineFromTheLight(shadow);
            Vector3 atRest = shadow.transform.position;
            Vector3 below = new Vector3(device.position.x, SceneManager.Instance.ShadowInfo.PlaneCenter.y, device.position.z);
            // An ambient occlusion patch sits right under the device at the table plane's height
            // and is drawn.
            Assert.Contains(Object.FindObjectsOfType<AmbientOcclusion>(), a => (a.transform.position - below).magnitude < 1e-4f && a.renderer.enabled);

            // Picking the device up moves its shadow, which must still lie on the line from the
            // light.
            Play.Click(Device);
            Play.Wait(1f);
            AssertOnTheLineFromTheLight(shadow);
            Assert.NotEqual(atRest, shadow.transform.position);

            // Each RightBumper press steps the room's lighting; the first turns the lights off,
            // leaving an ambient of 0.05 grey and hiding the shadow, and the second brings it
            // back.
            Play.Pad("RightBumper");
            Assert.Equal(new Color(0.05f, 0.05f, 0.05f), RenderSettings.ambientLight);
            Assert.False(shadow.renderer.enabled);
            Play.Pad("RightBumper");
            Assert.True(shadow.renderer.enabled);

            // The shadow goes with its source.
            Object.Destroy(device.gameObject);
            Play.Frames(2);
            // Unity's overloaded == reports a destroyed object as null.
            Assert.True(shadow == null);
        }

        [Fact]
        public void WithoutADevelopmentBuildABumperLeavesTheLightsOn()
        {
            Play.StartInSetupRoom();
            Play.Pad("RightBumper");
            Assert.True(Object.FindObjectOfType<LightmapRoom>().LightsOn);
        }

        [Fact]
        public void TheFontToggleBeforeAnyTextConversionDoesNothing()
        {
            System.Environment.SetEnvironmentVariable("GAME_DEVELOPMENT_BUILD", "1");
            Play.Start();
            // Pressed before any text has been converted; the test passes if no exception is
            // logged.
            Play.Pad("Action3");
            Assert.False(Play.Logged("Exception"));
        }

        static void AssertOnTheLineFromTheLight(Shadow shadow)
        {
            ShadowInfo info = SceneManager.Instance.ShadowInfo;
            Vector3 light = info.ShadowLight.transform.position;
            Vector3 at = shadow.transform.position;
            Assert.True(shadow.renderer.enabled);
            // The shadow lies on the table plane.
            Assert.Equal(info.PlaneCenter.y, at.y, 4);
            // The cross product is zero only when the light-to-source and light-to-shadow vectors
            // are parallel, that is, when the shadow is on the light's line through its source.
            Assert.Equal(0f, Vector3.Cross(shadow.ShadowSource.position - light, at - light).magnitude, 4);
        }

        [Fact]
        public void PackingPutsTheCasePartsTexturesInOneAtlasAndEachPartsUVsInItsOwnTile()
        {
            Bomb bomb = CreateBomb(template =>
            {
                // A tiled texture stays out of the atlas; a submesh with no material is not drawn.
                template.transform.Find("Visual/FrontFace/Backing1/Normal").renderer.sharedMaterial.mainTextureScale = new Vector2(2f, 1f);
                // A second submesh is given no material of its own.
                template.transform.Find("Visual/Case").GetComponent<MeshFilter>().sharedMesh.subMeshCount = 2;
            });
            Renderer tiled = bomb.transform.Find("Visual/FrontFace/Backing1/Normal").renderer;
            Assert.Equal("Blank", tiled.sharedMaterial.name);
            Assert.Equal(new Rect(0f, 0f, 1f, 1f), Tile(tiled));

            Renderer box = bomb.transform.Find("Visual/Case").renderer;
            Renderer backing = bomb.transform.Find("Visual/RearFace/Backing0/Normal").renderer;
            Material packed = box.sharedMaterial;
            Assert.Equal("Runtime texture-packed material for Diffuse", packed.name);
            Assert.Same(packed, backing.sharedMaterial);
            Texture2D atlas = (Texture2D)packed.mainTexture;
            Rect tile = Tile(box);
            // The case's tile is 8 texels wide and high in the atlas; a 64-texel atlas would give
            // 0.125.
            Assert.Equal(8f / atlas.width, tile.width, 5);
            Assert.Equal(8f / atlas.height, tile.height, 5);
            // Parts sharing the packed material still get tiles that do not overlap.
            Assert.False(tile.Overlaps(Tile(backing)));

            // The atlas goes with the bomb.
            Object.Destroy(bomb.gameObject);
            Play.Frames(2);
            // The atlas is destroyed with the bomb after a couple of frames.
            Assert.True(atlas == null);
        }

        [Fact]
        public void PartsSharingAMainTextureKeepTheirOwnNormalMapsWhenPacked()
        {
            Bomb bomb = CreateBomb(template =>
            {
                // Adds _BumpMap as an extra texture for Diffuse, so the packer handles normal maps
                // too.
                template.GetComponent<TexturePacker>().ShaderSettings.Add(new ShaderSetting { Shader = Shader.Find("Diffuse"), AdditionalTextures = new[] { "_BumpMap" } });
                Texture2D shared = new Texture2D(8, 8);
                // Gives every textured part the same main texture but a normal map of its own.
                foreach (Renderer r in template.GetComponentsInChildren<Renderer>(true).Where(r => r.sharedMaterial.mainTexture != null))
                {
                    r.sharedMaterial.mainTexture = shared;
                    r.sharedMaterial.SetTexture("_BumpMap", new Texture2D(8, 8));
                }
            });

            Renderer box = bomb.transform.Find("Visual/Case").renderer;
            Renderer backing = bomb.transform.Find("Visual/RearFace/Backing0/Normal").renderer;
            Assert.Equal("Runtime texture-packed material for Diffuse", box.sharedMaterial.name);
            // Different normal maps keep the parts in separate tiles even though their main
            // textures are the same.
            Assert.False(Tile(box).Overlaps(Tile(backing)));
        }

        /// <summary>A bomb from the generator, with one wires module, after a change to its case's template.</summary>
        static Bomb CreateBomb(System.Action<GameObject> changeTemplate)
        {
            GameScenes.Register();
            GameplayScenes.ConfigurePrefabs(new GameObject("Prefabs").AddComponent<Prefabs>());
            BombGenerator generator = Object.Instantiate(Prefabs.Instance.BombGenerator) as BombGenerator;
            changeTemplate(generator.bombCasePrefab);
            GeneratorSetting settings = new GeneratorSetting { TimeLimit = 300f, NumStrikes = 3, FrontFaceOnly = true };
            settings.ComponentPools.Add(new ComponentPool { Count = 1, ComponentTypes = new List<ComponentTypeEnum> { ComponentTypeEnum.Wires } });
            // Seed 1 with one wires module gives the same bomb on every run.
            return generator.CreateBomb(settings, new GameObject("Spawn").AddComponent<HoldableSpawnPoint>(), 1);
        }

        /// <summary>The part of the texture a placeholder box's UVs (the whole texture before packing) cover.</summary>
        static Rect Tile(Renderer renderer)
        {
            Vector2[] uv = renderer.GetComponent<MeshFilter>().sharedMesh.uv;
            // The box spanning the smallest and largest UV in each axis.
            return Rect.MinMaxRect(uv.Min(u => u.x), uv.Min(u => u.y), uv.Max(u => u.x), uv.Max(u => u.y));
        }
    }
}
