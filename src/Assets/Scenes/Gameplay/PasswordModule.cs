namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of the password.</summary>
    public static class PasswordModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
