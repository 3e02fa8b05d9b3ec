namespace Assets.Scenes
{
    /// <summary>
    /// The scenes and prefabs the engine would load from asset files, built in code. Register puts
    /// them into the engine's scene and resource tables; the start and the tests call it.
    /// </summary>
    public static class GameScenes
    {
        public static void Register()
        {
            LoadingScene.Register();
            MainScene.Register();
            GameplayScenes.Register();
            MenuScreens.Register();
        }
    }
}
