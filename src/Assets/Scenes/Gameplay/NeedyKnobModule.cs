namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of the needy knob.</summary>
    public static class NeedyKnobModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
