namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of Morse code.</summary>
    public static class MorseCodeModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
