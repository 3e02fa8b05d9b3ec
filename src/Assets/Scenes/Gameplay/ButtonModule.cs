namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of the big button.</summary>
    public static class ButtonModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
