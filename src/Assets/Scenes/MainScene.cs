using UnityEngine;

namespace Assets.Scenes
{
    /// <summary>
    /// mainScene: the scene manager, the setup room with the freeplay briefcase and the binder, the
    /// unlock room with the menu screens, and the menu music.
    /// </summary>
    public static class MainScene
    {
        public static void Register()
        {
        }
    }
}
