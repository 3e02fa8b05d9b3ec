using UnityEngine;

/// <summary>
/// The analytics service's project id, an asset loaded from Resources "Analytics/AnalyticsProjectID".
/// </summary>
public class AnalyticsProjectID : ScriptableObject
{
    public string ProjectID;
}
