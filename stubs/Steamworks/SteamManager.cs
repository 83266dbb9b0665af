// Stand-in for the SteamManager script of Steamworks.NET (not available here): it starts the
// (stand-in) Steam client, keeps itself across levels on a GameObject named SteamManager, and runs
// Steam's callbacks each frame.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	static SteamManager instance;
	bool initialized;

	public static bool Initialized
	{
		get { return instance != null && instance.initialized; }
	}

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		// Unlike Steamworks.NET's, it never relaunches the game through Steam or quits.
		initialized = Steamworks.SteamAPI.Init();
	}

	void OnDestroy()
	{
		if (instance != this)
			return;
		instance = null;
		if (initialized)
			Steamworks.SteamAPI.Shutdown();
	}

	void Update()
	{
		if (initialized)
			Steamworks.SteamAPI.RunCallbacks();
	}
}
