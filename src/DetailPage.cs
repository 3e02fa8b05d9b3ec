/*
 * Base for binder pages that show one mission and have Start and Back buttons. Cancel on the page
 * or on either button runs OnExit, which returns the binder to its table of contents and marks the
 * first-time detail as shown. Back raises a cancel through the input manager. A subclass fills the
 * page in SetMission and calls SetupSelectable to move focus onto it.
 */
using Assets.Scripts.Missions;
using DarkTonic.MasterAudio;
using log4net;
using TMPro;
using UnityEngine;

public abstract class DetailPage : MonoBehaviour
{
    public BombBinder BombBinder;
    public MissionIdentifierText TextTitle;
    public TextMeshPro TextDescription;
    public Selectable StartButton;
    public Selectable BackButton;

    protected Mission currentMission;
    protected int currentTOCPage;

    protected static ILog logger = LogManager.GetLogger(typeof(DetailPage));

    public Selectable selectable { get; protected set; }

    public virtual void Awake()
    {
        selectable = GetComponent<Selectable>();
        selectable.OnCancel += OnExit;
    }

    public virtual void Start()
    {
        StartButton.OnInteract += StartMission;
        BackButton.OnInteract += Back;
        StartButton.OnCancel += OnExit;
        BackButton.OnCancel += OnExit;
    }

    public abstract void SetMission(Mission mission, Selectable parent, int curTOCPage);

    protected virtual void ResetText()
    {
        TextTitle.Text = string.Empty;
        TextDescription.text = string.Empty;
    }

    /// <summary>
    /// The entry's parent becomes this page's parent, rather than the entry itself, and the page's
    /// default child is then selected.
    /// </summary>
    protected void SetupSelectable(Selectable parent)
    {
        selectable.Parent = parent.Parent;
        selectable.Init();

        KTInputManager.Instance.Select(selectable.GetDefaultChild());
    }

    protected void OnExit()
    {
        MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", transform);
        BombBinder.HasShownMissionDetailOnce = true;
        BombBinder.ShowTableOfContents();
    }

    protected bool Back()
    {
        KTInputManager.Instance.HandleCancel();
        return false;
    }

    protected abstract bool StartMission();
}
