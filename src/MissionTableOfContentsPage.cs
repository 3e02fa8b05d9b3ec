/*
 * Builds one page of the binder's mission table of contents by stacking section headers and
 * mission entries downward under EntryParent until an entry would fall below BottomMargin, then
 * returns where the next page must resume. The page manager calls PopulatePage once per page,
 * feeding each page's out values into the next call, and calls SetupSelectable when the page is
 * shown. Next and Previous presses are routed back to the manager, which owns the page list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;

public class MissionTableOfContentsPage : MonoBehaviour
{
	public MissionTableOfContentsHeaderEntry HeaderEntryPrefab;
	public MissionTableOfContentsMissionEntry MissionEntryPrefab;

	public GameObject EntryParent;

	/// <summary>
	/// Both values are in EntryParent local space, where entries are placed from y 0 downward;
	/// BottomMargin is the lowest y an entry may reach.
	/// </summary>
	public float SectionPadding;
	public float BottomMargin;

	public GameObject ContinuedText;
	public GameObject NextButton;
	public GameObject PreviousButton;

	public List<MissionTableOfContentsMissionEntry> Entries { get; protected set; }
	public Selectable Selectable { get; protected set; }

	public MissionTableOfContentsPageManager PageManager;

	public virtual void Awake()
	{
		Entries = new List<MissionTableOfContentsMissionEntry>();
		Selectable = GetComponent<Selectable>();
		NextButton.GetComponent<Selectable>().OnInteract += ShowNextPage;
		PreviousButton.GetComponent<Selectable>().OnInteract += ShowPreviousPage;
	}

	/// <summary>
	/// Skips every section before startingSection and every mission before startingMissionID, then
	/// lays out everything after. The out values stay null when all remaining missions fit;
	/// otherwise they name the mission that overflowed and its section. Example: a section holding
	/// a, b, c where c overflows shows a and b and returns c.
	/// </summary>
	public void PopulatePage(TableOfContentsMetaData tocData, SectionMetaData startingSection, string startingMissionID, out SectionMetaData nextStartingSection, out string nextStartingMissionID)
	{
		bool startedSection = false;
		bool startedMission = false;
		nextStartingSection = null;
		nextStartingMissionID = null;

		Vector3 entryPos = Vector3.zero;
		foreach (SectionMetaData sectionMetaData in tocData.Sections)
		{
			if (nextStartingMissionID != null || nextStartingMissionID != null)
				break;

			if (startedSection || sectionMetaData == startingSection)
			{
				startedSection = true;
				//insert section
				var headerEntry = Instantiate(HeaderEntryPrefab, Vector3.zero, Quaternion.identity) as MissionTableOfContentsHeaderEntry;
				headerEntry.transform.parent = EntryParent.transform;
				headerEntry.transform.localPosition = entryPos;
				headerEntry.transform.localRotation = Quaternion.identity;
				headerEntry.transform.localScale = Vector3.one;
				// True when the page resumes mid-section, so the header reads as a continuation
				// without its title.
				bool firstSectionOnANewPage = !startedMission && sectionMetaData.MissionIDs[0] != startingMissionID;
				headerEntry.Setup(string.Format(firstSectionOnANewPage ? "Section {0} (con't)" : "Section {0}: {1}", sectionMetaData.SectionNum, sectionMetaData.Title));
				entryPos.y -= headerEntry.GetHeight();

				// Stays true until one of this section's missions is kept, so a header left alone
				// at the bottom is removed on overflow.
				bool canRemoveEntry = true;
				// Counts every mission in the section, skipped ones included, so numbers keep
				// their place in the section when a page starts mid-section.
				int missionNum = 0;

				//insert missions
				foreach (string missionID in sectionMetaData.MissionIDs)
				{
					missionNum++;
					// Don't display the mission until we hit our starting point if there is a starting point...
					if (startedMission || missionID == startingMissionID)
					{
						startedMission = true;
						//insert missions
						var entry = Instantiate(MissionEntryPrefab, Vector3.zero, Quaternion.identity) as MissionTableOfContentsMissionEntry;
						entry.transform.parent = EntryParent.transform;
						entry.transform.localPosition = entryPos;
						entry.transform.localRotation = Quaternion.identity;
						entry.transform.localScale = Vector3.one;
						entry.BombBinder = PageManager.BombBinder;
						var mission = MissionManager.Instance.GetMission(missionID);
						entry.Setup(sectionMetaData.SectionNum, missionNum, mission != null ? mission.DisplayName : string.Format("<Mission {0} not found>", missionID), missionID, sectionMetaData.IsUnlocked || (mission != null && mission.IsDebugMission), ProgressionManager.Instance.HasBeatenMission(missionID));
						entryPos.y -= entry.GetHeight();

						// The check runs after subtracting the entry's height, so the entry that
						// crosses BottomMargin is the one removed and deferred.
						if (entryPos.y < BottomMargin)
						{
							//RUNOUT
							Destroy(entry.gameObject);

							if (canRemoveEntry)
								Destroy(headerEntry.gameObject);

							nextStartingMissionID = missionID; //next time we should start with us
							nextStartingSection = sectionMetaData;

							break; //break out of the mission loop
						}

						Entries.Add(entry);
						canRemoveEntry = false;
					}
				}

				entryPos.y -= SectionPadding;
			}
		}

		// A page is first only if it starts at the first mission of the first section, and last
		// when nothing was deferred.
		bool isFirstPage = (startingSection == tocData.Sections[0] && startingMissionID == tocData.Sections[0].MissionIDs[0]);
		bool isLastPage = (nextStartingMissionID == null && nextStartingSection == null);
		ContinuedText.gameObject.SetActive(false);

		ShowButtons(!isFirstPage, !isLastPage);
	}

	public void RefreshCompletionOfEntries()
	{
		foreach (MissionTableOfContentsMissionEntry entry in Entries)
		{
			bool beaten = ProgressionManager.Instance.HasBeatenMission(entry.MissionID);

			entry.UpdateState(beaten);
		}
	}

	protected void ShowButtons(bool previous, bool next)
	{
		PreviousButton.SetActive(previous);
		NextButton.SetActive(next);

		if (!next && previous)
		{
			var pos = PreviousButton.transform.localPosition;
			pos.x = 0;
			PreviousButton.transform.localPosition = pos;
		}
		if (!previous && next)
		{
			var pos = NextButton.transform.localPosition;
			pos.x = 0;
			NextButton.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Makes this page the binder's only child, then fills a grid three cells wide: each unlocked
	/// entry sits in the middle of its own row with null cells beside it, and a final row holds
	/// Previous, Next and an empty cell. Example: two unlocked entries give (2 + 1) * 3 = 9 cells,
	/// entries at 1 and 4, buttons or nulls at 6 and 7.
	/// </summary>
	public void SetupSelectable()
	{
		PageManager.BombBinder.Selectable.Children = new Selectable[1];
		PageManager.BombBinder.Selectable.Children[0] = Selectable;
		PageManager.BombBinder.Selectable.LastSelectedChild = Selectable;
		Selectable.Parent = PageManager.BombBinder.Selectable;

		//We have one row per unlocked entry, plus one row for the backwards and forwards arrows
		int numEntries = 0;
		foreach (var entry in Entries)
		{
			if (entry.IsUnlocked)
				numEntries++;
		}
		Selectable.Children = new Selectable[(numEntries + 1) * 3];
		Selectable.ChildRowLength = 3;
		int childIndex = 0;
		for (int i = 0; i < Entries.Count; i++)
		{
			if (Entries[i].IsUnlocked)
			{
				Selectable.Children[childIndex++] = null;
				Selectable.Children[childIndex++] = Entries[i].Selectable;
				Selectable.Children[childIndex++] = null;
				Entries[i].Selectable.Parent = Selectable;
				Entries[i].Selectable.ChildRowLength = 1;
				Entries[i].Selectable.Init();
			}
		}

		if (PreviousButton.activeSelf)
			Selectable.Children[childIndex++] = PreviousButton.GetComponent<Selectable>();
		else
			Selectable.Children[childIndex++] = null;

		if (NextButton.activeSelf)
			Selectable.Children[childIndex++] = NextButton.GetComponent<Selectable>();
		else
			Selectable.Children[childIndex++] = null;

		Selectable.Children[childIndex++] = null;

		Selectable.Init();
		Selectable.OnDrillTo();
	}

	public MissionTableOfContentsMissionEntry GetEntry(string missionID)
	{
		foreach (MissionTableOfContentsMissionEntry entry in Entries)
		{
			if (entry.MissionID.Equals(missionID))
			{
				return entry;
			}
		}
		return null;
	}

	public bool ShowNextPage()
	{
		PageManager.ShowNextPage();
		return false;
	}

	public bool ShowPreviousPage()
	{
		PageManager.ShowPreviousPage();
		return false;
	}

	/// <summary>
	/// Draws a short red line at BottomMargin along EntryParent's up axis so the cutoff is visible
	/// in the editor.
	/// </summary>
	public void OnDrawGizmosSelected()
	{
		var p1 = EntryParent.transform.position;
		p1 += EntryParent.transform.up * BottomMargin;

		var p2 = p1 + EntryParent.transform.right * 0.2f;

		Gizmos.color = Color.red;
		Gizmos.DrawLine(p1, p2);
	}
}
