using UnityEngine;

using log4net;

/// <summary>
/// Shows the menu screens over their own room: the game overview, the manual verification and the
/// controls tutorial on the first run, or one of them from the binder's tutorial pages.
/// ExitTransition leaves for the setup room.
/// </summary>
public class UnlockState : MonoBehaviour
{
    public enum DisplayType
    {
        GameOverview,
        Controls
    }

    public GameObject RoomPrefab;
    protected static ILog Logger = LogManager.GetLogger("State");

    protected GameObject roomGO;
    public GameObject Room
    {
        get { return roomGO; }
    }

    void Awake()
    {
        roomGO = Instantiate(RoomPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        roomGO.transform.parent = transform;
        roomGO.transform.localScale = Vector3.one;
        roomGO.SetActive(false);
    }

    /// <summary>
    /// With no display type this is the first run: the game overview in its first showing, which
    /// leads on to the verification screen and the controls tutorial.
    /// </summary>
    public void EnterState(DisplayType? displayType)
    {
        Logger.InfoFormat("Enter UnlockState: {0}", displayType.HasValue ? displayType.Value.ToString() : "first showing");

        Room room = roomGO.GetComponent<Room>();
        SceneManager.Instance.PlayerController.SetPosition(room.PlayerSpawnPosition.position);
        roomGO.SetActive(true);
        room.SetInitialState();
        KTInputManager.Instance.RootSelectable = null;

        if (displayType == DisplayType.Controls)
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialIntro, MenuManager.TransitionType.Swap);
            return;
        }

        LearnMoreScreen learnMore = (LearnMoreScreen)MenuManager.Instance.LoadScreen(MenuManager.ScreenType.LearnMoreScreen);
        learnMore.CurrentState = displayType.HasValue ? LearnMoreScreen.State.FromSetupRoom : LearnMoreScreen.State.FirstShowing;
        MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.LearnMoreScreen, MenuManager.TransitionType.Swap);
    }

    public void ExitTransition()
    {
        Logger.Info("Exit UnlockState");
        SceneManager.Instance.ExitUnlockState();
    }

    public void ExitState()
    {
        MenuManager.Instance.Cleanup();
        roomGO.SetActive(false);
    }
}
