namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of the needy capacitor.</summary>
    public static class NeedyCapacitorModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
