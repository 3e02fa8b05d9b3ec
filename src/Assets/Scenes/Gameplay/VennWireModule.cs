namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of complicated wires.</summary>
    public static class VennWireModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
