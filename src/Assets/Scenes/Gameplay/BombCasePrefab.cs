using System.Collections.Generic;
using Assets.Scripts.Input;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The bomb case: a box with a front face (its local +y side) and a rear face, each with six
    /// module slots in two rows of three, and a widget area on each of its four edges. The case is
    /// built at full size under Visual, which the generator scales down.
    /// </summary>
    public static class BombCasePrefab
    {
        /// <summary>The generator's default bombScale: the case's hit area is sized for it.</summary>
        const float Scale = 0.74f;

        const float Pitch = 0.22f;
        const float Thickness = 0.1f;
        const int Columns = 3;
        const int Rows = 2;

        /// <summary>Builds the case template (call inside EngineHost.Prefab or a prefab builder).</summary>
        public static GameObject Build()
        {
            Vector3 caseSize = new Vector3(Columns * Pitch + 0.04f, Thickness, Rows * Pitch + 0.04f);

            GameObject go = SceneKit.Obj("Bomb");
            // The hit area comes first among the children, so a click on the bomb aims at it.
            Selectable selectable = SceneKit.Selectable(go, caseSize * Scale);
            selectable.ChildRowLength = 1;
            Rigidbody body = go.Add<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;

            GameObject visual = SceneKit.Obj("Visual", go.transform);
            Textured(SceneKit.Box("Case", visual.transform, Vector3.zero, caseSize));
            BombFace front = Face("FrontFace", visual.transform, Thickness / 2f, Quaternion.identity, selectable);
            BombFace rear = Face("RearFace", visual.transform, -Thickness / 2f, Quaternion.Euler(0f, 0f, 180f), selectable);

            Bomb bomb = go.Add<Bomb>();
            bomb.Faces = new List<BombFace> { front, rear };
            bomb.visualTransform = visual.transform;
            bomb.WidgetAreas = new List<GameObject>
            {
                // An area's local y points out of the case; its x and z scale are the plate's size.
                WidgetArea("TopEdge", visual.transform, new Vector3(0f, 0f, caseSize.z / 2f), Quaternion.Euler(90f, 0f, 0f), new Vector3(Columns * Pitch, 1f, Widget.BaseSize.z)),
                WidgetArea("BottomEdge", visual.transform, new Vector3(0f, 0f, -caseSize.z / 2f), Quaternion.Euler(-90f, 0f, 0f), new Vector3(Columns * Pitch, 1f, Widget.BaseSize.z)),
                WidgetArea("LeftEdge", visual.transform, new Vector3(-caseSize.x / 2f, 0f, 0f), Quaternion.Euler(0f, 0f, 90f), new Vector3(Widget.BaseSize.x, 1f, Rows * Pitch)),
                WidgetArea("RightEdge", visual.transform, new Vector3(caseSize.x / 2f, 0f, 0f), Quaternion.Euler(0f, 0f, -90f), new Vector3(Widget.BaseSize.x, 1f, Rows * Pitch))
            };

            FloatingHoldable holdable = go.Add<FloatingHoldable>();
            holdable.Faces = new[]
            {
                new FaceSelectable { Face = FaceEnum.Front, Selectable = front.GetComponent<Selectable>() },
                new FaceSelectable { Face = FaceEnum.Rear, Selectable = rear.GetComponent<Selectable>() }
            };

            TexturePacker packer = go.Add<TexturePacker>();
            packer.IgnoredTextures = new List<IgnoredTexture>();
            packer.IgnoredShaders = new List<IgnoredShader>();
            packer.ShaderSettings = new List<ShaderSetting>();
            SceneKit.CastShadow(go);
            return go;
        }

        /// <summary>A part the TexturePacker packs: its placeholder gets a texture of its own.</summary>
        static GameObject Textured(GameObject part)
        {
            part.GetComponent<Renderer>().sharedMaterial = SceneKit.TexturedMaterial();
            return part;
        }

        /// <summary>
        /// A face: its slots (anchors, row by row from the top left, with a backing each) and a
        /// pass-through Selectable whose children are the modules in those slots.
        /// </summary>
        static BombFace Face(string name, Transform visual, float height, Quaternion rotation, Selectable bomb)
        {
            GameObject go = SceneKit.Obj(name, visual, new Vector3(0f, height, 0f));
            Selectable selectable = go.Add<Selectable>();
            selectable.IsPassThrough = true;
            selectable.ChildRowLength = Columns;
            selectable.Children = new Selectable[Columns * Rows];
            selectable.Parent = bomb;

            BombFace face = go.Add<BombFace>();
            face.Anchors = new List<Transform>();
            face.Backings = new List<BombComponentBacking>();
            for (int row = 0; row < Rows; row++)
            {
                for (int column = 0; column < Columns; column++)
                {
                    int index = row * Columns + column;
                    Vector3 position = new Vector3((column - (Columns - 1) / 2f) * Pitch, 0f, ((Rows - 1) / 2f - row) * Pitch);
                    face.Anchors.Add(SceneKit.Obj("Anchor" + index, go.transform, position).transform);

                    GameObject backing = SceneKit.Obj("Backing" + index, go.transform, position);
                    BombComponentBacking componentBacking = backing.Add<BombComponentBacking>();
                    componentBacking.BackingNormal = Textured(SceneKit.Box("Normal", backing.transform, new Vector3(0f, -0.01f, 0f), new Vector3(ModuleKit.Size, 0.02f, ModuleKit.Size)));
                    componentBacking.BackingDeep = Textured(SceneKit.Box("Deep", backing.transform, new Vector3(0f, -0.03f, 0f), new Vector3(ModuleKit.Size, 0.06f, ModuleKit.Size)));
                    face.Backings.Add(componentBacking);
                }
            }
            // Turned once its slots are in place, so they turn with it and face out as it does.
            go.transform.localRotation = rotation;
            return face;
        }

        static GameObject WidgetArea(string name, Transform visual, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            GameObject area = SceneKit.Obj(name, visual, position);
            area.transform.localRotation = rotation;
            area.transform.localScale = scale;
            return area;
        }
    }
}
