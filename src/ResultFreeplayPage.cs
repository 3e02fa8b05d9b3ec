/*
 * Fills the shared result page, after the base setup, with free-play settings from the current
 * record: title, starting time, module count and needy and hardcore labels.
 */
using System;
using TMPro;
using UnityEngine;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Missions.Problems;

public abstract class ResultFreeplayPage : ResultPage
{
	public TextMeshPro FreeplayTime;
	public TextMeshPro FreeplayModules;
	public TextMeshPro FreeplayNeedy;
	public TextMeshPro FreeplayHardcore;

	public override void ShowResultsPage (OnDismissEvent onDismiss)
	{
		base.ShowResultsPage (onDismiss);

		var record = RecordManager.Instance.GetCurrentRecord();

		MissionName.Text = "Free Play";

		var initialTimer = TimeSpan.FromSeconds(record.FreeplaySettings.Time);
		// For example, 300 seconds shows as "5:00".
		FreeplayTime.text = string.Format("{0}:{1:00}", (int)initialTimer.TotalMinutes, initialTimer.Seconds);

		var initialModuleCount = record.FreeplaySettings.ModuleCount;
		// Only a count of exactly 1 reads "Module"; any other count, including 0, uses "Modules".
		FreeplayModules.text = string.Format("{0} {1}", initialModuleCount, initialModuleCount == 1 ? "Module" : "Modules");

		const string needyOn = "Needy: ON";
		const string needyOff = "Needy: OFF";
		const string hardcoreOn = "Hardcore: ON";
		const string hardcoreOff = "Hardcore: OFF";

		FreeplayNeedy.text = record.FreeplaySettings.HasNeedy ? needyOn : needyOff;
		FreeplayHardcore.text = record.FreeplaySettings.IsHardCore ? hardcoreOn : hardcoreOff;
	}
}
