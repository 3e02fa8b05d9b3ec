using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// A module's push button (KeypadButton): its body is its highlight, so its hit area, and
    /// it carries a label on top.
    /// </summary>
    public static class KeypadButtonPart
    {
        public static KeypadButton Build(string name, Transform parent, Vector3 localPosition, Vector3 size)
        {
            GameObject go = SceneKit.Obj(name, parent, localPosition);
            Selectable selectable = SceneKit.Selectable(go, size);
            KeypadButton button = go.Add<KeypadButton>();
            // The body gives the button its height: how deep a press and a sink go.
            button.ButtonVisual = selectable.Highlight.GetComponent<MeshRenderer>();
            button.Text = SceneKit.Text("Label", go.transform, new Vector3(0f, size.y * 0.5f + 0.001f, 0f), "");
            return button;
        }
    }
}
