namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of Simon.</summary>
    public static class SimonModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
