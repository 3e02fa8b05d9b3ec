using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// What every module prefab shares. A module sits on a bomb face's anchor: its face is its local
    /// +y side, its front view has local +x to the right and local +z up, and it fills a square of
    /// Size on the face.
    /// </summary>
    public static class ModuleKit
    {
        public const float Size = 0.2f;

        /// <summary>Height above the module's origin of the parts the player works (wires, buttons).</summary>
        public const float PartHeight = 0.025f;

        /// <summary>
        /// A module's root: the component with its type (set here: a module's Awake, which sets it
        /// too, does not run on a prefab), a Selectable whose hit area covers the module (the module
        /// sets its children), and the status light in the top right corner. A click on the module
        /// brings it before the player's eyes (FocusOnInteraction).
        /// </summary>
        public static T Module<T>(string name, ComponentTypeEnum type, bool statusLight = true) where T : BombComponent
        {
            GameObject go = SceneKit.Obj(name);
            // Added before the Selectable, so its Start (the wires' one rewrites the children) runs
            // before the Selectable lays its children out.
            T component = go.AddComponent<T>();
            SceneKit.Selectable(go, new Vector3(Size, 0.04f, Size)).FocusOnInteraction = true;
            component.ComponentType = type;
            if (statusLight)
            {
                GameObject light = SceneKit.Obj("StatusLight", go.transform, new Vector3(Size * 0.4f, 0.02f, Size * 0.4f));
                component.StatusLightParent = light.AddComponent<StatusLightParent>();
            }
            return component;
        }
    }
}
