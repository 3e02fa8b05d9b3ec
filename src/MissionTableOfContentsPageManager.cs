/*
 * Builds all table-of-contents pages once by chaining each page's PopulatePage result into the
 * next, keeping them as inactive children of this object. The metadata is either a copy of the
 * mission database's table of contents or a fixed single section for the conference demo setting.
 * ShowPage activates one page at a time and rebuilds everything if that setting changed since the
 * pages were made. The starting page index comes from SetupState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;
using log4net;
using Assets.Scripts;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;

public class MissionTableOfContentsPageManager : MonoBehaviour
{
	public MissionTableOfContentsPage PagePrefab;

	protected static ILog logger = LogManager.GetLogger(typeof(MissionTableOfContentsPageManager));

	[HideInInspector]
	public BombBinder BombBinder;
	protected List<MissionTableOfContentsPage> pages;
	protected int currentPage;

	protected Assets.Scripts.BombBinder.TableOfContentsMetaData tocData;
	protected Assets.Scripts.Settings.DemoSettings.CustomTableOfContents currentCustomToC;

	/// <summary>
	/// Guards Init so metadata and pages are built once even when Init is called both externally
	/// and from Awake.
	/// </summary>
	protected bool inited = false;

	public void Init()
	{
		if (!inited)
		{
			inited = true;
			SetupTableOfContentsMetaData();
		}
	}

	protected void Awake() { Init(); }

	private void SetupTableOfContentsMetaData()
	{
		switch (DemoManager.Instance.Settings.CustomToC)
		{
			case Assets.Scripts.Settings.DemoSettings.CustomTableOfContents.Conference:
				CreateConferenceDemoToCMetaData(DemoManager.Instance.Settings.ConferenceToCSectionName);
				break;
			case Assets.Scripts.Settings.DemoSettings.CustomTableOfContents.None:
			default:
				CreateDefaultToCMetaData();
				break;
		}
		// The restored index is clamped in CreatePages once the page count is known.
		currentPage = SetupState.LastBombBinderTOCPage;
		currentCustomToC = DemoManager.Instance.Settings.CustomToC;
		CreatePages(tocData);
	}

	protected void CreateDefaultToCMetaData()
	{
		tocData = MissionManager.Instance.MissionDB.TableOfContents.Copy();
	}

	protected void CreateConferenceDemoToCMetaData(string title)
	{
		tocData = new TableOfContentsMetaData();
		tocData.AddSection
		(
			title, new List<string>()
			{
				"firsttime", "onestepup", "giantleap", "fiendish", "onewitheverything"
			},
			addUnlockArrow: false
		);
		// Unlocking the section makes every listed mission entry selectable.
		tocData.Sections[0].IsUnlocked = true;
	}

	protected void CreatePages(Assets.Scripts.BombBinder.TableOfContentsMetaData tocData)
	{
		UnityEngine.Random.seed = 33;

		pages = new List<MissionTableOfContentsPage>();

		var sectionMetaData = tocData.Sections[0];
		var missionID = sectionMetaData.MissionIDs[0];
		// Ends when PopulatePage returns null out values, meaning everything left fit on that
		// page. Example: if each page holds 12 entries, 30 missions give pages starting at
		// missions 1, 13 and 25.
		while (sectionMetaData != null && missionID != null)
		{
			//make page from metadata
			var page = Instantiate(PagePrefab, Vector3.zero, Quaternion.identity) as MissionTableOfContentsPage;
			page.transform.parent = transform;
			page.transform.localPosition = Vector3.zero;
			page.transform.localRotation = Quaternion.identity;
			page.transform.localScale = Vector3.one;

			page.PageManager = this;
			page.PopulatePage(tocData, sectionMetaData, missionID, out sectionMetaData, out missionID);

			// Pages start hidden; ShowPage activates one.
			page.gameObject.SetActive(false);

			pages.Add(page);
		}
		currentPage = Mathf.Clamp(currentPage, 0, pages.Count - 1);
		ShowPage(currentPage, playSound: false);
	}

	public void RefreshEntries()
	{
		foreach (var page in pages)
		{
			page.RefreshCompletionOfEntries();
		}
	}

	public void ShowLastViewedPage()
	{
		ShowPage(currentPage, playSound: false);
	}


	public int GetCurrentPage()
	{
		return currentPage;
	}

	public void ShowPage(int pageNum, bool playSound = true)
	{
		// The setting can change while pages exist, so the old pages are destroyed, rebuilt, and
		// the requested index is replaced by 0.
		if (DemoManager.Instance.Settings.CustomToC != currentCustomToC)
		{
			logger.Debug("Custom ToC contents changed, rebuilding.");
			foreach (var page in pages)
				Destroy(page.gameObject);
			SetupTableOfContentsMetaData();
			pageNum = currentPage = 0;
		}
		logger.DebugFormat("Showing ToC page {0}.", pageNum);

		for (int i = 0; i < pages.Count; i++)
		{
			// Only the visible page wires its selectables into the binder.
			pages[i].gameObject.SetActive(i == pageNum);
			if (i == pageNum)
				pages[i].SetupSelectable();
		}

		if (playSound)
			MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", transform);
	}

	//menu commands
	public void ShowNextPage()
	{
		// The index is raised without a bounds check; the Next button is only shown when a later
		// page exists. Focus then goes to Next if visible, else Previous.
		currentPage++;
		ShowPage(currentPage);

		if (pages[currentPage].NextButton.activeSelf)
		{
			KTInputManager.Instance.Select(pages[currentPage].NextButton.GetComponent<Selectable>());
		}
		else if (pages[currentPage].PreviousButton.activeSelf)
		{
			KTInputManager.Instance.Select(pages[currentPage].PreviousButton.GetComponent<Selectable>());
		}
		else
		{
			logger.Error("Both next and previous buttons on new page are inactive!");
		}
	}

	public void ShowPreviousPage()
	{
		currentPage--;
		ShowPage(currentPage);

		if (pages[currentPage].PreviousButton.activeSelf)
		{
			KTInputManager.Instance.Select(pages[currentPage].PreviousButton.GetComponent<Selectable>());
		}
		else if (pages[currentPage].NextButton.activeSelf)
		{
			KTInputManager.Instance.Select(pages[currentPage].NextButton.GetComponent<Selectable>());
		}
		else
		{
			logger.Error("Both next and previous buttons on new page are inactive!");
		}
	}

	/// <summary>
	/// Returns the first page's match in page order, or null when no page holds the mission.
	/// </summary>
	public MissionTableOfContentsMissionEntry GetEntry(string missionID)
	{
		MissionTableOfContentsMissionEntry entry = null;
		foreach (var page in pages)
		{
			entry = page.GetEntry(missionID);
			if (entry != null) break;
		}
		return entry;
	}
}
