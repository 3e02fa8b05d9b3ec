/*
 * Left bumper shows SkySphere and hides SkySphereLite, right bumper does the reverse; if both are
 * pressed in one frame, left wins.
 */
using UnityEngine;

public class SkySphereTester : MonoBehaviour {

	public GameObject SkySphere;
	public GameObject SkySphereLite;

	private void Update () 
	{
		if (InControl.InputManager.ActiveDevice.LeftBumper.WasPressed) 
		{
			SkySphere.SetActive(true);
			SkySphereLite.SetActive(false);
		}
		else if (InControl.InputManager.ActiveDevice.RightBumper.WasPressed) 
		{
			SkySphere.SetActive(false);
			SkySphereLite.SetActive(true);
		}
	}
}
