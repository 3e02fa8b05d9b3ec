using UnityEngine;
using Assets.Scripts.Logging;

public class TestLogger : MonoBehaviour {

	public TestLogger()
	{
	}

	// Use this for initialization
	void Awake () 
	{
		// Awake, so logging is configured before other scripts call Start.
		LogMan.SetupLogging("logConfig.xml");
	}
}
