/*
 * Fills the mission detail page from a Mission: the title, the description, the time limit, the
 * module and strike counts, and the best remaining time with a defused stamp. A null mission or a
 * tutorial leaves the page reset and titled as not found, and a tutorial also logs a warning. For
 * a non-tutorial mission, Start records the start, stores the mission ID, clears the freeplay
 * settings, saves the table-of-contents page and enters gameplay.
 */
using Assets.Scripts;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using System;

public class MissionDetailPage : DetailPage
{
    public TextMeshPro TextTime;
    public TextMeshPro TextModuleCount;
    public TextMeshPro TextStrikes;
    public TextMeshPro TextBestTime;
    public GameObject DefusedStamp;

    public override void SetMission(Mission mission, Selectable parent, int curTOCPage)
    {
        currentMission = mission;
        currentTOCPage = curTOCPage;
		
        if (currentMission != null)
        {
            if (!currentMission.IsTutorial)
            {
                TextTitle.Text = currentMission.DisplayName;
                TextDescription.text = currentMission.Description;
                TimeSpan tsTime = TimeSpan.FromSeconds(currentMission.GeneratorSetting.TimeLimit);
                // Shows whole total minutes and two-digit seconds: 330 seconds gives "5:30", and
                // 3725 seconds gives "62:05" because hours are not split out.
                TextTime.text = string.Format("{0}:{1:00}", (int)tsTime.TotalMinutes, tsTime.Seconds);
                int moduleCount = currentMission.GeneratorSetting.GetComponentCount();
                // Only a count of exactly one uses the singular, so 0 gives "0 Modules" and 1
                // gives "1 Module".
                TextModuleCount.text = string.Format("{0} {1}", moduleCount, moduleCount == 1 ? "Module" : "Modules");
                int strikeCount = currentMission.GeneratorSetting.NumStrikes;
                TextStrikes.text = string.Format("{0} {1}", strikeCount, strikeCount == 1 ? "Strike" : "Strikes");
                GameRecord bestRecord = RecordManager.Instance.GetBestRecordForMission(currentMission.ID);
                // The best-time line appears only when a record exists, and the stamp also depends
                // on the demo setting.
                if (bestRecord != null)
                {
                    TimeSpan span = TimeSpan.FromSeconds(bestRecord.TimeRemaining);
                    TextBestTime.gameObject.SetActive(true);
                    // Uses the same format as the time limit with a second line added, so 95.4
                    // seconds gives "1:35" and then "remaining".
                    TextBestTime.text = string.Format("{0}:{1:00}\nremaining", (int)span.TotalMinutes, span.Seconds);
                    if (!DemoManager.Instance.Settings.HideProgressionStamps)
                    {
                        DefusedStamp.SetActive(true);
                    }
                    else
                    {
                        DefusedStamp.SetActive(false);
                    }
                }
                else
                {
                    TextBestTime.gameObject.SetActive(false);
                    DefusedStamp.SetActive(false);
                }
            }
            else
            {
                logger.Warn("Tried to show a tutorial with the mission detail page. Use the tutorial page instead.");
                ResetText();
            }
        }
        else
        {
            ResetText();
        }

        SetupSelectable(parent);
    }

    /// <summary>
    /// Runs the base clear first and then overwrites the title with the not-found marker, blanks
    /// the other fields and hides the stamp. It does not change the best-time object's active
    /// state.
    /// </summary>
    protected override void ResetText()
    {
        base.ResetText();
        TextTitle.Text = "<MISSION NOT FOUND>";
        TextTime.text = string.Empty;
        TextModuleCount.text = string.Empty;
        TextStrikes.text = string.Empty;
        TextBestTime.text = string.Empty;
        DefusedStamp.SetActive(false);
    }

    protected override bool StartMission()
    {
        MasterAudio.PlaySound3DAtTransformAndForget("menubuttonpressed", transform);
        KTInputManager.Instance.AddInteractionPunch(StartButton.transform.position);
        if (currentMission != null)
        {
            if (currentMission.IsTutorial)
            {
                logger.Warn("Tried to launch a tutorial from the mission detail page. Use the tutorial page instead.");
            }

            // A tutorial gets only the warning above and never starts.
            if (currentMission != null && !currentMission.IsTutorial)
            {
                ProgressionManager.Instance.RecordStartedAGame();
                GameplayState.MissionToLoad = currentMission.ID;
                GameplayState.FreeplaySettings = null;
                SetupState.LastBombBinderTOCPage = currentTOCPage;
                // The static state above is assigned before the scene change is requested.
                SceneManager.Instance.EnterGameplayState(false);
            }
        }
        else
        {
            logger.Warn("Mission is null, cannot start!");
        }

        // Returns false whether or not a game was started.
        return false;
    }
}
