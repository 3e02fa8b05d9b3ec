namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of Who's on First.</summary>
    public static class WhosOnFirstModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
