using TMPro;
using UnityEngine;

namespace Assets.Scenes.Menus
{
    /// <summary>
    /// Builders the menu screens share. A screen lays its parts out on a board through its origin
    /// (x right, y up), facing the player, who stands ViewerDistance behind it: mainScene puts
    /// the MenuManager that far in front of the player. What the player picks up on a screen is
    /// held toward the viewer. Every renderer
    /// under a screen gets a material, since MenuManager gives each one a RenderQueueOffeset,
    /// which reads it.
    /// </summary>
    public static class MenuKit
    {
        /// <summary>How far in front of the player the MenuManager (and so each screen) stands.</summary>
        public const float ViewerDistance = 0.8f;

        /// <summary>The player's place in a screen's space.</summary>
        public static readonly Vector3 Viewer = new Vector3(0f, 0f, -ViewerDistance);

        /// <summary>A place on the board; behind it is +z.</summary>
        public static Vector3 At(float x, float y, float behind = 0f)
        {
            return new Vector3(x, y, behind);
        }

        /// <summary>The screen's root object with its root Selectable (no hit area of its own).</summary>
        public static Selectable Root(string name, out GameObject go)
        {
            go = SceneKit.Obj(name);
            Selectable selectable = go.Add<Selectable>();
            selectable.Children = new Selectable[0];
            return selectable;
        }

        public static TextMeshPro Text(string name, Transform parent, Vector3 localPosition, string text)
        {
            TextMeshPro tmp = SceneKit.Text(name, parent, localPosition, text);
            tmp.GetComponent<Renderer>().sharedMaterial = SceneKit.BlankMaterial();
            return tmp;
        }

        public static TextMesh TextMesh(string name, Transform parent, Vector3 localPosition, string text)
        {
            TextMesh textMesh = SceneKit.TextMesh(name, parent, localPosition, text);
            textMesh.GetComponent<Renderer>().sharedMaterial = SceneKit.BlankMaterial();
            return textMesh;
        }

        /// <summary>A button: a selectable with a hit box of the given size and its label.</summary>
        public static Selectable Button(string name, Transform parent, Vector3 localPosition, Vector3 size, string label)
        {
            GameObject go = SceneKit.Obj(name, parent, localPosition);
            Selectable selectable = SceneKit.Selectable(go, size);
            Text("Label", go.transform, Vector3.zero, label);
            return selectable;
        }

        /// <summary>A flat board button on a screen.</summary>
        public static Selectable Button(string name, Transform parent, float x, float y, string label)
        {
            return Button(name, parent, At(x, y), new Vector3(0.12f, 0.05f, 0.01f), label);
        }

        /// <summary>
        /// Makes the selectable's hit area now, as a saved one would be, for code that switches the
        /// area before the selectable's Start has made it.
        /// </summary>
        public static SelectableArea Area(Selectable selectable)
        {
            GameObject highlight = selectable.Highlight.gameObject;
            highlight.Add<BoxCollider>().isTrigger = true;
            highlight.layer = 11;
            SelectableArea area = highlight.Add<SelectableArea>();
            area.Selectable = selectable;
            selectable.SelectableArea = area;
            return area;
        }

        /// <summary>A backing or marker: a blank box tinted through its VertexColor.</summary>
        public static VertexColor Backing(string name, Transform parent, Vector3 localPosition, Vector3 size)
        {
            GameObject go = SceneKit.Box(name, parent, localPosition, size);
            return go.Add<VertexColor>();
        }
    }
}
