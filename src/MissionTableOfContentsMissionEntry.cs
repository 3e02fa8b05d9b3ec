/*
 * A mission row in the binder's table of contents. Setup writes the section number and the text,
 * covers a locked entry with redacted strips, tilts the check stamp at random when it is shown,
 * and sizes the highlight from the laid-out line count. Selecting an unlocked entry whose mission
 * exists opens the tutorial or mission detail page in the binder.
 */
using Assets.Scripts;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using TMPro;
using UnityEngine;

public class MissionTableOfContentsMissionEntry : MissionTableOfContentsEntry
{
    public GameObject CheckStamp;
    public RedactedStrip[] RedactedStrips;
    public TextMeshPro SubsectionText;
    public TextMeshPro EntryText;
    public string MissionID;
    public float BaseHeight;
    public Transform HighlightScale;
    public float[] HighlightYScales;
    public float MinCheckRotation;
    public float MaxCheckRotation;

    /// <summary>
    /// OnSelect calls through this binder, so it must be assigned before the entry is selected.
    /// </summary>
    [HideInInspector]
    public BombBinder BombBinder;

    protected int section;
    protected int subSection;

    public bool IsUnlocked { get; protected set; }

    /// <summary>
    /// This counter is static, so the strip variant keeps cycling across all entries instead of
    /// restarting in each one.
    /// </summary>
    protected static int currentRedactedMaterial = 0;

    public Selectable Selectable { get; protected set; }

    public virtual void Awake()
    {
        Selectable = GetComponent<Selectable>();
        Selectable.OnInteract += OnSelect;
    }

    /// <summary>
    /// Calls Setup again with the stored section, text, ID and lock state, so only the stamp
    /// changes.
    /// </summary>
    public void UpdateState(bool isStamped)
    {
        Setup(section, subSection, EntryText.text, MissionID, IsUnlocked, isStamped);
    }

    public void Setup(int section, int subSection, string text, string missionID, bool isUnlocked, bool isStamped)
    {
        // The demo setting overrides the caller and turns the stamp off.
        if (DemoManager.Instance.Settings.HideProgressionStamps == true)
        {
            isStamped = false;
        }

        SubsectionText.text = string.Format("{0}.{1}", section, subSection);
        EntryText.text = text;
        MissionID = missionID;
        IsUnlocked = isUnlocked;
        this.section = section;
        this.subSection = subSection;

        // Forces a layout pass so that textInfo.lineCount matches the new text, because the
        // redaction and highlight code below reads it.
        EntryText.ForceMeshUpdate();

        // Disable all redacted strips
        for (int i = 0; i < RedactedStrips.Length; i++)
        {
            RedactedStrips[i].gameObject.SetActive(false);
        }

        // Hide redacted stuff if necessary
        if (!isUnlocked)
        {
            // Uses one strip per text line, with at least one strip and no more than the strip
            // count: 3 lines with 2 strips gives 2.
            int linesToRedact = Mathf.Clamp(EntryText.textInfo.lineCount, 1, RedactedStrips.Length);
            for (int i = 0; i < linesToRedact; i++)
            {
                RedactedStrips[i].gameObject.SetActive(true);
                ShowRedacted(RedactedStrips[i], GetNextRedacted());
            }
            // A locked entry shows only the strips and hides its text.
            EntryText.gameObject.SetActive(false);
        }

        CheckStamp.gameObject.SetActive(isStamped);

        // A new tilt is drawn between the two rotation bounds on every Setup.
        if (isStamped)
            CheckStamp.transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(MinCheckRotation, MaxCheckRotation));

        // The line count picks the highlight height: 1 line uses index 0, 2 lines use index 1, and
        // more lines than the array has reuse the last value.
        int highlightIndex = Mathf.Clamp(EntryText.textInfo.lineCount - 1, 0, HighlightYScales.Length - 1);

        Vector3 scale = HighlightScale.transform.localScale;
        scale.y = HighlightYScales[highlightIndex];
        HighlightScale.transform.localScale = scale;
    }

    public override float GetHeight()
    {
        float height = BaseHeight;
        // Each line after the first adds 0.013, so a 3-line entry is BaseHeight plus 0.026.
        height += (EntryText.textInfo.lineCount - 1) * 0.013f;
        return height;
    }

    protected bool OnSelect()
    {
        Mission mission = MissionManager.Instance.GetMission(MissionID);

        if (IsUnlocked && mission != null)
        {
            if (mission.IsTutorial)
            {
                BombBinder.ShowTutorialDetail(MissionID, Selectable);
            }
            else
            {
                BombBinder.ShowMissionDetail(MissionID, Selectable);
            }
        }

        return false;
    }

    /// <summary>
    /// Advances the shared counter and wraps it at the first strip's variant count, so 3 variants
    /// give 1, 2, 0, 1 and so on, with 1 as the first value.
    /// </summary>
    protected int GetNextRedacted()
    {
        currentRedactedMaterial++;

        if (currentRedactedMaterial >= RedactedStrips[0].Strips.Length)
        {
            currentRedactedMaterial = 0;
        }

        return currentRedactedMaterial;
    }

    /// <summary>
    /// Activates only the chosen variant in the strip and hides the others.
    /// </summary>
    protected void ShowRedacted(RedactedStrip strip, int index)
    {
        for (int i = 0; i < strip.Strips.Length; i++)
        {
            strip.Strips[i].SetActive(i == index);
        }
    }
}
