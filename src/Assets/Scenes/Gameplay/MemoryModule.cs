namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of memory.</summary>
    public static class MemoryModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
