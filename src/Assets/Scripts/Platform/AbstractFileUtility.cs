using Assets.Scripts.Platform.PC;

namespace Assets.Scripts.Platform
{
    /// <summary>
    /// Reads and writes the game's data files. userDir picks the player's own data folder (true)
    /// or the folder of the program itself (false).
    /// </summary>
    public abstract class AbstractFileUtility
    {
        protected static AbstractFileUtility instance;

        public static AbstractFileUtility Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PCFileUtility();
                }
                return instance;
            }
        }

        /// <summary>
        /// False, with value left at its default, when the file is missing or cannot be read as a T.
        /// </summary>
        public abstract bool LoadFile<T>(string path, out T value, bool userDir);

        public abstract void Save<T>(string path, T value, bool userDir);
    }
}
