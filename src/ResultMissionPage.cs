/*
 * Fills the shared result page with the mission's starting setup, found through the current
 * record's mission ID: time limit as minutes:seconds, module count and strike count.
 */
using System;
using TMPro;
using UnityEngine;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Missions.Problems;

public abstract class ResultMissionPage : ResultPage
{
	public TextMeshPro InitialTime;
	public TextMeshPro NumModules;
	public TextMeshPro NumStrikes;

	public override void ShowResultsPage (OnDismissEvent onDismiss)
	{
		base.ShowResultsPage (onDismiss);

		var record = RecordManager.Instance.GetCurrentRecord();
		var mission = MissionManager.Instance.GetMission(record.MissionID);

		var initialTimer = TimeSpan.FromSeconds(mission.GeneratorSetting.TimeLimit);
		InitialTime.text = string.Format("{0}:{1:00}", (int)initialTimer.TotalMinutes, initialTimer.Seconds);

		var initialModuleCount = mission.GeneratorSetting.GetComponentCount();
		NumModules.text = string.Format("{0} {1}", initialModuleCount, initialModuleCount == 1 ? "Module" : "Modules");

		var initialStrikeCount = mission.GeneratorSetting.NumStrikes;
		// Exactly 1 reads "1 Strike"; other counts such as 3 read "3 Strikes".
		NumStrikes.text = string.Format("{0} {1}", initialStrikeCount, initialStrikeCount == 1 ? "Strike" : "Strikes");
	}
}
