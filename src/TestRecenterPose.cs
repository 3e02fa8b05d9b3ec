using UnityEngine;
using Assets.Scripts.VR;


public class TestRecenterPose : MonoBehaviour
{

	public GameObject StuffToMove;

	// Update is called once per frame
	void Update()
	{
		if (Input.GetMouseButtonDown(0)) {
			RecenterTest();
		}
	}

	protected void RecenterTest()
	{
		Debug.Log("Tap!");
		if (StuffToMove != null)
		{
			// Subscribes on every tap without unsubscribing, so the handler can run more than once
			// per recenter after repeated taps.
			OVRManager.display.RecenteredPose += display_RecenteredPose;
		}

		AbstractVRDevice.Instance.RecenterGameCamera();
	}


	void display_RecenteredPose()
	{
		// Detaches the object so the recenter does not carry it along.
		StuffToMove.transform.parent = null;
	}
}
