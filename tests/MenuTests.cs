// J06-J09: the main menu, level loading and missions, save and load, pause and quit.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	// The errors of this part's classes (other parts' errors are theirs to report).
	static string[] OwnErrors()
	{
		// An error counts as this part's own if its text contains any of these strings anywhere.
		// The phrase "saved game" also catches messages that name no class.
		string[] ours = { "MainMenuController", "LoginAndVersionHandling", "UIButtonMessage", "LevelLoader", "Mission", "SaveController", "saved game", "LeftPanelController", "CenterPanelController", "LoadLevelAction", "MainController" };
		return Errors().Where(e => ours.Any(e.Contains)).ToArray();
	}

	static GameObject Child(GameObject parent, string name)
	{
		// Parenting the new object makes it reachable by name through the parent's transform,
		// which the setup below relies on.
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static GameObject Button(GameObject parent, string name, bool enabled)
	{
		// Each button gets a collider, a UIButton and a child Label. Only the collider's enabled
		// flag differs, so save slots and popup buttons can start with their collider switched
		// off.
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>().enabled = enabled;
		go.AddComponent<UIButton>();
		Child(go, "Label").AddComponent<UILabel>();
		return go;
	}

	// A story level as far as saving and quitting need it: its in-game GUI, an agent with a state,
	// a tagged banner, and the options' center panel (quit with its confirmation) and left panel (save slots).
	static void Hall()
	{
		Levels.Common();
		new GameObject("IngameGUI").AddComponent<MenuGUI>();
		GameObject helga = new GameObject("Helga");
		Agent agent = helga.AddComponent<Agent>();
		TimelineInitComponent init = helga.AddComponent<TimelineInitComponent>();
		init.position = new Vector3(2, 0, 3);
		helga.AddComponent<WaitActionComponent>().time = 100;
		// GetComponents takes whatever TimelineComponents Helga carries at this point, so it has
		// to come after the init and wait components are added. The init position (2, 0, 3) is
		// what loading a save must restore.
		agent.states = new[] { new TimelineState("s_Wait") { actions = helga.GetComponents<TimelineComponent>() } };
		GameObject banner = new GameObject("Banner");
		// The tag is what the Banner visibility effect in the mission test is looked up by.
		banner.tag = "Banner";
		banner.AddComponent<MeshRenderer>();

		GameObject ui = new GameObject("Options");
		ui.AddComponent<UIRoot>();
		GameObject center = Child(ui, "CenterPanel");
		foreach (string name in new[] { "BtnHelp", "BtnLoadSave", "BtnMute", "BtnQuality", "BtnQuit", "BtnTrophies" })
			Button(center, name, true);
		// Each entry reads "button/child". The part before the slash finds a button made just
		// above, and the part after names a sprite under it. For example, BtnQuality/Low puts a
		// Low sprite under BtnQuality.
		foreach (string name in new[] { "BtnMute/MuteOn", "BtnMute/MuteOff", "BtnQuality/Low", "BtnQuality/Medium", "BtnQuality/High" })
			Child(center.transform.Find(name.Split('/')[0]).gameObject, name.Split('/')[1]).AddComponent<UISprite>();
		// Modal is the quit confirmation. The quit test checks its activeSelf before and after
		// BtnNo.
		GameObject modal = Child(center, "Modal");
		modal.AddComponent<UIPanel>();
		Child(modal, "Action").AddComponent<UILabel>();
		Button(modal, "BtnYes", true);
		Button(modal, "BtnNo", true);
		// The controller is added only after all of its children exist.
		center.AddComponent<CenterPanelController>();

		GameObject left = Child(ui, "LeftPanel");
		Button(left, "BtnLoad", true);
		Button(left, "BtnSave", true);
		// The three slots start with their collider off.
		for (int i = 1; i <= 3; i++)
			Button(left, "BtnSaveSlot" + i, false).AddComponent<UIButton>();
		GameObject popup = Child(left, "Popup");
		UIPanel popupPanel = popup.AddComponent<UIPanel>();
		// The save popup starts hidden, and the left panel's controller is handed this panel
		// directly.
		popupPanel.enabled = false;
		Child(popup, "Action").AddComponent<UILabel>();
		Button(popup, "BtnYes", false);
		Button(popup, "BtnNo", false);
		left.AddComponent<LeftPanelController>().popupPanel = popupPanel;
	}

	static Agent Helga()
	{
		return GameObject.Find("Helga").GetComponent<Agent>();
	}

	// Saves through the left panel into the next free slot; the save is named after the level and the time.
	static string SaveInNextSlot(int slot)
	{
		// The flow is Save, then the chosen slot, then BtnYes, and each press must succeed. The
		// key is picked as the one starting with the level name and a newline, so Single fails if
		// two listed saves share the loaded level.
		Assert.True(Engine.PressWidget("BtnSave"));
		Assert.True(Engine.PressWidget("BtnSaveSlot" + slot));
		Assert.True(Engine.PressWidget("BtnYes"));
		return SaveController.get.GetSavegameList().Keys.Cast<string>().Single(k => k.StartsWith(Application.loadedLevelName + "\n"));
	}

	// J06
	[Fact]
	public void TheNewGamePromptSetsNewGameAndItsSignalBringsLindisfarne()
	{
		Engine.LoadLevel("Menu");
		Engine.Run(0.5f);
		List<string> signals = new List<string>();
		// Signals are collected in order, and only the first two are compared later.
		MainController.get.signalEvent += signals.Add;
		Assert.True(Engine.PressWidget("BtnPlay"));
		Assert.Contains("Start a new game", Engine.WidgetText);
		Assert.True(Engine.PressWidget("Yes"));
		// NewGame is already set when Yes returns, before the level changes.
		Assert.True(InfoController.get.IsVariableSet("NewGame"));
		Engine.Run(0.5f);
		Assert.Equal("Lindisfarne", Application.loadedLevelName);
		Assert.Equal(new[] { "s_Load_Lindisfarne", "s_MenuExit" }, signals.Take(2));
		Assert.Empty(OwnErrors());
	}

	[Fact]
	public void TheLoadMenuListsTheSavedGamesAndLoadsThePressedOne()
	{
		Engine.LoadLevel("Menu");
		// Stepping the menu lets it spawn the Vikings mission. That mission is expected again as
		// currentMissionName after the load.
		Engine.Step();
		Engine.LoadLevel("Lindisfarne");
		Engine.Step();
		InfoController.get.SetVariable("Stat_Score", 12f);
		SaveController.get.Save("Raid on the monastery");
		Engine.LoadLevel("Village");
		Engine.Step();
		InfoController.get.SetVariable("Stat_Score", 30f);
		// The player camera is attached before saving, so the loaded game must bring back the
		// ThirdPerson behaviour.
		MainController.get.SendSignal("AttachPlayerCam");
		Engine.Step();
		SaveController.get.Save("Home again");
		Engine.LoadLevel("Menu");
		Engine.Run(0.5f);

		Assert.True(Engine.PressWidget("BtnLoad"));
		Assert.Contains("Raid on the monastery", Engine.WidgetText);
		Assert.Contains("Home again", Engine.WidgetText);
		// With only two saves, the third slot is expected not to respond to a press.
		Assert.False(Engine.PressWidget("BtnSaveSlot3"));
		Assert.True(Engine.PressWidget("Home again"));
		Assert.Contains("Load the game Home again?", Engine.WidgetText);
		Assert.True(Engine.PressWidget("Yes"));
		Engine.Run(0.5f);

		Assert.Equal("Village", Application.loadedLevelName);
		Assert.Equal(30f, InfoController.get.GetVariable<float>("Stat_Score"));
		Assert.Equal("Vikings", MainController.get.currentMissionName);
		Assert.False(MainController.get.isLoading);
		// The camera behind the player comes back with it, following the player's puppet.
		Transform puppet = Player.get.puppet;
		Assert.IsType<ThirdPerson>(CameraController.get.PeekBehaviour());
		// The expected camera sits 4 units behind the puppet along its forward and 2 up. A puppet
		// at the origin facing +z gives (0, 2, -4). The comparison allows 0.01.
		Assert.True(Vector3.Distance(puppet.position - puppet.forward * 4 + Vector3.up * 2, CameraController.get.position) < 0.01f);
		Assert.Empty(OwnErrors());
	}

	[Fact]
	public void TheNoButtonAndTheCloseButtonKeepTheMenuAndQuitEndsTheGame()
	{
		Engine.LoadLevel("Menu");
		Engine.Run(0.5f);
		Engine.PressWidget("BtnPlay");
		Assert.True(Engine.PressWidget("No"));
		Assert.DoesNotContain("Start a new game", Engine.WidgetText);
		Engine.PressWidget("BtnLoad");
		Assert.Contains("Load", Engine.WidgetText);
		Assert.True(Engine.PressWidget("BtnClose"));
		// Closing the load panel disables it and leaves the login and version panel enabled.
		Assert.False(GameObject.Find("LoadPanel").GetComponent<UIPanel>().enabled);
		Assert.True(GameObject.Find("LoginAndVersioning").GetComponent<UIPanel>().enabled);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Engine.PressWidget("BtnQuit"));
		// Quitting from the menu only raises the engine's quit request and does not unload the
		// level.
		Assert.True(Engine.quitRequested);
		Assert.Empty(OwnErrors());
	}

	// J07
	[Fact]
	public void TheLevelLoaderLoadsByNameByIndexAndWithABackgroundAndSaysWhileItLoads()
	{
		Engine.LoadLevel("Menu");
		Engine.Step();
		LevelLoader.get.Load("Village");
		// isLoading is set as soon as Load is called and is cleared after one step.
		Assert.True(LevelLoader.get.isLoading);
		Engine.Step();
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.False(LevelLoader.get.isLoading);
		// Index 4 is expected to resolve to Lindisfarne.
		LevelLoader.get.Load(4);
		Engine.Step();
		Assert.Equal("Lindisfarne", Application.loadedLevelName);
		LevelLoader.get.Load("Credits", new Texture2D(64, 32) { name = "Loading" });
		Assert.True(LevelLoader.get.isLoading);
		// Loading with a background texture takes two steps instead of one.
		Engine.Step(2);
		Assert.Equal("Credits", Application.loadedLevelName);
		Assert.False(LevelLoader.get.isLoading);
		Assert.Empty(OwnErrors());
	}

	[Fact]
	public void ALevelThatIsNotThereIsReportedAndTheLoaderIsFreeAgain()
	{
		Engine.LoadLevel("Village");
		Engine.Step();
		LevelLoader.get.Load("Valhalla");
		// After three steps the old level stays loaded, the loader is free and the error names the
		// missing level.
		Engine.Step(3);
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.False(LevelLoader.get.isLoading);
		Assert.Contains(Errors(), e => e.Contains("Valhalla"));
	}

	[Fact]
	public void TheMenuSpawnsTheVikingsMissionWhoseGlobalPrefabsComeOnceAndFollowItThroughTheLevels()
	{
		Engine.LoadLevel("Menu");
		Engine.Step();
		Engine.LoadLevel("Lindisfarne");
		Engine.Step();
		Engine.LoadLevel("Village");
		Engine.Step();
		Mission mission = MissionController.get.currentMission;
		Assert.Equal("Vikings", mission.missionName);
		// After three level loads there is still a single Mission and a single tracker, and the
		// tracker is parented to the mission. CountedScenes holds the two story levels but not
		// Menu.
		Assert.Single(Object.FindObjectsOfType<Mission>());
		Assert.Single(Object.FindObjectsOfType<HammerCoinTracker>());
		Assert.Equal(mission.transform, HammerCoinTracker.get.transform.parent);
		Dictionary<string, SceneCollectablesData> counted = InfoController.get.GetVariable<Dictionary<string, SceneCollectablesData>>("CountedScenes");
		Assert.Equal(new[] { "Lindisfarne", "Village" }, counted.Keys.OrderBy(k => k));
		Assert.Empty(OwnErrors());
	}

	[Fact]
	public void AMissionSpawnsTheScenePrefabsOfEachLevelAndReappliesItsStoredEffectsAFrameLater()
	{
		Engine.RegisterLevel("Hall", Hall);
		GameObject longship = new GameObject("Longship");
		// Both objects are kept across loads. The spawned clone is not, as its absence in Hall
		// shows.
		Object.DontDestroyOnLoad(longship);
		Mission raid = new GameObject("Raid").AddComponent<Mission>();
		raid.scenePrefabs = new[] { new Mission.ScenePrefabCollection { scene = Scene.Village, prefabs = new[] { longship } } };
		Object.DontDestroyOnLoad(raid.gameObject);
		// The effect hides Banner when Hall is loaded.
		InfoController.get.RegisterEffect(new ObjectVisibilityAction(ObjectVisibilityAction.ActionType.HIDE, "Banner", Scene.None), "Hall", null);

		Engine.LoadLevel("Village");
		// Init is called by hand after the Village load, and it spawns that scene's prefab right
		// away.
		raid.Init();
		Assert.NotNull(GameObject.Find("Longship(Clone)"));
		Engine.LoadLevel("Hall");
		// The banner is still visible on the load frame and is hidden only after one step.
		Assert.True(GameObject.Find("Banner").GetComponent<Renderer>().enabled);
		Engine.Step();
		Assert.False(GameObject.Find("Banner").GetComponent<Renderer>().enabled);
		Assert.Null(GameObject.Find("Longship(Clone)"));
	}

	[Fact]
	public void AMissionThatIsNotListedIsNotSpawned()
	{
		Engine.LoadLevel("Village");
		MissionController.get.SpawnMission("Crusaders");
		Assert.Empty(Object.FindObjectsOfType<Mission>());
		// An unlisted name spawns nothing and only logs this warning.
		Assert.Contains("Warning: No mission with name Crusaders found", Engine.Log);
	}

	[Fact]
	public void AMissionIsSpawnedByTheNameListedWhenSeveralStandOnOneObject()
	{
		Engine.LoadLevel("Village");
		GameObject holder = new GameObject("Missions");
		Mission raid = holder.AddComponent<Mission>();
		raid.missionName = "Raid";
		Mission feast = holder.AddComponent<Mission>();
		feast.missionName = "Feast";
		// Both missions sit on one object. GetMissionNames index 1 must lead to Feast, not to the
		// first Mission component found on the holder.
		MissionController.get.missions = new[] { raid, feast };
		string listed = MissionController.get.GetMissionNames()[1];
		MissionController.get.SpawnMission(listed);
		Assert.Equal("Feast", MissionController.get.currentMission.missionName);
	}

	// J08
	[Fact]
	public void TheLeftPanelSavesTwoSlotsAndLoadingOneBringsBackItsLevelVariablesAndAgents()
	{
		Engine.RegisterLevel("Hall", Hall);
		Engine.RegisterLevel("Hall2", Hall);
		Engine.LoadLevel("Hall");
		Engine.Run(0.5f);
		// Stepping after the s_Wait signal puts Helga into her wait state before anything is
		// saved.
		MainController.get.SendSignal("s_Wait");
		Engine.Step();
		InfoController.get.SetVariable("Stat_Score", 12f);
		// This camera position (5, 8, -10) is what loading the first save must restore.
		CameraController.get.SetBehaviour(new ShowAngle(new Vector3(5, 8, -10), Quaternion.Euler(30, 0, 0), 40));
		Engine.Step();
		string first = SaveInNextSlot(1);

		Engine.LoadLevel("Hall2");
		Engine.Run(0.5f);
		// Helga is moved only in the second level, so loading the first save must bring her back
		// to (2, 0, 3).
		Helga().position = new Vector3(9, 0, 9);
		CameraController.get.SetBehaviour(new ShowAngle(new Vector3(-1, 2, 0), Quaternion.identity, 47));
		InfoController.get.SetVariable("Stat_Score", 40f);
		string second = SaveInNextSlot(2);
		Assert.Equal(2, SaveController.get.GetSavegameList().Count);
		Assert.Contains(first, Engine.WidgetText);
		Assert.Contains(second, Engine.WidgetText);

		// The score is changed after both saves, so reading 12 after the load proves it came from
		// the first save.
		InfoController.get.SetVariable("Stat_Score", 99f);
		// Reset returns the panel to its starting state before BtnLoad is pressed.
		GameObject.Find("LeftPanel").GetComponent<LeftPanelController>().Reset();
		Assert.True(Engine.PressWidget("BtnLoad"));
		Assert.True(Engine.PressWidget(first));
		Assert.True(Engine.PressWidget("BtnYes"));
		Engine.Run(0.5f);

		Assert.Equal("Hall", Application.loadedLevelName);
		Assert.Equal(12f, InfoController.get.GetVariable<float>("Stat_Score"));
		Assert.Equal(new Vector3(2, 0, 3), Helga().position);
		Assert.Equal(new Vector3(5, 8, -10), CameraController.get.position);
		Assert.False(MainController.get.isLoading);
		Assert.Empty(OwnErrors());
	}

	[Fact]
	public void ADeletedSaveIsGoneFromTheListAndLoadingItChangesNothing()
	{
		Engine.LoadLevel("Village");
		Engine.Step();
		InfoController.get.SetVariable("Stat_Score", 5f);
		SaveController.get.Save("Old");
		SaveController.get.Save("New");
		// Only "New" remains in the list. Loading the deleted "Old" keeps the level and the score
		// of 7 and logs a warning.
		SaveController.get.Delete("Old");
		Assert.Equal(new[] { "New" }, SaveController.get.GetSavegameList().Keys.Cast<string>());
		InfoController.get.SetVariable("Stat_Score", 7f);
		SaveController.get.Load("Old");
		Engine.Step(2);
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.Equal(7f, InfoController.get.GetVariable<float>("Stat_Score"));
		Assert.Contains("Warning: There is no saved game \"Old\"", Engine.Log);
	}

	// J09
	[Fact]
	public void PauseStopsTimeAndPausesTheSoundsUnpauseResumesThem()
	{
		Engine.RegisterLevel("Hall", Hall);
		Engine.LoadLevel("Hall");
		Engine.Step();
		int pauses = 0, unpauses = 0;
		MainController.get.pauseEvent += () => pauses++;
		MainController.get.unpauseEvent += () => unpauses++;
		// The wind is pauseable and the horn is not. The assertions expect the wind's AudioSource
		// to come first on the controller.
		AudioController.get.PlaySound("wind", new AudioClip { name = "wind", length = 10f }, AudioController.Pauseable(true));
		AudioController.get.PlaySound("horn", new AudioClip { name = "horn", length = 10f });
		Engine.Step();
		AudioSource[] sources = AudioController.get.GetComponents<AudioSource>();
		MainController.get.PauseGame();
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(new[] { false, true }, sources.Select(s => s.isPlaying));
		MainController.get.UnpauseGame();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new[] { true, true }, sources.Select(s => s.isPlaying));
		// Each event fires exactly once.
		Assert.Equal((1, 1), (pauses, unpauses));
	}

	[Fact]
	public void PauseAndUnpauseReachTheSoundsWhileAPauseableOneStillLoads()
	{
		Engine.RegisterLevel("Hall", Hall);
		Engine.LoadLevel("Hall");
		Engine.Step();
		// Port 0 gets a free port. The listener never accepts or answers, so the chant's download
		// stays unfinished.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		try
		{
			AudioClip chant = new WWW("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/chant.ogg").audioClip;
			AudioController.get.PlaySound("chant", chant, AudioController.Pauseable(true));
			AudioController.get.PlaySound("wind", new AudioClip { name = "wind", length = 10f }, AudioController.Pauseable(true));
			Engine.Step();
			// The first AudioSource on the controller is taken as the wind's.
			AudioSource wind = AudioController.get.GetComponent<AudioSource>();
			MainController.get.PauseGame();
			Assert.False(wind.isPlaying);
			MainController.get.UnpauseGame();
			Assert.True(wind.isPlaying);
		}
		finally
		{
			// The listener is stopped even when an assertion fails.
			silent.Stop();
		}
	}

	[Fact]
	public void QuitAsksFirstThenClearsTheSceneKeepingTheControllersAndReturnsToTheMenu()
	{
		Engine.RegisterLevel("Hall", Hall);
		Engine.LoadLevel("Hall");
		Engine.Run(0.5f);
		InfoController.get.SetVariable("Stat_Score", 12f);
		// References are kept so that, after quitting, the controllers can be checked to be the
		// same instances.
		MainController main = MainController.get;
		LevelLoader loader = LevelLoader.get;
		AudioController audio = AudioController.get;
		GameObject modal = GameObject.Find("CenterPanel").transform.Find("Modal").gameObject;

		Assert.True(Engine.PressWidget("BtnQuit"));
		Engine.Run(0.5f);
		// BtnQuit only opens the confirmation, and BtnNo closes it without leaving the level.
		Assert.True(modal.activeSelf);
		Assert.True(Engine.PressWidget("BtnNo"));
		Engine.Run(0.5f);
		Assert.False(modal.activeSelf);
		Assert.Equal("Hall", Application.loadedLevelName);

		Engine.PressWidget("BtnQuit");
		Engine.Run(0.5f);
		Assert.True(Engine.PressWidget("BtnYes"));
		Engine.Run(0.5f);
		Assert.Equal("Menu", Application.loadedLevelName);
		// After confirming, the controllers survive and the level's agent is gone. Stat_Score is
		// cleared, and exactly one Mission exists in the menu.
		Assert.Same(main, MainController.get);
		Assert.Same(loader, LevelLoader.get);
		Assert.Same(audio, AudioController.get);
		Assert.Null(GameObject.Find("Helga"));
		Assert.False(InfoController.get.IsVariableSet("Stat_Score"));
		Assert.Single(Object.FindObjectsOfType<Mission>());
		Assert.Empty(OwnErrors());
	}
}
