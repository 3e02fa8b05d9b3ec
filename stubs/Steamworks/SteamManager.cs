// Stand-in for the Steamworks.NET SteamManager component: signs in to the service stand-in in Awake and pumps its callbacks in Update.
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
	static SteamManager s_instance;
	bool m_bInitialized;

	/// <summary>True once a SteamManager's Awake ran and the service came up, until it is destroyed.</summary>
	public static bool Initialized
	{
		get { return s_instance != null && s_instance.m_bInitialized; }
	}

	void Awake()
	{
		if (s_instance != null)
		{
			// Only one manager per run, as the real component does.
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		m_bInitialized = SteamAPI.Init();
	}

	void OnDestroy()
	{
		if (s_instance != this) return;
		s_instance = null;
		if (m_bInitialized) SteamAPI.Shutdown();
		m_bInitialized = false;
	}

	void Update()
	{
		if (!m_bInitialized) return;
		SteamAPI.RunCallbacks();
	}
}
