// The host's build settings: the levels in build order, each with the builder that makes what
// its scene would hold for its jobs to start (the GameObjects, their components and inspector
// values). Art is blank: a texture or movie of a size or length only.
using UnityEngine;

public static partial class Levels
{
	public static void Register()
	{
		Engine.RegisterLevel("Logo", Logo);
		Engine.RegisterLevel("License", License);
		Engine.RegisterLevel("Language", Language);
		Engine.RegisterLevel("Menu", Menu);
		Engine.RegisterLevel("Lindisfarne", Lindisfarne);
		Engine.RegisterLevel("Lindisfarne_Church", Common);
		Engine.RegisterLevel("Village", Village);
		Engine.RegisterLevel("Village_ChiefsHut", Common);
		Engine.RegisterLevel("VillageNight", Common);
		Engine.RegisterLevel("VillageWinter", Common);
		Engine.RegisterLevel("English_Beach", Common);
		Engine.RegisterLevel("Prison_Break", Common);
		Engine.RegisterLevel("Dannevirke", Common);
		Engine.RegisterLevel("Sailing_Mini_Game", SailingMiniGame);
		Engine.RegisterLevel("Trading_Mini_Game", TradingMiniGame);
		Engine.RegisterLevel("Fighting_Mini_Game_Training_Tjorvi", FightingMiniGame);
		Engine.RegisterLevel("Fighting_Mini_Game_Training_Olaf", FightingMiniGame);
		Engine.RegisterLevel("Fighting_Mini_Game_Village", FightingMiniGame);
		Engine.RegisterLevel("Fighting_Mini_Game_Dannevirke", FightingMiniGame);
		Engine.RegisterLevel("Fighting_Mini_Game_Finale", FightingMiniGame);
		Engine.RegisterLevel("Ending_Chapter_1", Ending);
		Engine.RegisterLevel("Ending_Chapter_2", Ending);
		Engine.RegisterLevel("Ending_Chapter_3", Ending);
		Engine.RegisterLevel("Ending_Chapter_4", Ending);
		Engine.RegisterLevel("Ending_Aesir", Ending);
		Engine.RegisterLevel("Ending_Christianity", Ending);
		Engine.RegisterLevel("Credits", Credits);
		Engine.RegisterLevel("Sailing_Prototype", SailingPrototype);
	}

	// What every scene holds: the main controller and the camera rig.
	public static void Common()
	{
		new GameObject("MainController").AddComponent<MainController>();
		// The debug menu, opened by typing its code.
		new GameObject("DebugMenu").AddComponent<DebugMenu>();
		GameObject rig = new GameObject("CameraController");
		GameObject cam = new GameObject("PerspectiveCamera");
		cam.tag = "MainCamera";
		cam.transform.parent = rig.transform;
		Camera camera = cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		// Once the camera has rendered, the rig takes back its pose from before the effects.
		cam.AddComponent<PostRenderForward>();
		GameObject black = new GameObject("BlackCamera");
		black.transform.parent = rig.transform;
		Camera blackCamera = black.AddComponent<Camera>();
		blackCamera.depth = -10;
		CameraController controller = rig.AddComponent<CameraController>();
		controller._perspectiveCameras = new[] { camera };
		controller.blackCamera = blackCamera;
	}

	static void Logo()
	{
		Common();
		BRASANO_Logo logo = new GameObject("Logo").AddComponent<BRASANO_Logo>();
		logo.movie = new MovieTexture { name = "BRASANO_Logo", movieDuration = 3f, movieAudio = new AudioClip { name = "BRASANO_Logo", length = 3f } };
	}

	static void License()
	{
		Common();
		new GameObject("LicensePrompt").AddComponent<LicensePrompt>();
	}

	// The language choice: the flags, or on Steam (STEAM_LANGUAGE set) Steam's language.
	static void Language()
	{
		Common();
		if (System.Environment.GetEnvironmentVariable("STEAM_LANGUAGE") != null)
		{
			new GameObject("SteamManager").AddComponent<SteamManager>();
			new GameObject("SteamLanguageSelector").AddComponent<SteamLanguageSelector>();
			return;
		}
		SelectLanguage select = new GameObject("SelectLanguage").AddComponent<SelectLanguage>();
		select.continueButtonStyle.normal.background = new Texture2D(64, 32) { name = "Continue" };
	}

	// A state of the agent's timeline, named after the signal that starts it: the agent does the
	// action where it stands.
	static void OnSignal(Agent agent, string signal, AgentActionComponent action)
	{
		agent.AddState(signal);
		TimelineState state = agent.GetState(signal);
		((TimelineInitComponent)state.actions[0]).forcePosition = false;
		state.AddAction(action, null);
	}

	// The agent's state named after the signal loads the level.
	static void LoadLevelOn(Agent agent, string signal, string level)
	{
		LoadLevelActionComponent load = agent.gameObject.AddComponent<LoadLevelActionComponent>();
		load.level = level;
		OnSignal(agent, signal, load);
	}
}
