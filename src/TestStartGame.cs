using UnityEngine;

public class TestStartGame : MonoBehaviour {

	public TestStartGame()
	{
	}
	
	// Use this for initialization
	void Start () {
		// Jumps straight to loadingScene at startup.
		Application.LoadLevel("loadingScene");
	}
}
