namespace Assets.Scenes.Gameplay
{
    /// <summary>The module prefab of the maze.</summary>
    public static class MazeModule
    {
        /// <summary>The module template, or null while it is not built.</summary>
        public static BombComponent Build()
        {
            return null;
        }
    }
}
