/*
 * Plays the free-play result page for an exploded bomb as a timed coroutine: the remaining-time
 * and cause texts are filled from the current record, then after a delay the stamp appears with
 * sound and an interaction punch, and each title and value is typed out in turn with its own
 * pause. ImmediatelyShow skips the sequence and reveals the stamp and all four texts at once.
 */
using Assets.Scripts.Records;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using log4net;
using Assets.Scripts.Missions;
using Assets.Scripts.Props;

public class ResultFreeplayExplodedPage : ResultFreeplayPage
{
    protected static ILog logger = LogManager.GetLogger(typeof(ResultFreeplayExplodedPage));

    public TypewrittenText RemainingTimeTitle;
    public float AfterRemainingTimeTitlePause;
    public TypewrittenText RemainingTime;
    public float AfterRemainingTimePause;
    public TypewrittenText CauseOfExplosionTitle;
    public float AfterCauseOfExplosionTitlePause;
    public TypewrittenText CauseOfExplosion;

    protected override IEnumerator DisplayCoroutine()
    {
        var record = RecordManager.Instance.GetCurrentRecord();

        var remainingTime = TimeSpan.FromSeconds(record.TimeRemaining);
        // Minutes use the whole total, so 125.7 seconds becomes 2 minutes and 5 seconds, shown as
        // "2:05".
        RemainingTime.FullText = string.Format("{0}:{1:00}", (int)remainingTime.TotalMinutes, remainingTime.Seconds);

        var causeText = string.Empty;
        switch (record.Result)
        {
            // Defused leaves the cause text empty.
            case GameResultEnum.Defused:
                break;
            case GameResultEnum.ExplodedDueToTime:
                causeText = "Time Ran Out";
                break;
            case GameResultEnum.ExplodedDueToStrikes:
                // The last recorded strike is taken as the one that set off the bomb; its module
                // type is mapped to a display name, falling back to the raw type with a logged
                // error when no mapping exists.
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

                causeText = message == null ? componentName : message;
                break;
        }
        CauseOfExplosion.FullText = causeText;

        //delay
        yield return new WaitForSeconds(InitialDelay);

        //stamp
        Stamp.SetActive(true);
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("Stamp", Stamp.transform);
        KTInputManager.Instance.AddInteractionPunch(Stamp.transform.position, 1f, 0.75f, 0.3f);

        yield return new WaitForSeconds(AfterStampPause);

        //remaining time
        var delay = RemainingTimeTitle.TypeText(0);
        // TypeText returns how long typing takes, so each wait covers the typing plus its own
        // pause.
        yield return new WaitForSeconds(delay + AfterRemainingTimeTitlePause);
        delay = RemainingTime.TypeText(0);
        yield return new WaitForSeconds(delay + AfterRemainingTimePause);

        //cause
        delay = CauseOfExplosionTitle.TypeText(0);
        yield return new WaitForSeconds(delay + AfterCauseOfExplosionTitlePause);
        delay = CauseOfExplosion.TypeText(0);
        yield return new WaitForSeconds(delay);

        displayRoutine = null;
    }

    protected override void ImmediatelyShow()
    {
        //stamp
        Stamp.SetActive(true);

        RemainingTimeTitle.ImmediatelyShowText();
        RemainingTime.ImmediatelyShowText();
        CauseOfExplosionTitle.ImmediatelyShowText();
        CauseOfExplosion.ImmediatelyShowText();
    }
}
