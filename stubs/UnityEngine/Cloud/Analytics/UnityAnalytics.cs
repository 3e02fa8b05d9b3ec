// Stand-in for the engine's cloud analytics service (UnityEngine.Cloud.Analytics): events are recorded in Events and logged, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Cloud.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized,
		AnalyticsDisabled,
		TooManyItems,
		SizeLimitReached,
		TooManyRequests,
		InvalidData,
		UnsupportedPlatform,
	}

	/// <summary>One recorded custom event (stand-in only).</summary>
	public sealed class AnalyticsEvent
	{
		public AnalyticsEvent(string name, Dictionary<string, object> data)
		{
			Name = name;
			Data = data;
		}

		public string Name { get; private set; }
		public Dictionary<string, object> Data { get; private set; }
	}

	public static class UnityAnalytics
	{
		static readonly List<AnalyticsEvent> events = new List<AnalyticsEvent>();

		static UnityAnalytics()
		{
			EngineHost.ResetPhase += Reset;
		}

		/// <summary>The project id given to StartSDK, or null before it (stand-in only).</summary>
		public static string ProjectId { get; private set; }

		/// <summary>The custom events sent since the start or the last EngineHost.Reset (stand-in only).</summary>
		public static IList<AnalyticsEvent> Events { get { return events.AsReadOnly(); } }

		public static AnalyticsResult StartSDK(string appId)
		{
			ProjectId = appId;
			Debug.Log("Analytics started with project " + appId);
			return AnalyticsResult.Ok;
		}

		/// <summary>Records the event (a copy of its data); events before StartSDK are refused.</summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (ProjectId == null) return AnalyticsResult.NotInitialized;
			Dictionary<string, object> data = eventData == null
				? new Dictionary<string, object>()
				: new Dictionary<string, object>(eventData);
			events.Add(new AnalyticsEvent(customEventName, data));
			Debug.Log("Analytics event " + customEventName + ": {"
				+ string.Join(", ", data.Select(p => p.Key + "=" + p.Value).ToArray()) + "}");
			return AnalyticsResult.Ok;
		}

		static void Reset()
		{
			events.Clear();
			ProjectId = null;
		}
	}
}
