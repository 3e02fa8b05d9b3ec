/*
 * Runs a paged wire-cutting module: Awake builds a shuffled sequence of wire slots, some blank,
 * and creates one page object per stage plus a final finished page, all sharing that sequence
 * list. The down button advances only when the current page reports that every wire it must have
 * cut is cut, and otherwise strikes; reaching the page after the last stage passes the module.
 * Page changes run as a coroutine that lowers the panel, swaps the visible page and raises it
 * again. Meanwhile isChangingPage blocks both buttons and the selectable children shrink to the
 * two buttons until the new page's wires are installed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using Assets.Scripts.Settings;
using Assets.Scripts;

public class WireSequenceComponent : BombComponent
{
  /// <summary>
  /// Value type: code that edits an entry must read it from the list, change the copy and write it
  /// back. The same list is shared with every WireSequencePage, which fills in Wire and IsSnipped.
  /// </summary>
  public struct WireConfiguration
  {
    public bool NoWire;
    public BombGame.WireColor Color;
    public int Number;
    public int To;
    public bool IsSnipped;
    public WireSequenceWire Wire;
  }

  public float TimeToSolve;
  public float TimerEndDelay;
  public DeathBarParent DeathBarParent;
  public StageIndicatorBar StageIndicator;
  public Selectable UpButton;
  public Selectable DownButton;
  
  /// <summary>
  /// Slot i belongs to page i / NUM_PER_PAGE at position i % NUM_PER_PAGE; the page objects index
  /// into this same list.
  /// </summary>
  protected List<WireConfiguration> wireSequence;
  protected int currentPage;
  protected float timeRemaining;
  protected bool hasPlayerStarted;

  protected bool timerActive = true;
  protected bool isChangingPage;
  /// <summary>
  /// Furthest page reached so far; the stage indicator moves only when this grows, so paging back
  /// and forward again does not re-advance it.
  /// </summary>
  protected int lastPage;
  public WireSequencePage PagePrefab;
  public GameObject PageAnchor;
  private Animator animator;
  
  private List<WireSequencePage> pages;
 

  protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(WireSequenceComponent));

  protected override void Awake()
  {
    base.Awake();
    this.ComponentType = ComponentTypeEnum.WireSequence;
    this.timeRemaining = this.TimeToSolve;
    StageIndicator.NumStages = WireSequenceRuleSetGenerator.NUM_PAGES;

    // The sequence must exist before PopulatePages, since each page reads its slots from it during
    // InitPage.
    PopulateWireSequence();
    PopulatePages();

    this.animator = GetComponent<Animator>();
  }

  protected override void OnEnable()
  {
    base.OnEnable();
    // Handlers are added here and removed in OnDisable, so re-enabling does not register them
    // twice.
    UpButton.GetComponent<InteractiveObject>().OnInteract += UpButtonPressed;
    DownButton.GetComponent<InteractiveObject>().OnInteract += DownButtonPressed;
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    UpButton.GetComponent<InteractiveObject>().OnInteract -= UpButtonPressed;
    DownButton.GetComponent<InteractiveObject>().OnInteract -= DownButtonPressed;
  }

  private void OnDestroy()
  {
    this.PagePrefab = null;
  }

  public override void Activate()
  {
    base.Activate();
    SetCurrentPage(0);
  }

  private void PopulateWireSequence()
  {
    // Create the wires of each colour
    var allWires = new List<WireConfiguration>(WireSequenceRuleSetGenerator.NumWiresPerColour * WireSequenceRuleSetGenerator.NUM_COLOURS);
    for (int i = 0; i < WireSequenceRuleSetGenerator.NUM_COLOURS; ++i)
    {
      BombGame.WireColor color;
      switch (i)
      {
        case 0:
          color = BombGame.WireColor.red;
          break;
        case 1:
          color = BombGame.WireColor.blue;
          break;
        case 2:
        default:
          color = BombGame.WireColor.black;
          break;
      }
      // Each wire gets a random destination To from 0 to NUM_PER_PAGE - 1, since Random.Range with
      // int arguments excludes the upper bound.
      for (int j = 0; j < WireSequenceRuleSetGenerator.NumWiresPerColour; ++j)
      {
        allWires.Add(new WireConfiguration()
        {
          Color = color,
          To = UnityEngine.Random.Range(0, WireSequenceRuleSetGenerator.NUM_PER_PAGE)
        });
      }
    }

    // Randomize list and remove extra wires
    // Can obviously still have numbers that go unused since we're pseudo-randomly pulling from 0-X
    allWires.Shuffle();

    wireSequence = new List<WireConfiguration>(WireSequenceRuleSetGenerator.NUM_PAGES * WireSequenceRuleSetGenerator.NUM_PER_PAGE);
    // Keeps the first NumWiresPerColour + 1 shuffled wires: for instance, with 4 per colour and 3
    // colours, 12 wires go through RemoveRange(4, 7), leaving 5.
    allWires.RemoveRange(WireSequenceRuleSetGenerator.NumWiresPerColour, allWires.Count - WireSequenceRuleSetGenerator.NumWiresPerColour - 1);
    wireSequence.AddRange(allWires);
    // Blank slots are added in whole pages' worth of positions, and the second shuffle then
    // spreads them across the sequence.
    for (int i = 0; i < WireSequenceRuleSetGenerator.NUM_PER_PAGE * WireSequenceRuleSetGenerator.BLANK_PAGE_COUNT; ++i)
    {
      wireSequence.Add(new WireConfiguration()
      {
        NoWire = true,
      });
    }
    wireSequence.Shuffle();

    // If there are no wires on the first page of the sequence, fix it
    bool hasWireOnFirstPage = false;
    // Only the first page's slots are checked, so that the step below can ensure the opening stage
    // has at least one wire.
    for (int i = 0; i < WireSequenceRuleSetGenerator.NUM_PER_PAGE; ++i)
    {
      if (!wireSequence[i].NoWire)
      {
        hasWireOnFirstPage = true;
      }
    }

    if (!hasWireOnFirstPage)
    {
      // Every slot of the first page is blank here, so moving the first real wire found into a
      // random first-page slot overwrites only a blank, and the wire's old slot becomes blank.
      for (int i = WireSequenceRuleSetGenerator.NUM_PER_PAGE - 1; i < wireSequence.Count; ++i)
      {
        if (!wireSequence[i].NoWire)
        {
          int replaceIndex = UnityEngine.Random.Range(0, WireSequenceRuleSetGenerator.NUM_PER_PAGE);
          wireSequence[replaceIndex] = wireSequence[i];
          wireSequence[i] = new WireConfiguration() { NoWire = true };
          break;
        }
      }
    }

    // Numbers each wire by how many wires of its colour come before it in sequence order, counting
    // from zero per colour: red, blank, blue, red gives red 0, blue 0, red 1. The rule set's
    // ShouldBeSnipped takes this Number.
    int count = 0;
    int page = 0;
    int redIndex = 0;
    int blueIndex = 0;
    int blackIndex = 0;
    for (int i = 0; i < wireSequence.Count; ++i)
    {
      var config = wireSequence[i];

      if (!config.NoWire)
      {
        switch (config.Color)
        {
          case BombGame.WireColor.black:
            config.Number = blackIndex;
            blackIndex++;
            break;
          case BombGame.WireColor.blue:
            config.Number = blueIndex;
            blueIndex++;
            break;
          case BombGame.WireColor.red:
          default:
            config.Number = redIndex;
            redIndex++;
            break;
        }

        wireSequence[i] = config;
      }

      ++count;
      if (count >= WireSequenceRuleSetGenerator.NUM_PER_PAGE)
      {
        count = 0;
        ++page;
      }
    }
  }

  private void PopulatePages()
  {
    pages = new List<WireSequencePage>();
    for (int i = 0; i < WireSequenceRuleSetGenerator.NUM_PAGES; ++i)
    {
      // Pages are created inactive and placed at PageAnchor's origin; only the page chosen by
      // ChangePage is switched on.
      var newPage = Instantiate(PagePrefab) as WireSequencePage;
      pages.Add(newPage);

      newPage.transform.parent = PageAnchor.transform;
      newPage.transform.localRotation = Quaternion.identity;
      newPage.transform.localPosition = Vector3.zero;

      newPage.InitPage(i, WireSequenceRuleSetGenerator.NUM_PER_PAGE, wireSequence);
      newPage.ParentComponent = this;
      newPage.gameObject.SetActive(false);
    }

    // The finished page sits at index NUM_PAGES in pages, one past the last stage, and is the
    // target of the final down press.
    var finishedPage = Instantiate(PagePrefab) as WireSequencePage;

    finishedPage.transform.parent = PageAnchor.transform;
    finishedPage.transform.localRotation = Quaternion.identity;
    finishedPage.transform.localPosition = Vector3.zero;

    finishedPage.InitFinishedPage();
    finishedPage.ParentComponent = this;
    finishedPage.gameObject.SetActive(false);

    pages.Add(finishedPage);
  }

  /// <summary>
  /// When run as a coroutine, sets timerActive after delay seconds.
  /// </summary>
  protected IEnumerator ActivateTimer(float delay)
  {
    yield return new WaitForSeconds(delay);
    timerActive = true;
  }

  private void DownButtonPressed(InteractiveObject obj)
  {
    if (IsActive)
    {
      hasPlayerStarted = true;
      // Ignores presses on the finished page and while a page change is running, so one press
      // cannot advance twice.
      if (currentPage < WireSequenceRuleSetGenerator.NUM_PAGES && !isChangingPage)
      {
        if (pages[currentPage].IsValid())
        {
          if (lastPage < currentPage + 1)
          {
            lastPage = currentPage + 1;
            StageIndicator.SetStage(lastPage);
          }
          SetCurrentPage(currentPage + 1);
          // SetCurrentPage returns early once IsSolved is true, so the move to the finished page
          // comes before HandlePass; it also returns early when inactive, leaving currentPage
          // unchanged so no pass follows.
          if (currentPage == WireSequenceRuleSetGenerator.NUM_PAGES && !IsSolved)
          {
              HandlePass();
          }
        }
        else
        {
          HandleStrike(InteractionTypeEnum.PushButton);
        }
      }
    }
  }

  /// <summary>
  /// Going back never strikes and does not lower lastPage; SetCurrentPage still applies the
  /// IsActive and IsSolved checks.
  /// </summary>
  private void UpButtonPressed(InteractiveObject obj)
  {
    if (currentPage > 0 && !isChangingPage)
    {
      SetCurrentPage(currentPage - 1);
    }
  }

  /// <summary>
  /// Out-of-range pages, a solved module and an inactive one are ignored. The coroutine receives
  /// the old currentPage before the field is updated, and runs synchronously only up to its first
  /// wait.
  /// </summary>
  protected virtual void SetCurrentPage(int newPage)
  {
    if (newPage < 0 || newPage >= pages.Count || IsSolved || !IsActive)
    {
      return;
    }

    StartCoroutine(ChangePage(currentPage, newPage));

    currentPage = newPage;
  }

  protected void UpdateSelectables(WireSequencePage page)
  {
    var parentSelectable = GetComponent<Selectable>();
    if (parentSelectable != null)
    {
      // Children are laid out as the up button, one slot per entry in the page's Wires list, then
      // the down button; wire i gets y = i + 1. Entries destroyed by InitPage compare equal to
      // null in Unity and leave their slot empty.
      parentSelectable.Children = new Selectable[page.Wires.Count + 2];
      parentSelectable.Children[0] = UpButton;
      parentSelectable.Children[parentSelectable.Children.Length - 1] = DownButton;

      for (int i = 0; i < page.Wires.Count; ++i)
      {
        if (page.Wires[i] != null)
        {
          parentSelectable.Children[i + 1] = page.Wires[i].GetComponent<Selectable>();
          parentSelectable.Children[i + 1].Parent = parentSelectable;
          parentSelectable.Children[i + 1].x = 0;
          parentSelectable.Children[i + 1].y = i + 1;
        }
      }

      parentSelectable.Init();

      // If the input manager's current selection is inside this module, OnDrillTo is called again
      // so the selection works with the rebuilt children.
      if (KTInputManager.Instance.GetCurrentSelectable() != null
          && KTInputManager.Instance.GetCurrentSelectable().Parent == parentSelectable)
      {
        parentSelectable.OnDrillTo();
      }
    }
  }

  /// <summary>
  /// Used while a page is changing, so no wire from the outgoing page can be selected.
  /// </summary>
  protected void ClearSelectables()
  {
    var parentSelectable = GetComponent<Selectable>();

    parentSelectable.Children = new Selectable[2];
    parentSelectable.Children[0] = UpButton;
    UpButton.y = 0;
    parentSelectable.Children[1] = DownButton;
    DownButton.y = 1;
  }

  public void HandleWrongWireCut()
  {
    HandleStrike(InteractionTypeEnum.CutWire);
  }

  public void PlayerStarted()
  {
    this.hasPlayerStarted = true;
  }

  [ContextMenu("Log ToString()")]
  public virtual void LogToString()
  {
    Logger.Info(ConfigurationAsString());
  }

  /// <summary>
  /// Writes one line per slot: "1) red from 2 to 0 [snipped]" means page 1, position 2, destination
  /// 0, already cut.
  /// </summary>
  public string ConfigurationAsString()
  {
    var sb = new StringBuilder();
    sb.Append("WireSequenceComponent configuration:\n");
    int slot = 0;
    int page = 0;
    for (int i = 0; i < this.wireSequence.Count; i++)
    {
      var wire = this.wireSequence[i];
      if (wire.NoWire)
      {
        sb.AppendFormat("{0}) [Blank]\n", page);
      }
      else
      {
        sb.AppendFormat("{0}) {1} from {2} to {3}{4}\n", page, wire.Color.ToString(), slot, wire.To, wire.IsSnipped ? " [snipped]" : string.Empty);
      }

      ++slot;
      if (slot >= WireSequenceRuleSetGenerator.NUM_PER_PAGE)
      {
        slot = 0;
        ++page;
      }
    }

    return sb.ToString();
  }

  /// <summary>
  /// The parameter lastPage hides the field of that name. The change takes 1.4 s in all: the panel
  /// lowers, then after 0.7 s the outgoing page is hidden and the incoming one shown, and after
  /// another 0.7 s the buttons unlock and the selectables point at the new page's wires.
  /// </summary>
  public IEnumerator ChangePage(int lastPage, int newPage)
  {
    isChangingPage = true;
    if (animator != null)
    {
      animator.SetBool("Lower", true);
    }

    ClearSelectables();

    DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransformAndForget(
      "wiresequence", transform
      );

    yield return new WaitForSeconds(0.7f);

    pages[lastPage].gameObject.SetActive(false);
    pages[newPage].gameObject.SetActive(true);

    // SetCurrentPage has already set currentPage to newPage, so this is the incoming page.
    var page = pages[currentPage];
    // Once solved, the panel stays lowered on the finished page.
    if (animator != null && !IsSolved)
    {
      animator.SetBool("Lower", false);
    }

    yield return new WaitForSeconds(0.7f);

    isChangingPage = false;

    UpdateSelectables(page);
  }

  /// <summary>
  /// Shows every page; BatchComplete hides them all again and re-shows only currentPage.
  /// </summary>
  public override void PrepareForBatch()
  {
    foreach (var page in pages)
    {
      page.gameObject.SetActive(true);
    }
  }

  public override void BatchComplete()
  {
    foreach (var page in pages)
    {
      page.gameObject.SetActive(false);
    }

    pages[currentPage].gameObject.SetActive(true);
  }
}
