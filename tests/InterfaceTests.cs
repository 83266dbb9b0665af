// The interface (J29-J33): the HUD and its panels, the options wheel, the windows and modals, the
// debug menu, the endings and the credits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class InterfaceTests : GameTest
{
	/// <summary>
	/// Filled only after LoadHUD subscribes, or after a test subscribes on its own.
	/// </summary>
	readonly List<string> signals = new List<string>();

	// A level as the story levels hold the HUD: main controller, camera rig, the HUD, the in-game GUI.
	void LoadHUD(Action before = null)
	{
		// Resets and registers again so that Lindisfarne is built with only the common objects,
		// the HUD and an in-game GUI.
		const string level = "Lindisfarne";
		Engine.Reset();
		Engine.echoLog = false;
		Engine.RegisterLevel(level, () =>
		{
			Levels.Common();
			Levels.HUD();
			new GameObject("IngameGUI").AddComponent<MenuGUI>();
		});
		Levels.Register();
		// Runs before the load, so variables set here, such as five coins, are already in place
		// when the HUD starts.
		if (before != null)
			before();
		Engine.LoadLevel(level);
		Engine.Run(0.5f);
		MainController.get.signalEvent += s => signals.Add(s);
	}

	static HUDController HUD { get { return HUDController.singleton; } }

	// J29

	[Fact]
	public void TheHUDShowsScoreAndHammersAndHidesOnSignalsAndCutscenes()
	{
		LoadHUD();
		InfoController.get.SetVariable("Stat_Score", 120f);
		InfoController.get.SetVariable("TotalGatheredHammerCount", 3f);
		Engine.Run(0.2f);
		Assert.Contains("120", Engine.WidgetText);
		// With 3 of 9 hammers, the bar's clip width is Lerp(1, 210, 1/3) = 1 + 209/3 ≈ 70.667,
		// checked to three decimals.
		Assert.Equal(Mathf.Lerp(1f, 210f, 3f / 9f), GameObject.Find("PowersBarPanel").GetComponent<UIPanel>().clipRange.w, 3);

		// The in-game GUI stays through the signals and cutscenes, also after a level load (the former
		// HUD still listens); CutsceneActive is set while a cutscene runs. The HUD hides through _HideGUI.
		MainController.get.SendSignal("HideGUI");
		MainController.get.SendSignal("ShowGUI");
		Engine.LoadLevel("Lindisfarne");
		Engine.Step();
		// CutsceneActive is set at once with the camera's cutscene flag and cleared one frame
		// later. IngameGUI.get still exists after the reload.
		CameraController.get.cutscene = true;
		Assert.True(InfoController.get.IsVariableSet("CutsceneActive"));
		Assert.NotNull(IngameGUI.get);
		Engine.Step();
		Assert.False(InfoController.get.IsVariableSet("CutsceneActive"));

		// Setting and clearing _HideGUI changes the panels' alpha right away, with no frame run.
		InfoController.get.SetVariable("_HideGUI");
		Assert.Equal(0f, GameObject.Find("IngamePanels").GetComponent<UIPanel>().alpha);
		InfoController.get.ClearVariable("_HideGUI");
		Assert.Equal(1f, GameObject.Find("IngamePanels").GetComponent<UIPanel>().alpha);
		Assert.Empty(Errors());
	}

	[Fact]
	public void TheCharacterSheetOpensFromItsButtonWithCoinsAndGodsAndItsInfoPopup()
	{
		// The coins are set before the load, so the counter reads "5/45" from the start.
		LoadHUD(() => InfoController.get.SetVariable("Coins_Lindisfarne", 5f));
		Assert.Contains("5/45", Engine.WidgetText);
		// A disabled player of template ErikAdult, so the sheet has a character to show.
		Player player = new GameObject("Player").AddComponent<Player>();
		player.templateID = TemplateID.ErikAdult;
		player.enabled = false;
		InfoController.get.SetVariable("Coins_Village", 7f);
		InfoController.get.SetVariable("HasGodPower_0");
		InfoController.get.SetVariable("GodPower_0", (float)God.Thor);

		Engine.PressWidget("CharacterSheetButton");
		Engine.Run(0.5f);
		Assert.True(HUD.showingCharSheet);
		// 12 is the sum of the Lindisfarne and Village coins, 5 + 7. God slot 0 shows in the
		// widget GodPower1 with Thor's sprite.
		Assert.Contains("12", Engine.WidgetText);
		Assert.Equal("God_Thor", GameObject.Find("CharacterSheet").transform.FindChild("GodPower1/Background").GetComponent<UISprite>().spriteName);
		Assert.True(GameObject.Find("ErikAdult").activeSelf);

		Engine.PressWidget("GodPower1");
		UIPanel popup = GameObject.Find("CharacterSheetInfoPopup").GetComponent<UIPanel>();
		Assert.True(popup.enabled);
		Assert.Equal("God_Thor", GameObject.Find("CharacterSheetInfoPopup").transform.FindChild("Image").GetComponent<UISprite>().spriteName);
		Assert.Contains("Stronger blows and a faster ship.", Engine.WidgetText);
		// The popup is left open for 1.2 s before the outside click closes it.
		Engine.Run(1.2f);
		Engine.Click(10f, 10f);
		Assert.False(popup.enabled);

		Engine.Run(1.5f);
		Engine.PressWidget("CloseButton");
		Engine.Run(0.5f);
		Assert.False(HUD.showingCharSheet);
	}

	[Fact]
	public void TheInfoPopupTellsItsListenersWhenItCloses()
	{
		LoadHUD();
		Player player = new GameObject("Player").AddComponent<Player>();
		player.templateID = TemplateID.ErikAdult;
		player.enabled = false;
		InfoController.get.SetVariable("HasGodPower_0");
		InfoController.get.SetVariable("GodPower_0", (float)God.Thor);
		CharacterSheetInfoPopup popup = GameObject.Find("CharacterSheetInfoPopup").GetComponent<CharacterSheetInfoPopup>();
		bool closed = false;
		// The listener must not fire while the popup is open, and must fire on the click that
		// closes it.
		popup.onHide += sender => closed = true;

		Engine.PressWidget("CharacterSheetButton");
		Engine.Run(0.5f);
		Engine.PressWidget("GodPower1");
		Engine.Run(1.2f);
		Assert.False(closed);
		Engine.Click(10f, 10f);
		Assert.True(closed);
	}

	[Fact]
	public void TheIntroTitleFadesInOnItsSignalAndGoesAway()
	{
		LoadHUD();
		MainController.get.SendSignal("s_Intro_Part1");
		// The title is shown 1.6 s after the signal. By 7.1 s its text is gone and its panel
		// destroyed.
		Engine.Run(1.6f);
		Assert.Contains("The Plague", Engine.WidgetText);
		Engine.Run(5.5f);
		Assert.DoesNotContain("The Plague", Engine.WidgetText);
		Assert.Null(GameObject.Find("PanelIntroTitel"));
	}

	[Fact]
	public void TooltipAndHighlightFollowTheMouse()
	{
		LoadHUD();
		GameObject thing = new GameObject("Thing");
		thing.AddComponent<BoxCollider>();
		thing.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		// Placed 10 units straight ahead, so the pointer at the screen's centre falls on its
		// collider.
		thing.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 10f;
		thing.renderer.material.color = Color.grey;
		thing.AddComponent<TooltipOnMouseOver>().tooltipString = "GUI_OptionsPanel_Help";
		thing.AddComponent<HighlightOnMouseOver>().highlightColor = new Color(0.5f, 0.4f, 0.3f, 1f);
		Engine.Run(0.1f);
		Engine.MouseMove(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
		Engine.Run(0.1f);
		Assert.Contains("Help", Engine.ScreenText);
		// Each channel of the highlight colour is doubled here: 0.5, 0.4 and 0.3 become 1, 0.8 and
		// 0.6. Moving the pointer away restores grey.
		Assert.Equal(new Color(1f, 0.8f, 0.6f, 1f), thing.renderer.material.color);
		Engine.MouseMove(0f, 0f);
		Engine.Run(0.1f);
		Assert.DoesNotContain("Help", Engine.ScreenText);
		Assert.Equal(Color.grey, thing.renderer.material.color);
	}

	// J30

	[Fact]
	public void TheOptionsWheelOpensThePanelsAndTheirButtonsWork()
	{
		LoadHUD(() =>
		{
			// Two achievements, each stored as "sprite|text", for the trophies panel.
			InfoController.get.SetVariable("NumAchievements", 2f);
			InfoController.get.SetVariable("Achievement1", "Trophy_Coins|All the coins");
			InfoController.get.SetVariable("Achievement2", "Trophy_Fight|A fight won");
		});
		Engine.PressWidget("OptionsWheel");
		Engine.Run(0.6f);
		Assert.True(HUD.showingOptions);
		Assert.Contains("Medium", Engine.WidgetText);

		// Mute toggles the Mute flag, masterVolume (0 or 1) and the sprite shown.
		Engine.PressWidget("BtnMute");
		Assert.True(InfoController.get.IsVariableSet("Mute"));
		Assert.Equal(0f, AudioController.get.masterVolume);
		Assert.True(GameObject.Find("MuteOn").GetComponent<UISprite>().enabled);
		Engine.PressWidget("BtnMute");
		Assert.Equal(1f, AudioController.get.masterVolume);
		Assert.True(GameObject.Find("MuteOff").GetComponent<UISprite>().enabled);

		// The symbols follow the Settings events, which also run the game's own default handlers.
		Engine.PressWidget("BtnQuality");
		Assert.Contains("High", Engine.WidgetText);
		Assert.True(GameObject.Find("High").GetComponent<UISprite>().enabled);
		Assert.Equal(3, Errors().Count(e => e.Contains("change from here")));
		Engine.PressWidget("BtnQuality");
		Assert.Contains("Low", Engine.WidgetText);
		Assert.Equal(1, QualitySettings.GetQualityLevel());

		Engine.PressWidget("BtnTrophies");
		Engine.Run(0.5f);
		Assert.Contains("You have 2 trophies", Engine.WidgetText);
		Assert.Contains("A fight won", Engine.WidgetText);

		Engine.PressWidget("BtnQuit");
		Engine.Run(0.5f);
		Assert.Contains("Do you want to quit to the main menu?", Engine.WidgetText);
		Engine.PressWidget("BtnNo");
		Engine.Run(0.5f);
		Assert.DoesNotContain("Do you want to quit to the main menu?", Engine.WidgetText);

		// Opening help closes the options. The wheel has to be opened again before quitting.
		Engine.PressWidget("BtnHelp");
		Engine.Run(0.6f);
		Assert.True(HUD.showingHelp);
		Assert.False(HUD.showingOptions);
		Assert.Contains("The chronoscope", Engine.WidgetText);
		Engine.PressWidget("CloseButton");
		Assert.False(HUD.showingHelp);

		Engine.PressWidget("OptionsWheel");
		Engine.Run(0.6f);
		Engine.PressWidget("BtnQuit");
		Engine.Run(0.5f);
		Engine.PressWidget("BtnYes");
		Engine.Run(0.5f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Empty(Errors().Where(e => !e.Contains("change from here")));
	}

	[Fact]
	public void OptionsApplyQualityAndResolution()
	{
		Levels.Common();
		// Asking for level 9 ends at level 5. ResetShadow leaves no pending changes.
		Options.qualityLevel = 9;
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Resolution small = new Resolution { width = 800, height = 600, refreshRate = 60 };
		Options.resolution = small;
		Assert.Equal(800, UnityEngine.Screen.width);
		Assert.True(Options.softwareCursor);
		Options.ResetShadow();
		Assert.False(Options.hasChanges);
	}

	[Fact]
	public void TheSoftwareCursorOptionTurnsOffAndStoredKeyBindingsAreLoaded()
	{
		Engine.LoadLevel("Village");
		Engine.Step();
		// While the software cursor is on, the system cursor is hidden; turning the option off
		// shows it on the next frame.
		Assert.False(UnityEngine.Screen.showCursor);
		Options.softwareCursor = false;
		Engine.Step();
		Assert.True(UnityEngine.Screen.showCursor);
		Options.softwareCursor = true;

		// Bindings written into the stored data take effect when it is assigned back. The resets
		// at the end put the bindings and shadow options back.
		Hashtable stored = Options.get.storageData;
		stored["keyBindings"] = new KeyBindingSet(new[] { new KeyBindingSet.KeyBinding { name = "Map", binding = "m" } }).storageData;
		Options.get.storageData = stored;
		Engine.KeyDown(KeyCode.M);
		Assert.True(Options.GetKey("Map"));
		Engine.KeyUp(KeyCode.M);
		Options.ResetKeyBindings();
		Options.ResetShadow();
	}

	[Fact]
	public void KeyBindingsTakeModifiersAndSwapOnRebinding()
	{
		// The second "Map" entry logs a warning.
		KeyBindingSet keys = new KeyBindingSet(new[]
		{
			new KeyBindingSet.KeyBinding { name = "Map", binding = "m" },
			new KeyBindingSet.KeyBinding { name = "Save", binding = "s", ctrl = true },
			new KeyBindingSet.KeyBinding { name = "Map", binding = "n" },
		});
		Assert.Contains("Warning: The key Map already has a binding", Engine.Log);
		// S alone does not fire Save, which needs Control. With Control held, GetKey reports it at
		// once.
		Engine.KeyDown(KeyCode.S);
		Engine.Step();
		Assert.False(keys.GetKeyDown("Save"));
		Engine.KeyDown(KeyCode.LeftControl);
		Assert.True(keys.GetKey("Save"));
		Engine.KeyUp(KeyCode.LeftControl);
		Engine.KeyUp(KeyCode.S);

		// Giving Map "s" with Control swaps the bindings: Save takes Map's old "m", without
		// Control.
		keys.ChangeKeyBinding("Map", "s", false, true, false);
		Assert.Equal("s", keys["Map"].binding);
		Assert.True(keys["Map"].ctrl);
		Assert.Equal("m", keys["Save"].binding);
		Assert.False(keys["Save"].ctrl);
		// An unknown name only logs a warning, and its key never reports up.
		keys.ChangeKeyBinding("Jump", "j", false, false, false);
		Assert.Contains("Warning: Jump not found in KeyBindings", Engine.Log);
		Assert.False(keys.GetKeyUp("Jump"));
	}

	// J31

	[Fact]
	public void TheNotificationModalsPauseAndSendTheirSignals()
	{
		LoadHUD();
		// The notification sets the time scale to 0. OK sends s_Noticed and restores the scale to
		// 1.
		HUD.modal.notification.Show("Hello", "A notice", true, "s_Noticed");
		Engine.Run(0.5f);
		Assert.Contains("A notice", Engine.WidgetText);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(HUD.showingNotification);
		Engine.PressWidget("OK");
		Engine.Run(0.5f);
		Assert.Contains("s_Noticed", signals);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(HUD.showingNotification);

		bool second = false;
		// The chosen button runs its callback and sends its own signal.
		HUD.modal.notificationTwoButton.Show("Choose", "One or two?", false, new NotificationButton("s_First", "First", null), new NotificationButton("s_Second", "Second", () => second = true));
		Engine.Run(0.5f);
		Engine.PressWidget("Second");
		Engine.Run(0.5f);
		Assert.True(second);
		Assert.Contains("s_Second", signals);
		Assert.DoesNotContain("One or two?", Engine.WidgetText);

		// A notification waits while the options are open, unless forced.
		HUD.optionsPanel.Show();
		Engine.Run(0.6f);
		HUD.modal.notification.Show("Later", "Not now");
		Engine.Run(0.5f);
		Assert.DoesNotContain("Not now", Engine.WidgetText);
		Assert.Empty(Errors());
	}

	[Fact]
	public void TheLookAtModalShowsAndTurnsItsObject()
	{
		LoadHUD();
		GameObject cup = new GameObject("Cup");
		cup.AddComponent<MeshRenderer>();
		HUD.modal.lookAt.Show("A cup", "A monk's cup.", cup);
		Engine.Run(0.5f);
		Assert.True(HUD.showingLookAt);
		Assert.Contains("A monk's cup.", Engine.WidgetText);
		// The modal shows a clone of the object and turns it over time.
		Transform preview = GameObject.Find("LookAtModal").transform.FindChild("Cup(Clone)");
		float first = preview.localEulerAngles.y;
		Engine.Run(1f);
		Assert.NotEqual(first, preview.localEulerAngles.y);
		Engine.PressWidget("OK");
		Engine.Run(0.5f);
		Assert.False(HUD.showingLookAt);
		// Unity's == on a destroyed object is true against null, which Assert.Null would not
		// accept.
		Assert.True(preview == null);
	}

	[Fact]
	public void TheReligionChoiceAsksForConfirmation()
	{
		LoadHUD();
		// Each god is given as id, name, description and sprite. The confirmed choice stores its
		// id, 5 for the first god, in GodPowerChoice.
		HUD.modal.religion.ShowReligionChoice(5, "Thor", "Strength", "God_Thor", 4, "Freya", "Luck", "God_Freya");
		Engine.Run(0.5f);
		Assert.Contains("Choose your god", Engine.WidgetText);
		Engine.PressWidget("God2Button");
		Assert.Contains("Do you want Freya as your god?", Engine.WidgetText);
		Engine.PressWidget("NoButton");
		Assert.Equal(0f, InfoController.get.GetVariable<float>("GodPowerChoice"));
		Engine.PressWidget("God1Button");
		Engine.PressWidget("YesButton");
		Engine.Run(0.5f);
		Assert.Equal(5f, InfoController.get.GetVariable<float>("GodPowerChoice"));
		Assert.DoesNotContain("Choose your god", Engine.WidgetText);
	}

	[Fact]
	public void GUIControllerDrawsBlocksByDepthAndGivesInputToThePriorityWindow()
	{
		Levels.Common();
		Engine.Run(0.1f);
		// The block with the lower depth comes first in the screen text: depth -1 before depth 1.
		GUIController.GUIBlock back = GUIController.get.ShowBlock(b => GUILayout.Button("Back"));
		back.depth = 1;
		GUIController.get.ShowBlock(b => GUILayout.Label("Front")).depth = -1;
		Engine.Run(0.2f);
		Assert.True(Engine.ScreenText.ToList().IndexOf("Front") < Engine.ScreenText.ToList().IndexOf("Back"));

		bool ok = false;
		// While the question waits, waitingForUser is true. Pressing Yes runs its callback and
		// clears the flag.
		GUIController.get.ShowNotification("Really?", "Question", new Notification.Option("Yes", () => ok = true));
		Engine.Run(1.5f);
		Assert.True(GUIController.get.waitingForUser);
		Assert.Contains("Question", Engine.ScreenText);
		Engine.PressGUI("Yes");
		Engine.Run(0.2f);
		Assert.True(ok);
		Assert.False(GUIController.get.waitingForUser);
		Assert.DoesNotContain("Really?", Engine.ScreenText);

		// A close with a 0.5 s fade is done within 1 s.
		GUIController.get.CloseBlock(back, 0.5f);
		Engine.Run(1f);
		Assert.DoesNotContain("Back", Engine.ScreenText);
	}

	// J32

	[Fact]
	public void TheDebugMenuOpensOnlyWithItsCodeAndRunsItsPages()
	{
		Engine.LoadLevel("Lindisfarne_Church");
		Engine.Run(0.2f);
		MainController.get.signalEvent += s => signals.Add(s);
		// Control with 0 toggles the menu, and a frame is stepped so it draws.
		Action toggle = () => { Engine.KeyDown(KeyCode.LeftControl); Engine.TapKey(KeyCode.Alpha0); Engine.KeyUp(KeyCode.LeftControl); Engine.Step(); };
		// The first code typed does not open the menu; the second does.
		Engine.Type("serious1983");
		Engine.Step();
		toggle();
		Assert.DoesNotContain("Activate States", Engine.ScreenText);
		Engine.Type("serious1984");
		Engine.Step();
		toggle();
		Assert.Contains("Activate States", Engine.ScreenText);

		Engine.Type("Cheats");
		Engine.Step();
		Engine.PressGUI("+");
		Engine.Step();
		// The category and the state are each kept in PlayerPrefs.
		Assert.Equal("Cheats", PlayerPrefs.GetString("DebugMenu_Categories"));
		Engine.PressGUI("Cheats");
		Engine.Step();
		// Tab takes the typing on to the state's field.
		Engine.TapKey(KeyCode.Tab);
		Engine.Type("Intro_Part1");
		Engine.Step();
		Engine.PressGUI("+#2");
		Engine.Step();
		Assert.Equal("Intro_Part1", PlayerPrefs.GetString("DebugMenu_States_Cheats"));
		Engine.PressGUI("Intro_Part1");
		Engine.Step();
		Assert.Contains("s_Intro_Part1", signals);

		Engine.PressGUI("Test Camera");
		Engine.Step();
		Engine.PressGUI("Fade Out");
		Engine.Run(2.5f);
		Assert.Equal(1f, CameraController.get.fadeColor.a);
		Engine.PressGUI("Fade In");
		Engine.Run(2.5f);
		Assert.Equal(0f, CameraController.get.fadeColor.a);

		Engine.PressGUI("Popup");
		Engine.Step();
		Engine.Type("Hello");
		Engine.Step();
		Engine.PressGUI("Create Popup");
		Engine.Run(1.5f);
		Assert.Equal(2, Engine.ScreenText.Count(t => t == "Hello"));
		Engine.PressGUI("OK");
		Engine.Run(0.2f);
		Assert.Single(Engine.ScreenText, "Hello");

		InfoController.get.SetVariable("Stat_Score", 50f);
		Engine.PressGUI("Variables");
		Engine.Step();
		Assert.Contains("50", Engine.ScreenText);
		// The filter, then with Tab the variable's name and its value.
		Engine.TapKey(KeyCode.Tab);
		Engine.Type("Stat_Score");
		Engine.Step();
		Engine.TapKey(KeyCode.Tab);
		Engine.Type("70");
		Engine.Step();
		Engine.PressGUI("Assign variable");
		Engine.Step();
		Assert.Equal(70f, InfoController.get.GetVariable<float>("Stat_Score"));

		Engine.PressGUI("Speed");
		Engine.Step();
		// Typing 0 and setting the speed ends with a time scale of 10. Normal goes back
		// afterwards.
		Engine.Type("0");
		Engine.Step();
		Engine.PressGUI("Set Speed");
		Engine.Step();
		Assert.Equal(10f, Time.timeScale);
		Engine.PressGUI("Normal");
		Engine.Step();

		// The folder is deleted before recording and after it, so the count sees only this run's
		// frames: at least two PNGs from three steps.
		string captures = Path.Combine(AppContext.BaseDirectory, "Captures");
		if (Directory.Exists(captures))
			Directory.Delete(captures, true);
		Engine.PressGUI("Record");
		Engine.Step();
		Engine.PressGUI("Start recording");
		Engine.Step(3);
		Engine.PressGUI("Stop recording");
		Engine.Step();
		Assert.True(Directory.GetFiles(captures, "Pic*.png").Length >= 2);
		Directory.Delete(captures, true);

		Engine.PressGUI("Scene");
		Engine.Step();
		Engine.Type("Credits");
		Engine.Step();
		Engine.PressGUI("+");
		Engine.Step();
		Engine.PressGUI("Credits");
		Engine.Run(0.2f);
		Assert.Equal("Credits", Application.loadedLevelName);
		Assert.Empty(Errors());
	}

	// J33

	[Fact]
	public void TheCreditsScrollAndReturnToTheMenu()
	{
		Engine.LoadLevel("Credits");
		Engine.Run(1f);
		Assert.Contains("Thank you for playing", Engine.ScreenText);
		CreditsScreen credits = UnityEngine.Object.FindObjectOfType<CreditsScreen>();
		// Reads the private scroll offset by reflection. After 1 s it has passed 15.
		Vector2 scroll = (Vector2)typeof(CreditsScreen).GetField("creditsScroll", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(credits);
		Assert.True(scroll.y > 15f);
		Engine.Click(100f, 100f);
		Engine.Run(0.5f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void TheChapterEndingFillsItsLabelsAndItsButtonsWork()
	{
		InfoController.get.SetVariable("Chapter", 2f);
		InfoController.get.SetVariable("Stat_Score", 340f);
		InfoController.get.SetVariable("TotalGatheredHammerCount", 4f);
		InfoController.get.SetVariable("Coins_Ch2", 17f);
		MainController.get.signalEvent += s => signals.Add(s);
		Engine.LoadLevel("Ending_Chapter_2");
		Engine.Run(0.5f);
		// Each text must be a shown label: score 340, coins "17/60", 4 hammers.
		foreach (string text in new[] { "Chapter 2 is over", "Points", "340", "17/60", "4", "The Aesir" })
			Assert.Contains(text, Engine.WidgetText);
		Assert.Contains("Achievement_Story_2", signals);
		Engine.PressWidget("Continue");
		Engine.Run(0.5f);
		// Continue must send its signal exactly once before VillageNight loads.
		Assert.Single(signals, "s_Load_VillageNight");
		Assert.Equal("VillageNight", Application.loadedLevelName);
		Engine.LoadLevel("Ending_Chapter_2");
		Engine.Run(0.5f);
		Engine.PressWidget("Exit");
		Engine.Run(0.5f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Empty(Errors());
	}

	[Fact]
	public void TheFinalEndingCountsAllCoinsAndHammers()
	{
		InfoController.get.SetVariable("TotalGatheredHammerCount", 9f);
		InfoController.get.SetVariable("Coins_Village", 20f);
		InfoController.get.SetVariable("Coins_Dannevirke", 5f);
		Engine.LoadLevel("Ending_Aesir");
		Engine.Run(0.5f);
		// The final ending adds the coins of all levels, 20 + 5 = 25 of 180, with 9 of 9 hammers,
		// and shows no Continue.
		Assert.Contains("25/180", Engine.WidgetText);
		Assert.Contains("9/9", Engine.WidgetText);
		Assert.DoesNotContain("Continue", Engine.WidgetText);
	}

	[Fact]
	public void ReturnToLindisfarneLoadsLindisfarne()
	{
		// A level built only from the common objects and this component, whose Lindisfarne button
		// loads that level.
		Engine.RegisterLevel("Return", () => { Levels.Common(); new GameObject("Return").AddComponent<ReturnToLindisfarne>(); });
		Engine.LoadLevel("Return");
		Engine.Run(0.2f);
		Engine.PressGUI("Lindisfarne");
		Engine.Run(0.3f);
		Assert.Equal("Lindisfarne", Application.loadedLevelName);
	}
}
