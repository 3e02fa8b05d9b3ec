namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of the needy venting gas.</summary>
    public static class NeedyVentModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
