/*
 * A left mouse click logs a message, hooks RecenteredPose on OVRManager.display when StuffToMove
 * is set, and asks the VR device to recenter the game camera; the handler then detaches
 * StuffToMove from its parent.
 */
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
			// Subscribed once however many taps; OnDestroy unsubscribes.
			OVRManager.display.RecenteredPose -= display_RecenteredPose;
			OVRManager.display.RecenteredPose += display_RecenteredPose;
		}

		AbstractVRDevice.Instance.RecenterGameCamera();
	}


	void OnDestroy()
	{
		OVRManager.display.RecenteredPose -= display_RecenteredPose;
	}

	void display_RecenteredPose()
	{
		StuffToMove.transform.parent = null;
	}
}
