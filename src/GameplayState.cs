/*
 * Runs one bomb round. Awake prebuilds the inactive room, the pace maker, a randomly chosen music
 * controller and the bomb generator. EnterState picks the mission from the static MissionToLoad
 * and FreeplaySettings that were set beforehand, then builds the bomb and wires it into input
 * selection. It then starts StartRound, which over timed waits reveals the timer, activates the
 * bomb and starts the countdown. OnWin and OnDetonate end the round, and ExitState deactivates the
 * room and bomb.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BombGame;

using UnityEngine;

using Assets.Scripts.Missions;
using Assets.Scripts.Pacing;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using Assets.Scripts.Settings;
using Assets.Scripts.Stats;

using log4net;

using Random = System.Random;
using Assets.Scripts.Progression;

public class GameplayState : MonoBehaviour 
{
    #region Initialization parameters
    // Initialized to FreeplaySettings when IsFreeplay is true
    public static FreeplaySettings FreeplaySettings;

    // Initialized to FREEPLAY_MISSION_ID when launching a free play game
    public static String MissionToLoad;

#endregion

    protected static readonly ILog Logger = LogManager.GetLogger("State");

    public Bomb Bomb { get; protected set; }
    public FacilityRoom Room { get; protected set; }

    public Mission Mission;

    public GameObject RoomPrefab;

    protected GameObject roomGO;

    /// <summary>
    /// Real-time stamps around the round. They stay null until StartRound and OnRoundEnd set them,
    /// and GetElapsedRealTime relies on that.
    /// </summary>
    protected Nullable<float> realTimeRoundStart;
    protected Nullable<float> realTimeRoundEnd;

    public GameplayMusicController MusicController;

    public float FadeInTime = 2.0f;
    public float FadeOutTime = 2.0f;

    protected GameObject lightBulb;

    protected PaceMaker paceMaker;
    protected BombGenerator bombGenerator;

    private void Awake() {

        roomGO = Instantiate(RoomPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        roomGO.transform.parent = transform;
        roomGO.transform.localScale = Vector3.one;

        lightBulb = GameObject.Find("LightBulb");

        // Rules use the fixed default seed, separate from the random bomb seed chosen in
        // EnterState.
        RuleManager.Instance.Initialize(RuleManager.DEFAULT_SEED);

        // The room stays inactive until EnterState, so nothing in it runs before the round.
        roomGO.SetActive(false);

        paceMaker = new GameObject("PaceMaker").AddComponent<PaceMaker>();
        paceMaker.transform.parent = transform;

        realTimeRoundStart = null;
        realTimeRoundEnd = null;

        Random random = new Random();
        // Picks one music prefab uniformly from the array; an empty array would throw an index
        // exception here.
        var musicControllerGo = Instantiate(Prefabs.Instance.MusicPrefabs[random.Next(Prefabs.Instance.MusicPrefabs.Length)]) as GameObject; 
        this.MusicController = musicControllerGo.GetComponent<GameplayMusicController>();

        bombGenerator = Instantiate(Prefabs.Instance.BombGenerator) as BombGenerator;
        bombGenerator.transform.parent = transform;
    }

    public void EnterState() {
        Logger.Info("Enter GameplayState");

        roomGO.SetActive(true);

        Room = roomGO.GetComponent<FacilityRoom>();

        Random random = new Random();

        // If MissionToLoad is null or empty, Mission keeps whatever was already assigned to it,
        // and that value is used below.
        if (!string.IsNullOrEmpty(MissionToLoad)) 
        {
            // Use the actual freeplay generated mission instead of a training mission
            if (MissionToLoad.Equals(FreeplayMissionGenerator.FREEPLAY_MISSION_ID)) {
                Mission = FreeplayMissionGenerator.Generate(GameplayState.FreeplaySettings);
            } else {
                Mission = MissionManager.Instance.GetMission(MissionToLoad);
            }
        }

        // random.Next() gives the generator a fresh seed each round.
        Bomb = bombGenerator.CreateBomb(Mission.GeneratorSetting, Room.BombSpawnPosition, random.Next(), true);
        SceneManager.Instance.AnalyticsManager.PublishBombState();

        Selectable roomSelectable = roomGO.GetComponent<Selectable>();
        
        // The bomb takes child slot 1 and becomes the default selection, and the main menu then
        // fills the next empty slot.
        int bombIndex = 1; // first child after self
        roomSelectable.Children[bombIndex] = Bomb.GetComponent<Selectable>();
        roomSelectable.DefaultSelectableIndex = bombIndex;

        int menuIndex = roomSelectable.GetNextEmptyChildIndex();
        roomSelectable.Children[menuIndex] = Room.MainMenu.Selectable;

        SceneManager.Instance.PlayerController.SetPosition(Room.PlayerSpawnPosition.position);

        Room.CombineStaticBatches();
        Room.SetInitialState();

        // Timer text and glow stay hidden until two seconds into StartRound.
        Bomb.GetTimer().text.gameObject.SetActive(false);
        Bomb.GetTimer().LightGlow.enabled = false;
        Bomb.GetComponent<Selectable>().Parent = roomSelectable; 

        // The room becomes the input root before its default child, the bomb, is selected.
        KTInputManager.Instance.RootSelectable = roomSelectable;
        KTInputManager.Instance.SelectRootDefault(false);

        this.MusicController.PlayMusic();
        this.MusicController.FadeToVolume(1, FadeInTime);


        RecordManager.Instance.StartNewRound(Mission, Bomb, GameplayState.FreeplaySettings);
        StartCoroutine(StartRound());
    }

    public void ExitState() {

        StopAllCoroutines();
        roomGO.SetActive(false);

        Bomb.gameObject.SetActive(false);

        KTInputManager.Instance.LetGo();
        KTInputManager.Instance.ClearSelection();
    }

    protected IEnumerator StartRound() {

        // Briefly bring up the spectator warning if the mirrored overlay is set to be shown
        MirroredDisplayOverlay mirroredOverlay = SceneManager.Instance.PlayerController.CameraRig.GetMirroredDisplayOverlay();
        if (mirroredOverlay != null) {
            mirroredOverlay.ShowSpecatorWarning();
        }

        // Elapsed real time counts from here, so it includes the eight seconds of waits before
        // StartTimer.
        realTimeRoundStart = Time.realtimeSinceStartup;

        yield return new WaitForSeconds(2);

        Bomb.GetTimer().text.gameObject.SetActive(true);
        Bomb.GetTimer().LightGlow.enabled = true;

        yield return new WaitForSeconds(4);

        Bomb.WidgetManager.ActivateAllWidgets();
        Bomb.ActivateComponents();

        Room.ActivateCeilingLights();

        // Make sure to set the initial selection to the default
        if (KTInputManager.Instance.GetCurrentSelectable() == null
            || KTInputManager.Instance.GetCurrentSelectable().Parent == KTInputManager.Instance.RootSelectable) {
            // Reselects only when nothing is selected or the selection sits directly under the
            // root, so a selection deeper in the tree is kept.
            KTInputManager.Instance.SelectRootDefault(true);
        }

        yield return new WaitForSeconds(2);

        // The bomb timer and the pace maker start together, after 2 + 4 + 2 = 8 seconds of
        // waiting.
        Bomb.GetTimer().StartTimer();
        paceMaker.StartRound(Mission);
    }

    public float GetTimeRemaining() {
        return this.Bomb.GetTimer().TimeRemaining; 
    }

    /// <summary>
    /// Scales real time by the timer's rate. For example, a rate of 2 turns 10 real seconds into 20
    /// seconds of bomb time.
    /// </summary>
    public float AdjustTime(float realTime) {
        return Bomb.GetTimer().GetRate() * realTime;
    }

    public float GetTotalRoundTime() {
        return Mission.GeneratorSetting.TimeLimit;
    }

    /// <summary>
    /// Returns 0 before the round starts, the live span during it, and a fixed span once OnRoundEnd
    /// has stamped the end.
    /// </summary>
    public float GetElapsedRealTime() {
        if (realTimeRoundStart.HasValue) {
            if (realTimeRoundEnd.HasValue) {
                return realTimeRoundEnd.Value - realTimeRoundStart.Value;
            }
            return Time.realtimeSinceStartup - realTimeRoundStart.Value;
        }
        return 0.0f;
    }

    public void OnWin() {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("GameOver_Fanfare");

        // OnRoundEnd runs before SetResult, so the end stamp is set and the reported real time is
        // final.
        OnRoundEnd();

        RecordManager.Instance.SetResult(GameResultEnum.Defused, Bomb.GetTimer().TimeElapsed, SceneManager.Instance.GameplayState.GetElapsedRealTime());

        DarkTonic.MasterAudio.MasterAudio.MuteBus("Distraction");
        // Room cleanup and recording the beaten mission wait for the callback given to
        // BombDefused. On detonation, the room's OnRoundEnd runs immediately instead.
        SceneManager.Instance.BombDefused(() =>
                                          {
                roomGO.GetComponent<Room>().OnRoundEnd();
                ProgressionManager.Instance.RecordBeatMission(Mission.ID);
                });
    }

    public void OnDetonate() {
        OnRoundEnd();
        roomGO.GetComponent<Room>().OnRoundEnd();

        DarkTonic.MasterAudio.MasterAudio.MuteBus("Distraction");
        DarkTonic.MasterAudio.MasterAudio.MuteBus("Normal");

        SceneManager.Instance.BombExploded();
    }

    protected void OnRoundEnd() {
        Logger.Info("OnRoundEnd()");
        realTimeRoundEnd = Time.realtimeSinceStartup;

        this.MusicController.StopMusic();
        paceMaker.EndRound();
    }
}
