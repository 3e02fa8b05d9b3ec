/*
 * Plays the result page for a defused freeplay bomb. After the initial delay, the stamp lands with
 * a sound and an interaction punch, then the remaining-time title and the formatted time type out
 * in turn. Unlike the mission pages, it sets no mission name and checks no best record.
 * ImmediatelyShow puts up the stamp and both texts at once.
 */
using System.Collections;
using Assets.Scripts.Records;
using UnityEngine;
using DarkTonic.MasterAudio;

public class ResultFreeplayDefusedPage : ResultFreeplayPage
{
	public TypewrittenText RemainingTimeTitle;

	public float AfterRemainingTimeTitlePause;

	public TypewrittenText RemainingTime;

	protected override IEnumerator DisplayCoroutine()
	{
		GameRecord record = RecordManager.Instance.GetCurrentRecord();

		var remainingTime = System.TimeSpan.FromSeconds(record.TimeRemaining);
		// Uses the same m:ss format as the mission pages; Seconds truncates, so 59.9 s gives
		// "0:59".
		RemainingTime.FullText = string.Format("{0}:{1:00}", (int)remainingTime.TotalMinutes, remainingTime.Seconds);

		yield return new WaitForSeconds(InitialDelay);

		Stamp.SetActive(true);
		MasterAudio.PlaySound3DAtTransformAndForget("Stamp", Stamp.transform);
		KTInputManager.Instance.AddInteractionPunch(Stamp.transform.position, 1f, 0.75f, 0.3f);

		yield return new WaitForSeconds(AfterStampPause);

		var delay = RemainingTimeTitle.TypeText();
		yield return new WaitForSeconds(delay + AfterRemainingTimeTitlePause);

		delay = RemainingTime.TypeText();
		yield return new WaitForSeconds(delay);

		displayRoutine = null;
	}

	protected override void ImmediatelyShow()
	{
		Stamp.SetActive(true);
		RemainingTimeTitle.ImmediatelyShowText();
		RemainingTime.ImmediatelyShowText();
	}
}
