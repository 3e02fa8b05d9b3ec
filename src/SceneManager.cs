using System;
using System.Collections;

using UnityEngine;

using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Services;
using Assets.Scripts.Stats;
using Assets.Scripts.Utility;

using log4net;

/// <summary>
/// The game's own scene and state manager. It lives through scene loads: mainScene holds the setup
/// and unlock states, gameplayScene the gameplay state, and a loading scene sits between them.
/// Each scene gets its own input manager and player controller, made when first asked for.
/// </summary>
public class SceneManager : MonoBehaviour
{
    protected static ILog Logger = LogManager.GetLogger("State");

    public static SceneManager Instance { get; protected set; }

    public string MainSceneName = "mainScene";
    public string GameplayLoadingSceneName = "gameplayLoadingScene";
    public string GameplaySceneName = "gameplayScene";

    public GameObject InputManagerPrefab;

    /// <summary>Seconds between the end of a round and the return to the setup room.</summary>
    public float DefusedDelay = 5f;
    public float ExplodedDelay = 3f;

    public AnalyticsManager AnalyticsManager { get; protected set; }

    protected enum State
    {
        None,
        Setup,
        Unlock,
        Gameplay
    }

    protected State currentState = State.None;
    protected PlayerController playerController;
    protected MusicController musicController;
    protected SetupState setupState;
    protected UnlockState unlockState;
    protected GameplayState gameplayState;

    /// <summary>
    /// Set once the main scene has loaded: the controls tutorial of a first run left halfway is
    /// offered at the start only (the demo setting AlwaysShowControlsTutorial never counts it done).
    /// </summary>
    protected bool started;

    /// <summary>The result of the round just played, shown in the binder when the setup room opens again.</summary>
    protected GameResultEnum? pendingResult;

    public KTInputManager KTInputManager
    {
        get
        {
            EnsureSceneInput();
            return KTInputManager.Instance;
        }
    }

    public PlayerController PlayerController
    {
        get
        {
            EnsureSceneInput();
            return playerController;
        }
    }

    public MusicController MusicController
    {
        get
        {
            if (musicController == null)
            {
                musicController = FindObjectOfType<MusicController>();
            }
            return musicController;
        }
    }

    public SetupState SetupState
    {
        get
        {
            if (setupState == null)
            {
                setupState = FindObjectOfType<SetupState>();
            }
            return setupState;
        }
    }

    public UnlockState UnlockState
    {
        get
        {
            if (unlockState == null)
            {
                unlockState = FindObjectOfType<UnlockState>();
            }
            return unlockState;
        }
    }

    public GameplayState GameplayState
    {
        get
        {
            if (gameplayState == null)
            {
                gameplayState = FindObjectOfType<GameplayState>();
            }
            return gameplayState;
        }
    }

    /// <summary>The room of the state the player is in.</summary>
    public Room CurrentRoom
    {
        get
        {
            switch (currentState)
            {
                case State.Setup:
                    return SetupState.Room.GetComponent<Room>();
                case State.Unlock:
                    return UnlockState.Room.GetComponent<Room>();
                case State.Gameplay:
                    return GameplayState.Room;
                default:
                    return null;
            }
        }
    }

    public ShadowInfo ShadowInfo
    {
        get
        {
            Room room = CurrentRoom;
            return room == null ? null : room.ShadowInfo;
        }
    }

