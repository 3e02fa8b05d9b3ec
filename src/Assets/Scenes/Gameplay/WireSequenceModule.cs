namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of wire sequence.</summary>
    public static class WireSequenceModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
