using UnityEngine;

namespace Assets.Scenes
{
    /// <summary>
    /// The bomb binder that lies in the setup room: the missions' table of contents, their detail
    /// pages and the round's result pages.
    /// </summary>
    public static class BinderPrefab
    {
        /// <summary>Builds the binder template (call inside EngineHost.Prefab or a prefab builder).</summary>
        public static GameObject Build()
        {
            throw new System.NotImplementedException("The binder prefab is not built yet.");
        }
    }
}