    void Awake()
    {
        // mainScene is loaded again after each round; its copy of this object gives way to the
        // one that lives through the loads.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        StatsManager.Instance.Initialize();
        AbstractServices.Instance.OnDataLoaded();
        AnalyticsManager = new AnalyticsManager();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// The input manager and the player controller belong to the scene: a load destroys them and
    /// the next scene makes its own.
    /// </summary>
    protected void EnsureSceneInput()
    {
        if (KTInputManager.Instance == null)
        {
            Instantiate(InputManagerPrefab);
        }
        if (playerController == null)
        {
            playerController = AbstractPlatformUtil.Instance.CreatePlayerController();
            KTInputManager.Instance.SetPlayerController(playerController);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        if (Instance != this)
        {
            return;
        }

        // The loading label belongs to the load just finished.
        LoadingOverlay.Instance.Disable();

        if (Application.loadedLevelName == MainSceneName)
        {
            if (!ProgressionManager.Instance.HasUnlockedCurrentBombClass())
            {
                EnterUnlockState(null);
            }
            else if (!started && !ProgressionManager.Instance.HasCompletedControlsTutorial())
            {
                EnterUnlockState(UnlockState.DisplayType.Controls);
            }
            else
            {
                EnterSetupState();
            }
            started = true;
        }
        else if (Application.loadedLevelName == GameplaySceneName)
        {
            currentState = State.Gameplay;
            GameplayState.EnterState();
        }
    }

    protected void EnterSetupState()
    {
        currentState = State.Setup;
        SetupState.EnterState();

        if (pendingResult.HasValue)
        {
            // The scene's objects start (the input's held-object anchors among them) before the
            // binder is picked up.
            GameResultEnum result = pendingResult.Value;
            pendingResult = null;
            StartCoroutine(Util.PerformDelegateAfterNextUpdate(() => ShowResult(result)));
        }
    }

    /// <summary>
    /// Opens the binder in the player's hands on the page of the round's result.
    /// </summary>
    protected void ShowResult(GameResultEnum result)
    {
        BombBinder binder = SetupState.Room.GetComponent<SetupRoom>().BombBinder;
        KTInputManager.Select(binder.Selectable);
        KTInputManager.SelectableManager.Hold(binder.GetComponent<FloatingHoldable>());
        binder.OpenCover();
        // While the page is the input root, its buttons are the only choice: without a parent the
        // root's default selection is a button, not the binder itself.
        binder.Selectable.Parent = null;

        bool freeplay = GameplayState.FreeplaySettings != null;
        if (result == GameResultEnum.Defused)
        {
            MusicController.PlayPostGameWinMusic();
            if (freeplay)
            {
                binder.ShowResultFreeplayDefused(OnResultDismissed);
            }
            else
            {
                binder.ShowResultDefused(OnResultDismissed);
            }
        }
        else
        {
            MusicController.PlayPostGameLoseMusic();
            if (freeplay)
            {
                binder.ShowResultFreeplayExploded(OnResultDismissed);
            }
            else
            {
                binder.ShowResultExploded(OnResultDismissed);
            }
        }
    }

    protected void OnResultDismissed(ResultPage.UserAction action)
    {
        if (action == ResultPage.UserAction.Retry)
        {
            ProgressionManager.Instance.RecordStartedAGame();
            EnterGameplayState(true);
            return;
        }

        BombBinder binder = SetupState.Room.GetComponent<SetupRoom>().BombBinder;
        binder.Selectable.Parent = SetupState.Room.GetComponent<Selectable>();
        binder.ShowTableOfContents();
        KTInputManager.RootSelectable = SetupState.Room.GetComponent<Selectable>();
        // As after picking the binder up: the selection goes into the page it shows.
        Selectable page = binder.Selectable.GetCurrentChild();
        KTInputManager.Select(page.IsPassThrough ? page.GetCurrentChild() : page);
    }

    /// <summary>
    /// Leaves the setup room for a round of GameplayState.MissionToLoad (or the freeplay settings).
    /// A retry plays the same mission or settings again.
    /// </summary>
    public void EnterGameplayState(bool retry)
    {
        Logger.InfoFormat("Enter gameplay: {0}{1}", GameplayState.MissionToLoad, retry ? " (retry)" : "");
        if (currentState == State.Setup)
        {
            SetupState.PrepareForExitState();
            SetupState.ExitState();
        }
        currentState = State.None;
        Application.LoadLevel(GameplayLoadingSceneName);
    }

    public void BombDefused(Action onDone)
    {
        Logger.Info("Bomb defused");
        StatsManager.Instance.RecordStatChange(StatsIDs.STAT_BOMBS_DEFUSED, 1);
        StatsManager.Instance.RecordAchievementUnlock(StatsIDs.ACHIEVEMENT_ID_FIRST_BOMB);
        SendEndGameEvent();
        StartCoroutine(EndRound(GameResultEnum.Defused, DefusedDelay, onDone));
    }

    public void BombExploded()
    {
        Logger.Info("Bomb exploded");
        StatsManager.Instance.RecordStatChange(StatsIDs.STAT_BOMBS_EXPLODED, 1);
        SendEndGameEvent();
        StartCoroutine(EndRound(RecordManager.Instance.GetCurrentRecord().Result, ExplodedDelay, null));
    }

    protected void SendEndGameEvent()
    {
        if (UnityAnalyticsIntegration.Instance != null)
        {
            UnityAnalyticsIntegration.Instance.OnEndGameEvent(RecordManager.Instance.GetCurrentRecord());
        }
    }

    protected IEnumerator EndRound(GameResultEnum result, float delay, Action onDone)
    {
        yield return new WaitForSeconds(delay);

        if (onDone != null)
        {
            onDone();
        }
        GameplayState.ExitState();
        StatsManager.Instance.WriteStatsSaveData();

        pendingResult = result;
        currentState = State.None;
        Application.LoadLevel(MainSceneName);
    }

    /// <summary>
    /// From the binder's tutorial pages: the game overview or the controls tutorial, over the
    /// unlock room.
    /// </summary>
    public void EnterUnlockStateFromSetup(UnlockState.DisplayType displayType)
    {
        Logger.InfoFormat("Enter unlock state from setup: {0}", displayType);
        SetupState.PrepareForExitState();
        SetupState.ExitState();
        EnterUnlockState(displayType);
    }

    protected void EnterUnlockState(UnlockState.DisplayType? displayType)
    {
        currentState = State.Unlock;
        UnlockState.EnterState(displayType);
    }

    /// <summary>
    /// Called by UnlockState when its screens are done: back to the setup room, built anew so the
    /// binder's contents show what the screens unlocked.
    /// </summary>
    public void ExitUnlockState()
    {
        UnlockState.ExitState();
        currentState = State.None;
        Application.LoadLevel(MainSceneName);
    }

    /// <summary>Leaves the game (the dossier's return to the launcher).</summary>
    public void Exit()
    {
        Logger.Info("Exit");
        AbstractPlatformUtil.Instance.QuitApplication();
    }

    void OnApplicationQuit()
    {
        if (Instance == this)
        {
            StatsManager.Instance.WriteStatsSaveData();
            AnalyticsManager.Stop();
        }
    }
}
