/*
 * Keeps one lazily created DemoManager that, on its first Initialize call, loads the demo
 * settings. It tries the user path first, then a copy next to the executable, then defaults, and
 * saves the result to the user path whenever that first load failed. After loading, the chosen
 * Mode rewrites the settings: Off swaps in a fresh DemoSettings, Conference forces a fixed set of
 * flags, and FromFile keeps the file's values. Settings stays null until Initialize has run.
 */
using Assets.Scripts;
using Assets.Scripts.Platform;

namespace Assets.Scripts
{
  public class DemoManager
  {
    // The currently loaded settings
    public Assets.Scripts.Settings.DemoSettings Settings;

    // Protected Data
    protected static DemoManager instance;
    /// <summary>
    /// Set before LoadSettings runs, so repeated Initialize calls load and save only once.
    /// </summary>
    protected bool initialized = false;

    protected DemoManager()
    {
    }

    #region Static Methods

    /// <summary>
    /// Gets the sole instance of this class.
    /// </summary>
    /// <value>The instance.</value>
    public static DemoManager Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new DemoManager();
        }
        return instance;
      }
    }

    public static Assets.Scripts.Settings.DemoSettings.DemoModeEnum DEFAULT_DEMO_MODE = Assets.Scripts.Settings.DemoSettings.DemoModeEnum.FromFile;

    public static Assets.Scripts.Settings.DemoSettings.CustomTableOfContents DEFAULT_CUSTOM_TOC = Assets.Scripts.Settings.DemoSettings.CustomTableOfContents.Conference;

  #region Protected Class Data
    public static readonly string DEMO_SETTINGS_PATH = "demoSettings.xml";
    /// log4net Logger for this class.
    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(DemoManager));
    #endregion

    #endregion

    public void Initialize()
    {
      if (!initialized)
      {
        initialized = true;
        LoadSettings();
      }
    }

    protected void LoadSettings()
    {
			Assets.Scripts.Settings.DemoSettings loadedSettings = null;
      // The final true argument selects the user path; the fallback below passes false to read the
      // file next to the executable instead.
      bool userSettingsFound = AbstractFileUtility.Instance.LoadFile(DEMO_SETTINGS_PATH, out loadedSettings, true);
      if (userSettingsFound)
      {
        Settings = loadedSettings;
      }
      else
      {
        logger.InfoFormat("Failed to load demo settings from user path, looking for {0} next to executable.", DEMO_SETTINGS_PATH);
        // Whatever this branch ends with is then written to the user path, so the next run finds
        // it in the first lookup.
        bool dirSettingsFound = AbstractFileUtility.Instance.LoadFile(DEMO_SETTINGS_PATH, out loadedSettings, false);
        if (dirSettingsFound)
        {
          Settings = loadedSettings;
        }
        else
        {
          logger.Info("Failed to load demo settings from executable path. Creating default demo settings.");
          Settings = new Assets.Scripts.Settings.DemoSettings();
          Settings.Mode = DEFAULT_DEMO_MODE;
        }

        // Save new load
        SaveDemoSettings();
      }

      // Configure demo settings.
      ConfigureDemoSettings();

      // Log current Demo Settings.
      logger.InfoFormat("Demo settings: {0}", Settings.ToString());
    }

    /// <summary>
    /// Runs after any save, so the Conference overrides are applied in memory only and the file
    /// keeps the values it was loaded or created with.
    /// </summary>
    protected void ConfigureDemoSettings()
    {
      switch (Settings.Mode)
      {
        case Assets.Scripts.Settings.DemoSettings.DemoModeEnum.Off:
          // Off discards every loaded value and replaces the object with a new default
          // DemoSettings.
          Settings = new Assets.Scripts.Settings.DemoSettings();
          break;
        case Assets.Scripts.Settings.DemoSettings.DemoModeEnum.Conference:
          Settings.SkipVerificationFlow = true;
          Settings.ForgetLastGameSettings = true;
          Settings.HideManualWebsiteReference = true;
          Settings.DisableAlarmClockSound = true;
          Settings.AlwaysShowControlsTutorial = true;
          Settings.ShowFirstTimeMissionOnInitialBombBinderPickup = true;
          Settings.HideProgressionStamps = true;
          Settings.HideTimerInMirrorOverlay = false;

          Settings.CustomToC = DemoManager.DEFAULT_CUSTOM_TOC;
          Settings.ConferenceToCSectionName = "BOMBS";
          break;
        // FromFile leaves the loaded values untouched; it is also the mode given to newly created
        // defaults.
        case Assets.Scripts.Settings.DemoSettings.DemoModeEnum.FromFile:
          break;
      }
    }

    public void SaveDemoSettings()
    {
      logger.Info("Saving demo settings.");
      AbstractFileUtility.Instance.Save<Assets.Scripts.Settings.DemoSettings>(DemoManager.DEMO_SETTINGS_PATH, Settings, true);
    }
  }
}
