// The host's build settings: the levels in build order, each with the builder that makes what
// its scene would hold for its jobs to start (the GameObjects, their components and inspector
// values). Art is blank: a texture or movie of a size or length only.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Levels
{
	// The levels the code loads by name, after the start levels, in build order.
	static readonly string[] storyLevels =
	{
		"Lindisfarne", "Lindisfarne_Church", "Village", "Village_ChiefsHut", "VillageNight", "VillageWinter",
		"English_Beach", "Prison_Break", "Dannevirke", "Sailing_Mini_Game", "Trading_Mini_Game",
		"Fighting_Mini_Game_Training_Tjorvi", "Fighting_Mini_Game_Training_Olaf", "Fighting_Mini_Game_Village",
		"Fighting_Mini_Game_Dannevirke", "Fighting_Mini_Game_Finale", "Ending_Chapter_1", "Ending_Chapter_2",
		"Ending_Chapter_3", "Ending_Chapter_4", "Ending_Aesir", "Ending_Christianity", "Credits",
	};

	public static void Register()
	{
		Engine.RegisterLevel("Logo", Logo);
		Engine.RegisterLevel("License", License);
		Engine.RegisterLevel("Language", Language);
		Engine.RegisterLevel("Menu", Menu);
		foreach (string level in storyLevels)
			Engine.RegisterLevel(level, Common);
	}

	// What every scene holds: the main controller and the camera rig.
	static void Common()
	{
		new GameObject("MainController").AddComponent<MainController>();
		GameObject rig = new GameObject("CameraController");
		GameObject cam = new GameObject("PerspectiveCamera");
		cam.tag = "MainCamera";
		cam.transform.parent = rig.transform;
		Camera camera = cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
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

	static void Language()
	{
		Common();
		SelectLanguage select = new GameObject("SelectLanguage").AddComponent<SelectLanguage>();
		select.continueButtonStyle.normal.background = new Texture2D(64, 32) { name = "Continue" };
	}

	static void Menu()
	{
		Common();
	}
}
