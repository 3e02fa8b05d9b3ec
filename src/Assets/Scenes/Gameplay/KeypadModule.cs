namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of the keypad.</summary>
    public static class KeypadModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
