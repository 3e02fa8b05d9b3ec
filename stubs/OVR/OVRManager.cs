// Stand-in for the Oculus headset library (OVRManager, OVRDisplay): no headset unless GAME_HMD_PRESENT=1 or HmdPresentOverride.
using System;
using UnityEngine;

public class OVRManager : MonoBehaviour
{
	static OVRDisplay s_display = new OVRDisplay();

	static OVRManager()
	{
		EngineHost.ResetPhase += Reset;
	}

	/// <summary>The manager component in the scene, if any.</summary>
	public static OVRManager instance { get; private set; }

	/// <summary>The headset's display; there is always one to subscribe to, as with the real library.</summary>
	public static OVRDisplay display { get { return s_display; } }

	/// <summary>Stand-in only: when set, decides isHmdPresent instead of GAME_HMD_PRESENT.</summary>
	public static bool? HmdPresentOverride { get; set; }

	public static bool isHmdPresent
	{
		get
		{
			if (HmdPresentOverride.HasValue) return HmdPresentOverride.Value;
			return Environment.GetEnvironmentVariable("GAME_HMD_PRESENT") == "1";
		}
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	static void Reset()
	{
		instance = null;
		s_display = new OVRDisplay();
		HmdPresentOverride = null;
	}
}

public class OVRDisplay
{
	/// <summary>Raised after RecenterPose.</summary>
	public event Action RecenteredPose;

	/// <summary>How many times the pose was recentered (stand-in only).</summary>
	public int RecenterCount { get; private set; }

	public bool isPresent { get { return OVRManager.isHmdPresent; } }

	public void RecenterPose()
	{
		RecenterCount++;
		if (RecenteredPose != null) RecenteredPose();
	}
}
