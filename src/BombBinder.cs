/*
 * Drives a binder that shows one page at a time: the table of contents, a mission or tutorial
 * detail page, or one of four result pages. Interacting with the binder shows the table of
 * contents and opens the cover, and letting go of it closes the cover. Each Show method calls
 * ShowPage, which activates the requested page's object and deactivates the others, and then
 * passes data to that page. The isOpen flag keeps the animator parameter and the front cover
 * occluder in step, so a repeated open or close call does nothing.
 */
using Assets.Scripts;
using Assets.Scripts.Missions;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BombBinder : MonoBehaviour
{
    public MissionTableOfContentsPageManager MissionTableOfContentsPageManager;
    public MissionDetailPage MissionDetailPage;
    public TutorialDetailPage TutorialDetailPage;
    public ResultDefusedPage ResultDefusedPage;
    public ResultExplodedPage ResultExplodedPage;
    public ResultFreeplayDefusedPage ResultFreeplayDefusedPage;
    public ResultFreeplayExplodedPage ResultFreeplayExplodedPage;
    public CrosshairOccluder FrontCoverOccluder;

    public Selectable Selectable { get; protected set; }
    protected FloatingHoldable floatingHoldable;

    protected Animator animator;
    /// <summary>
    /// Lets OpenCover and CloseCover change the animator and occluder only when the cover actually
    /// changes state.
    /// </summary>
    protected bool isOpen;

    /// <summary>
    /// DetailPage.OnExit sets this, and from then on ShowTableOfContents no longer jumps to the
    /// "firsttime" mission detail.
    /// </summary>
    public bool HasShownMissionDetailOnce = false;

    /// <summary>
    /// Expects Selectable, FloatingHoldable and Animator components on the same object, and
    /// connects the interact and let-go handlers to them.
    /// </summary>
    public virtual void Awake()
    {
        Selectable = GetComponent<Selectable>();
        Selectable.OnInteract += PickUp;

        floatingHoldable = GetComponent<FloatingHoldable>();

        floatingHoldable.OnLetGo += CloseCover;

        animator = GetComponent<Animator>();
        isOpen = false;
    }

    public void ShowTableOfContents()
    {
        ShowPage(MissionTableOfContentsPageManager.gameObject);
        MissionTableOfContentsPageManager.ShowLastViewedPage();
        // While the demo setting is on and no detail page has been exited yet, each call moves on
        // to the "firsttime" mission's detail page, with that entry's Selectable as the navigation
        // parent.
        if (DemoManager.Instance.Settings.ShowFirstTimeMissionOnInitialBombBinderPickup && !HasShownMissionDetailOnce)
        {
            ShowMissionDetail("firsttime", MissionTableOfContentsPageManager.GetEntry("firsttime").Selectable);
        }
    }

    public void ShowMissionDetail(string missionID, Selectable parent)
    {
        ShowPage(MissionDetailPage.gameObject);
        MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", transform);
        // The current table-of-contents page number goes to the detail page so it can be stored
        // when a mission starts.
        MissionDetailPage.SetMission(MissionManager.Instance.GetMission(missionID), parent, MissionTableOfContentsPageManager.GetCurrentPage());
    }

    public void ShowTutorialDetail(string missionID, Selectable parent)
    {
        ShowPage(TutorialDetailPage.gameObject);
        MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", transform);
        TutorialDetailPage.SetMission(MissionManager.Instance.GetMission(missionID), parent, MissionTableOfContentsPageManager.GetCurrentPage());
    }

    public void ShowResultDefused(ResultPage.OnDismissEvent onDismiss)
    {
        ShowPage(ResultDefusedPage.gameObject);
        ResultDefusedPage.ShowResultsPage(onDismiss);
    }

    public void ShowResultExploded(ResultPage.OnDismissEvent onDismiss)
    {
        ShowPage(ResultExplodedPage.gameObject);
        ResultExplodedPage.ShowResultsPage(onDismiss);
    }

    public void ShowResultFreeplayDefused(ResultPage.OnDismissEvent onDismiss)
    {
        ShowPage(ResultFreeplayDefusedPage.gameObject);
        ResultFreeplayDefusedPage.ShowResultsPage(onDismiss);
    }

    public void ShowResultFreeplayExploded(ResultPage.OnDismissEvent onDismiss)
    {
        ShowPage(ResultFreeplayExplodedPage.gameObject);
        ResultFreeplayExplodedPage.ShowResultsPage(onDismiss);
    }

    protected bool PickUp()
    {
        ShowTableOfContents();

        OpenCover();

        return true;
    }

    public void OpenCover()
    {
        if (isOpen == false)
        {
            isOpen = true;

            animator.SetBool("IsOpen", isOpen);

            FrontCoverOccluder.gameObject.SetActive(true);
        }
    }

    public void CloseCover()
    {
        if (isOpen == true)
        {
            isOpen = false;

            animator.SetBool("IsOpen", isOpen);

            FrontCoverOccluder.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each page object is compared with the argument, so only the matching page stays active;
    /// passing null, as HideContents does, deactivates all seven.
    /// </summary>
    protected void ShowPage(GameObject page)
    {
        MissionTableOfContentsPageManager.gameObject.SetActive(MissionTableOfContentsPageManager.gameObject == page);
        MissionDetailPage.gameObject.SetActive(MissionDetailPage.gameObject == page);
        TutorialDetailPage.gameObject.SetActive(TutorialDetailPage.gameObject == page);
        ResultDefusedPage.gameObject.SetActive(ResultDefusedPage.gameObject == page);
        ResultExplodedPage.gameObject.SetActive(ResultExplodedPage.gameObject == page);
        ResultFreeplayDefusedPage.gameObject.SetActive(ResultFreeplayDefusedPage.gameObject == page);
        ResultFreeplayExplodedPage.gameObject.SetActive(ResultFreeplayExplodedPage.gameObject == page);
    }

    /// <summary>
    /// If the cover is closed, disable the visibility of all pages.
    /// </summary>
    protected void HideContents()
    {
        if (isOpen == false)
        {
            ShowPage(null);
        }
    }
}
