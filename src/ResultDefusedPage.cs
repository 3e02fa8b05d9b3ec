/*
 * Plays the result page for a defused mission. The stamp lands with a sound and an interaction
 * punch, then the remaining-time title and the time type out in turn. For a best record, a star is
 * added to the time and a new-best line follows. ShowResultsPage fills in the mission name,
 * DisplayCoroutine paces the reveal with waits, and ImmediatelyShow puts up the same end state
 * without any delay.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;
using DarkTonic.MasterAudio;

public class ResultDefusedPage : ResultMissionPage
{
	public TypewrittenText RemainingTimeTitle;

	public float AfterRemainingTimeTitlePause;

	public TypewrittenText RemainingTime;

	public float AfterRemainingTimePause;

	public float AfterRemainingTimeStarPause;

	public TypewrittenText NewBestTime;

	/// <summary>
	/// Calls the base first, then looks up the current record's mission to put its display name on
	/// the page.
	/// </summary>
	public override void ShowResultsPage(ResultPage.OnDismissEvent onDismiss)
	{
		base.ShowResultsPage(onDismiss);

		GameRecord record = RecordManager.Instance.GetCurrentRecord();
		Mission mission = MissionManager.Instance.GetMission(record.MissionID);
		MissionName.Text = mission.DisplayName;
	}

	protected override IEnumerator DisplayCoroutine()
	{
		GameRecord record = RecordManager.Instance.GetCurrentRecord();

		var remainingTime = System.TimeSpan.FromSeconds(record.TimeRemaining);
		// Minutes are not wrapped into hours. For example, 125.7 s gives TotalMinutes 2.095, which
		// becomes "2", and Seconds 5, which becomes "05", so the text is "2:05"; 3725 s gives
		// "62:05".
		var remainingTimeText = string.Format("{0}:{1:00}", (int)remainingTime.TotalMinutes, remainingTime.Seconds);
		RemainingTime.FullText = remainingTimeText;

		yield return new WaitForSeconds(InitialDelay);

		Stamp.SetActive(true);
		MasterAudio.PlaySound3DAtTransformAndForget("Stamp", Stamp.transform);
		KTInputManager.Instance.AddInteractionPunch(Stamp.transform.position, 1f, 0.75f, 0.3f);

		yield return new WaitForSeconds(AfterStampPause);

		// TypeText returns how long the typing takes, so each wait lets the line finish before its
		// configured pause begins.
		var delay = RemainingTimeTitle.TypeText();
		yield return new WaitForSeconds(delay + AfterRemainingTimeTitlePause);

		delay = RemainingTime.TypeText();
		yield return new WaitForSeconds(delay);

		if (RecordManager.Instance.IsBestRecord(record))
		{
			yield return new WaitForSeconds(AfterRemainingTimePause);

			// The star is appended and shown at once with a sound rather than typed, because the
			// time has already been typed out.
			RemainingTime.FullText = remainingTimeText + '*';
			RemainingTime.ImmediatelyShowText();
			RemainingTime.PlaySound();

			yield return new WaitForSeconds(AfterRemainingTimeStarPause);

			delay = NewBestTime.TypeText();
			yield return new WaitForSeconds(delay);
		}

		displayRoutine = null;
	}

	protected override void ImmediatelyShow()
	{
		Stamp.SetActive(true);
		RemainingTimeTitle.ImmediatelyShowText();
		// As in the reveal, only a best record gets the star (which may already be on) and the
		// new-best line.
		if (RecordManager.Instance.IsBestRecord(RecordManager.Instance.GetCurrentRecord()))
		{
			// Trimming first leaves exactly one star: "2:05*" stays "2:05*" and "2:05" becomes
			// "2:05*".
			RemainingTime.FullText = RemainingTime.FullText.TrimEnd('*') + '*';
			NewBestTime.ImmediatelyShowText();
		}
		// Shown after the star is settled, so the displayed time includes it.
		RemainingTime.ImmediatelyShowText();
	}
}
