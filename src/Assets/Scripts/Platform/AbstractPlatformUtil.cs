using Assets.Scripts.Input;
using Assets.Scripts.Platform.PC;
using UnityEngine;

namespace Assets.Scripts.Platform
{
    /// <summary>
    /// What differs between the platforms the game runs on: the camera rig, the control types, the
    /// resources folder, quitting. The instance lives on its own object that survives scene loads
    /// and is made on first use, so it works before Initialize (KTInputManager.Awake asks it about
    /// control types).
    /// </summary>
    public abstract class AbstractPlatformUtil : MonoBehaviour
    {
        public delegate void ResolutionChangeEvent(int newScreenWidth, int newScreenHeight, bool fullScreen);

        /// <summary>
        /// Raised from Update when the screen's size or full-screen state has changed since the
        /// last frame.
        /// </summary>
        public event ResolutionChangeEvent OnResolutionChange;

        protected static AbstractPlatformUtil instance;

        public static AbstractPlatformUtil Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("PlatformUtil");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<PCPlatformUtil>();
                }
                return instance;
            }
        }

        protected int screenWidth;
        protected int screenHeight;
        protected bool fullScreen;

        protected virtual void Awake()
        {
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            fullScreen = Screen.fullScreen;
        }

        protected virtual void Update()
        {
            if (Screen.width != screenWidth || Screen.height != screenHeight || Screen.fullScreen != fullScreen)
            {
                screenWidth = Screen.width;
                screenHeight = Screen.height;
                fullScreen = Screen.fullScreen;

                if (OnResolutionChange != null)
                {
                    OnResolutionChange(screenWidth, screenHeight, fullScreen);
                }
            }
        }

        /// <summary>
        /// Called once by LoadingManager.Start, before logging is configured.
        /// </summary>
        public virtual void Initialize()
        {
        }

        public abstract bool IsVRMode();

        /// <summary>
        /// Makes the player controller with the camera rig this platform uses.
        /// </summary>
        public abstract PlayerController CreatePlayerController();

        public abstract bool IsControlTypeSupported(ControlType controlType);

        /// <summary>
        /// The Resources subfolder holding this platform's variants of materials and photos.
        /// </summary>
        public abstract string GetResourcesPath();

        public abstract void QuitApplication();

        /// <summary>
        /// Hardware performance levels while a scene loads; platforms without such levels do
        /// nothing.
        /// </summary>
        public virtual void SetHardwareLevelsLoading(bool loading)
        {
        }

        /// <summary>
        /// Hardware performance levels for the setup room; platforms without such levels do
        /// nothing.
        /// </summary>
        public virtual void SetHardwareLevelsSetup(bool setup)
        {
        }
    }
}
