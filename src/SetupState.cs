/*
 * Runs the setup room state. Awake builds the room once, registers its selectable children,
 * batches its static geometry and then hides it. EnterState shows the room with the player at its
 * spawn point and the setup music playing. PrepareForExitState and then ExitState clear the
 * selection, reset the bomb binder and hide the room again.
 */
using UnityEngine;

using DarkTonic.MasterAudio;
using log4net;

using Assets.Scripts.Progression;

public class SetupState : MonoBehaviour
{
	public GameObject RoomPrefab;
    public float FadeInTime = 3f;
    public float FadeOutTime = 2f;
    protected static ILog Logger = LogManager.GetLogger("State");

    public static int LastBombBinderTOCPage = 0;

    protected GameObject roomGO;
    public GameObject Room
    {
        get { return roomGO; }
    }

    protected SetupRoom setupRoom;

    void Awake()
    {
        roomGO = Instantiate(RoomPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        roomGO.transform.parent = transform;
        roomGO.transform.localScale = Vector3.one;
        setupRoom = roomGO.GetComponent<SetupRoom>();
        Selectable rootSelectable = roomGO.GetComponent<Selectable>();
        SceneManager.Instance.KTInputManager.RootSelectable = rootSelectable;

        var progressionManager = ProgressionManager.Instance;
        bool shouldShowFreeplayDevice = progressionManager.CanPlayFreeplay();

        // The freeplay device becomes a selectable child only when freeplay can be played. The
        // default selection index is then 1, and otherwise 0.
        if (shouldShowFreeplayDevice)
        {
            //add the freeplay device, and make sure it is set active.
            setupRoom.FreeplayDevice.gameObject.SetActive(true);
            int newChildIndex = rootSelectable.GetNextEmptyChildIndex();
            rootSelectable.Children[newChildIndex] = setupRoom.FreeplayDevice.GetComponent<Selectable>();
            rootSelectable.DefaultSelectableIndex = 1;
        }
        else
        {
            //make sure the freeplay device is not set active;
            setupRoom.FreeplayDevice.gameObject.SetActive(false);
            rootSelectable.DefaultSelectableIndex = 0;
        }

        // The bomb binder and the main menu take the next free child slots after any freeplay
        // device, so their slot numbers depend on whether that device was added.
        int nextEmptySelectableIndex = rootSelectable.GetNextEmptyChildIndex();
        rootSelectable.Children[nextEmptySelectableIndex] = setupRoom.BombBinder.Selectable;
        int mainMenuSelectableIndex = rootSelectable.GetNextEmptyChildIndex();
        rootSelectable.Children[mainMenuSelectableIndex] = setupRoom.MainMenu.Selectable;

        // Batched while the room is still active, before it is hidden below.
        setupRoom.CombineStaticBatches();


        // Stays hidden until EnterState.
        roomGO.SetActive(false);

        MasterAudio.UnmuteEverything();
    }

    public void EnterState()
    {
        Logger.Info("Enter SetupState");

        SceneManager.Instance.PlayerController.SetPosition(roomGO.GetComponent<Room>().PlayerSpawnPosition.position);
        roomGO.SetActive(true);

        roomGO.GetComponent<Room>().SetInitialState();

        setupRoom.BombBinder.MissionTableOfContentsPageManager.RefreshEntries();

        // The root selectable is set again on every entry, not only in Awake, so input returns to
        // this room's selectables.
        Selectable rootSelectable = roomGO.GetComponent<Selectable>();
        SceneManager.Instance.KTInputManager.RootSelectable = rootSelectable;
        KTInputManager.Instance.SelectRootDefault(true);
        SceneManager.Instance.MusicController.PlaySetupMusic();        
    }

    public void PrepareForExitState()
    {
        Logger.Info("Preparing to exit setup state");
        KTInputManager.Instance.ClearSelection();
        // Turns music fades back on for the transition out.
        SceneManager.Instance.MusicController.ShouldFade = true;
    }

    public void ExitState()
    {
        Logger.Info("Exit setup state");
        // Returns the bomb binder to its table of contents and its spawn pose, so the next visit
        // starts from there.
        setupRoom.BombBinder.ShowTableOfContents();
        setupRoom.BombBinder.transform.position = setupRoom.BombBinderSpawn.transform.position;
        setupRoom.BombBinder.transform.rotation = setupRoom.BombBinderSpawn.transform.rotation;
        roomGO.SetActive(false);
        SceneManager.Instance.MusicController.StopPlaylist();
        KTInputManager.Instance.LetGo();
    }


}
