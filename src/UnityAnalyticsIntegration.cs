/*
 * Starts the analytics SDK from a project ID resource and sends a build-info event, then reports a
 * gameOver event for each finished game.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Records;
using UnityEngine.Cloud.Analytics;

#pragma warning disable 109

public class UnityAnalyticsIntegration : MonoBehaviour
{
    public static UnityAnalyticsIntegration Instance;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(UnityAnalyticsIntegration));

    private void Awake()
    {
        // Awake stores the latest instance globally and keeps it alive across scene loads.
        Instance = this;
        DontDestroyOnLoad(transform.gameObject);
    }

    private void Start()
    {
        // Resources.Load returns null when no asset of this type exists at the path, so analytics
        // stays unstarted.
        AnalyticsProjectID id = Resources.Load<AnalyticsProjectID>("Analytics/AnalyticsProjectID");

        if (id != null)
        {
            Debug.Log("Starting analytics with project ID " + id.ProjectID);

            UnityAnalytics.StartSDK(id.ProjectID);
            UnityAnalytics.CustomEvent("buildInfo", new Dictionary<string, object>() {
                { "version", BuildInfoManager.Instance.BuildInfo.Version },
                { "platform", SystemInfo.operatingSystem },
                { "identifier", SystemInfo.deviceUniqueIdentifier }
            });
        }
        else
        {
            logger.Warn("Unable to load analytics project ID");
        }   
    }

    public void OnEndGameEvent(GameRecord record)
    {
        // Results other than the two explosion cases are reported with cause N/A.
        string cause = "N/A";

        if (record.Result == GameResultEnum.ExplodedDueToStrikes)
        {
            // Uses the module type of the final strike; the Strikes array must hold at least one
            // entry here.
            cause = record.Strikes[record.Strikes.Length - 1].ModuleType;
        }
        else if (record.Result == GameResultEnum.ExplodedDueToTime)
        {
            cause = "Time";
        }

        UnityAnalytics.CustomEvent("gameOver", new Dictionary<string, object>() {
            { "mission", record.MissionID },
            { "result", record.Result.ToString() },
            { "cause", cause },
            { "remaining", record.TimeRemaining }
        });
    }
}
