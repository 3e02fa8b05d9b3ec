/*
 * Plays the result page for an exploded mission. The stamp lands with a sound and an interaction
 * punch, then the remaining time and the cause of explosion type out one after another, each
 * followed by its configured pause. The cause text is worked out from the current record before
 * the first delay. ImmediatelyShow shows the stamp and all four texts without waiting.
 */
using System.Collections;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using log4net;
using UnityEngine;
using DarkTonic.MasterAudio;

public class ResultExplodedPage : ResultMissionPage
{
	protected static ILog logger = LogManager.GetLogger(typeof(ResultExplodedPage));

	public TypewrittenText RemainingTimeTitle;

	public float AfterRemainingTimeTitlePause;

	public TypewrittenText RemainingTime;

	public float AfterRemainingTimePause;

	public TypewrittenText CauseOfExplosionTitle;

	public float AfterCauseOfExplosionTitlePause;

	public TypewrittenText CauseOfExplosion;

	/// <summary>
	/// The ContextMenu attribute lists this call in the component's context menu in the Unity
	/// editor; the override only forwards to the base.
	/// </summary>
	[ContextMenu("Show Results Page")]
	public override void DebugShowResultsPage()
	{
		base.DebugShowResultsPage();
	}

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
		RemainingTime.FullText = string.Format("{0}:{1:00}", (int)remainingTime.TotalMinutes, remainingTime.Seconds);

		// Stays empty for any result other than the two explosion cases below, so the cause line
		// then types nothing.
		string causeText = string.Empty;
		switch (record.Result)
		{
		case GameResultEnum.ExplodedDueToTime:
			causeText = "Time Ran Out";
			break;

		case GameResultEnum.ExplodedDueToStrikes:
			// The cause is taken from the module type of the record's last strike.
			var componentName = record.Strikes[record.Strikes.Length - 1].ModuleType;

			string message = null;
			if (ModuleNameMapping.ContainsKey(componentName))
			{
				message = ModuleNameMapping[componentName];
			}
			else
			{
				logger.ErrorFormat("Trying to write cause of explosion for {0} but there is no value for this key in the ModuleNameMapping.", componentName);
			}

			// Falls back to the raw module type, already logged as an error above, when the
			// mapping has no entry for it.
			causeText = message == null ? componentName : message;
			break;
		}

		CauseOfExplosion.FullText = causeText;

		yield return new WaitForSeconds(InitialDelay);

		Stamp.SetActive(true);
		MasterAudio.PlaySound3DAtTransformAndForget("Stamp", Stamp.transform);
		KTInputManager.Instance.AddInteractionPunch(Stamp.transform.position, 1f, 0.75f, 0.3f);

		yield return new WaitForSeconds(AfterStampPause);

		var delay = RemainingTimeTitle.TypeText();
		yield return new WaitForSeconds(delay + AfterRemainingTimeTitlePause);

		delay = RemainingTime.TypeText();
		yield return new WaitForSeconds(delay + AfterRemainingTimePause);

		delay = CauseOfExplosionTitle.TypeText();
		yield return new WaitForSeconds(delay + AfterCauseOfExplosionTitlePause);

		delay = CauseOfExplosion.TypeText();
		yield return new WaitForSeconds(delay);

		// Cleared only after the cause line has finished typing.
		displayRoutine = null;
	}

	protected override void ImmediatelyShow()
	{
		Stamp.SetActive(true);
		RemainingTimeTitle.ImmediatelyShowText();
		RemainingTime.ImmediatelyShowText();
		CauseOfExplosionTitle.ImmediatelyShowText();
		CauseOfExplosion.ImmediatelyShowText();
	}
}
