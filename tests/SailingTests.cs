// J34 the sailing game (level Sailing_Mini_Game) and J35 the sailing prototype (level Sailing_Prototype).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests drive two sailing levels end to end through the Engine harness. Each one loads a
/// level, presses the intro's widgets and holds the mouse on the sea, then checks the ship, the HUD
/// text, InfoController variables and the signals MainController sends. Most tests end by asserting
/// there are no errors apart from the HUDController's.
/// </summary>
public class SailingTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for every test, so this reset runs before each one. Replacing
	/// each static event with an empty lambda drops the handlers earlier tests added with +=, which
	/// would otherwise keep filling those tests' lists.
	/// </summary>
	public SailingTests()
	{
		// The prototype's events and its entity singleton are static: a new run starts without them.
		GameEvents.gameStarted = s => { };
		GameEvents.gameEnded = s => { };
		GameEvents.modifierPickedUp = (s, m) => { };
		GameEvents.modifierExpired = (s, m) => { };
		GameEvents.modifierExpirationChanged = (s, m) => { };
		GameEvents.StormSpawned = s => { };
		GameEvents.StormDestroyed = s => { };
		GameEvents.windDirectionChanged = s => { };
		// Clearing the private static _singleton lets the next prototype level build its own
		// EntityLogic instead of reusing the last test's. If the field is renamed, GetField
		// returns null and SetValue throws, which fails every test here in its constructor.
		typeof(EntityLogic).GetField("_singleton", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	// The HUDController's own panels come from the interface's part of the HUD; without it its
	// errors are its own, not the sailing game's.
	static string[] SailingErrors()
	{
		// A line is dropped when it contains the text anywhere, so a sailing error whose stack
		// trace passes through HUDController is dropped too.
		return Errors().Where(l => !l.Contains("at HUDController.")).ToArray();
	}

	/// <summary>
	/// GetVariable's untyped result goes through Convert.ToSingle, so values stored as int or as
	/// float both compare with float literals. A value that Convert can't read as a number throws.
	/// </summary>
	static float Var(string name)
	{
		return Convert.ToSingle(InfoController.get.GetVariable(name));
	}

	/// <summary>
	/// The ship is looked up by name on every read, so it is the ship of the level loaded now. If
	/// no object has that name, Find gives null and .transform throws.
	/// </summary>
	static Transform ShipObject
	{
		get { return GameObject.Find("ShipController").transform; }
	}

	// The intro shows; Start opens the route's map; closing the map starts the route.
	static void StartRoute(string level, params string[] flags)
	{
		// The flags are set after the load and before any frame runs, so the route the level picks
		// in its first half second already sees them; the route theory passes the routes already
		// done this way.
		Engine.LoadLevel(level);
		foreach (string flag in flags)
			InfoController.get.SetVariable(flag);
		Engine.Run(0.5f);
		// PressWidget's result is asserted, so a missing Start or Close widget fails here rather
		// than at a later, less telling assertion.
		Assert.True(Engine.PressWidget(Local.STR["GUI_SailingGame_Start"]));
		Engine.Run(0.5f);
		Assert.True(Engine.PressWidget("CloseButton"));
		Engine.Run(0.5f);
	}

	// The mouse held on the sea a distance ahead of the ship, for a while.
	static void SailToward(Vector3 offset, float seconds)
	{
		// The target is turned into a screen point only once. The camera keeps a fixed offset from
		// the ship (the first test asserts it), so the held point stays about the same distance
		// ahead of the ship as it sails, rather than marking a fixed spot on the sea.
		Vector3 screen = Camera.main.WorldToScreenPoint(ShipObject.position + offset);
		Engine.MouseMove(screen.x, screen.y);
		Engine.MouseButton(0, true);
		Engine.Run(seconds);
		Engine.MouseButton(0, false);
		// One step after the release lets the game see the button go up before the caller asserts,
		// so momentum and end states are read after the release.
		Engine.Step();
	}

	[Fact]
	public void TheShipSailsTheFirstRouteEatingTwoPickupsToTheEndAndProceeds()
	{
		// QuestState goes from 70 to 71 on Start, to 72 when the map closes and to 73 when the
		// route ends.
		List<string> signals = new List<string>();
		Engine.LoadLevel("Sailing_Mini_Game");
		Engine.Run(0.5f);
		Assert.Contains(Local.STR["GUI_SailingGame_Intro_1"], Engine.WidgetText);
		Assert.Equal(70f, Var("QuestState"));
		Engine.PressWidget("Start");
		Engine.Run(0.5f);
		Assert.Equal(71f, Var("QuestState"));
		Engine.PressWidget("CloseButton");
		Engine.Run(0.5f);
		Assert.Equal(72f, Var("QuestState"));
		Assert.True(SailingGameController.get.GameRunning);

		// Five seconds of holding straight ahead reach the first pickup.
		SailToward(new Vector3(0f, 0f, 5f), 5f);
		Assert.True(SailingGameController.get.foodRemaining > 10f, "a pickup adds 10 to the food");
		Assert.Equal(1f, GameObject.Find("Bread").GetComponent<UISprite>().fillAmount);
		Assert.Contains("00:05", Engine.WidgetText);
		// The camera follows the ship from behind and above; the sea stays under it.
		Assert.Equal(ShipObject.position + new Vector3(0f, 18f, -10.4f), CameraController.get.position);
		Assert.Equal(ShipObject.position.z, GameObject.Find("Sea").transform.position.z, 3);

		SailToward(new Vector3(0f, 0f, 5f), 8f);
		Assert.False(SailingGameController.get.GameRunning);
		// The score is 30 plus the food time left, rounded up: with 12.3 s left, 30 + 13 = 43.
		Assert.Equal(30f + Mathf.Ceil(SailingGameController.get.FoodTimeRemaining), Var("Stat_Score"));
		Assert.True(SailingGameController.get.FoodTimeRemaining > 10f, "both pickups were eaten");
		Assert.Contains("You have reached Jutland!", Engine.WidgetText);
		// "Time: 00:1" matches any time from 10 to 19 seconds; here the route took about 13 s of
		// holding.
		Assert.Contains("Time: 00:1", Screen());
		Assert.Equal(73f, Var("QuestState"));

		// Subscribing only now keeps the level's earlier signals out, so the list holds just what
		// Proceed sends.
		MainController.get.signalEvent += signals.Add;
		Engine.PressWidget(Local.STR["GUI_SailingGame_Proceed"]);
		Assert.Contains("s_Load_DannevirkeFromSailing", signals);
		Assert.True(InfoController.get.IsVariableSet("FirstSailingGameDone"));
		Assert.Empty(SailingErrors());
	}

	/// <summary>
	/// Each row is one route, picked by the routes already done. With no flags the ship starts at
	/// the origin heading +z; with the first route done it starts at (100,0,0) heading +x; with
	/// both done it starts at (0,0,100) heading −z. The quest state, load signal, flag and next
	/// level follow from the row.
	/// </summary>
	[Theory]
	[InlineData(new string[0], 0f, 0f, 1f, 72f, "s_Load_DannevirkeFromSailing", "FirstSailingGameDone", "Dannevirke")]
	[InlineData(new[] { "FirstSailingGameDone" }, 100f, 1f, 0f, 76f, "s_Load_EnglishBeachFromSailing", "SecondSailingGameDone", "English_Beach")]
	[InlineData(new[] { "FirstSailingGameDone", "SecondSailingGameDone" }, 0f, 0f, -1f, 80f, "s_Load_VillageWinterFromSailing", null, "VillageWinter")]
	public void TheRouteFollowsTheRoutesDoneAndProceedsToItsLevel(string[] done, float startX, float headingX, float headingZ, float questState, string signal, string flagSet, string level)
	{
		List<string> signals = new List<string>();
		StartRoute("Sailing_Mini_Game", done);
		Assert.Equal(questState, Var("QuestState"));
		// The start's z comes from the heading: only the −z route starts at z = 100, so the third
		// row expects (0, 0, 100) and the others z = 0.
		Assert.Equal(new Vector3(startX, 0f, headingZ < 0f ? 100f : 0f), ShipObject.position);
		// The heading scaled by 5 and held for 13 s matches the first test's 5 + 8 seconds.
		SailToward(new Vector3(headingX, 0f, headingZ) * 5f, 13f);
		// The outro key counts the routes: with two routes done it is "GUI_SailingGame_Outro_3".
		Assert.Contains(Local.STR["GUI_SailingGame_Outro_" + (done.Length + 1)], Engine.WidgetText);
		MainController.get.signalEvent += signals.Add;
		Engine.PressWidget(Local.STR["GUI_SailingGame_Proceed"]);
		// Only the first two signals are compared: the route's load signal, then the mini-game's
		// exit. Whatever the next level sends after them is ignored.
		Assert.Equal(new[] { signal, "s_Sailing_Mini_GameExit" }, signals.Take(2));
		Assert.Equal(level, Application.loadedLevelName);
		// The last route sets no flag, so its row passes null and this check is skipped.
		if (flagSet != null)
			Assert.True(InfoController.get.IsVariableSet(flagSet));
		Assert.Empty(SailingErrors());
	}

	[Fact]
	public void TheFoodRunsOutWithTimeAndRetryPutsTheShipBackAtTheStart()
	{
		StartRoute("Sailing_Mini_Game");
		// While the map is open the time stands still.
		Engine.PressWidget("BtnMap");
		Engine.Run(3f);
		Engine.PressWidget("CloseButton");
		Engine.Run(0.5f);
		// The narrow range holds because the three seconds with the map open took no food; only
		// the half seconds around the map count.
		Assert.InRange(SailingGameController.get.foodRemaining, 8.5f, 9.5f);
		// Held off to the side of the straight course the first test sails, the ship doesn't make
		// the end within ten seconds, and the food runs out.
		SailToward(new Vector3(3f, 0f, 1f), 10f);
		Assert.False(SailingGameController.get.GameRunning);
		Assert.Contains("Your crew ran out of bread before you reached Jutland.", Engine.WidgetText);
		// A failed route offers Retry and no Proceed.
		Assert.DoesNotContain(Local.STR["GUI_SailingGame_Proceed"], Engine.WidgetText);

		// Retry puts the ship back at the origin and shows the intro again. The same Start and
		// Close steps as in StartRoute then restart the route.
		Engine.PressWidget(Local.STR["GUI_SailingGame_FailureRetry"]);
		Engine.Run(0.5f);
		Assert.Equal(Vector3.zero, ShipObject.position);
		Assert.Contains(Local.STR["GUI_SailingGame_Intro_1"], Engine.WidgetText);
		Engine.PressWidget(Local.STR["GUI_SailingGame_Start"]);
		Engine.Run(0.5f);
		Engine.PressWidget("CloseButton");
		Engine.Run(0.5f);
		Assert.True(SailingGameController.get.GameRunning);
		// Only active FoodPickup objects are counted: after the retry, two pickups are live again.
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "FoodPickup" && t.gameObject.activeInHierarchy));
		Assert.Empty(SailingErrors());
	}

	[Fact]
	public void NjordSpeedsTheShipUp()
	{
		Engine.LoadLevel("Sailing_Mini_Game");
		// The god choices are replaced with Njord alone and his flag is set before the first
		// frame, so the level starts with Njord chosen.
		GodsController.get.godChoices = new[] { new GodChoice { name = "Njord", god = God.Njord } };
		InfoController.get.SetVariable("God_Njord_Selected");
		Engine.Run(0.5f);
		Engine.PressWidget("Start");
		Engine.Run(0.5f);
		Engine.PressWidget("CloseButton");
		Engine.Run(0.5f);
		// The first two seconds bring the ship up to full speed; only the second, one-second run
		// is measured.
		SailToward(new Vector3(0f, 0f, 5f), 2f);
		Vector3 from = ShipObject.position;
		// At the default frame time of 1/30 s, one second is 30 frames: 30 × (0.1 + 0.06) = 4.8
		// units, against 3 without Njord. The assertion rounds to one decimal.
		SailToward(new Vector3(0f, 0f, 5f), 1f);
		// 0.1 + 0.06 a frame at full speed, against 0.1 without Njord.
		Assert.Equal(4.8f, Vector3.Distance(from, ShipObject.position), 1);
	}

	// The wake foams while the ship sails and stops once it has drifted to a halt.
	[Fact]
	public void TheWakeFoamPlaysWhileTheShipSails()
	{
		StartRoute("Sailing_Mini_Game");
		ParticleSystem wake = ShipObject.Find("WakeFoam").GetComponent<ParticleSystem>();
		// At rest, before any sailing, the wake isn't playing.
		Assert.False(wake.isPlaying);
		SailToward(new Vector3(0f, 0f, 5f), 2f);
		Assert.True(wake.isPlaying);
		// Five seconds with the button up let the ship drift to a halt, and the wake stops.
		Engine.Run(5f);
		Assert.False(wake.isPlaying);
	}

	[Fact]
	public void HittingLandBouncesTheShipBackAndTheMouseIsIgnoredWhileTheIntroShows()
	{
		Engine.LoadLevel("Sailing_Mini_Game");
		Engine.Run(0.5f);
		// While the intro shows, holding the mouse toward the sea for two seconds leaves the ship
		// at the origin.
		SailToward(new Vector3(5f, 0f, 5f), 2f);
		Assert.Equal(Vector3.zero, ShipObject.position);

		Engine.PressWidget("Start");
		Engine.Run(0.5f);
		Engine.PressWidget("CloseButton");
		Engine.Run(0.5f);
		// The mouse is held toward (6, 0, 14) and up to 300 frames (10 s at 1/30 s) are stepped
		// until the HitLand sound plays. hit keeps the position from before that frame, where the
		// ship was when it struck.
		Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(6f, 0f, 14f));
		Engine.MouseMove(screen.x, screen.y);
		Engine.MouseButton(0, true);
		Vector3 hit = Vector3.zero;
		for (int i = 0; i < 300 && hit == Vector3.zero; i++)
		{
			Vector3 before = ShipObject.position;
			Engine.Step();
			if (AudioController.get.IsPlaying("HitLand"))
				hit = before;
		}
		Assert.NotEqual(Vector3.zero, hit);
		// The heading is read before the release; the bounce is measured back along it.
		Vector3 forward = ShipObject.forward;
		Engine.MouseButton(0, false);
		// The assertion below rounds to whole units, so the ship ends within half a unit of the
		// point three units back from the hit. The model's local offset must also be back at zero,
		// so the bounce has settled within 0.6 s.
		Engine.Run(0.6f);
		// Three units back along its heading, where no land is.
		Assert.Equal(0f, Vector3.Distance(hit - forward * 3f, ShipObject.position), 0);
		Assert.Equal(Vector3.zero, ShipObject.Find("ShipModel").localPosition);
		Assert.Empty(SailingErrors());
	}

	/// <summary>
	/// The storm chance is set after the load and before any frame, so the prototype uses it from
	/// its start; a chance of 0 keeps storms out of the steering tests. Tests keep the returned
	/// state and read it after later frames.
	/// </summary>
	static GameState StartPrototype(float stormChance)
	{
		Engine.LoadLevel("Sailing_Prototype");
		Config.singleton.chanceOfNewStormPrSecond = stormChance;
		Engine.Run(0.5f);
		return GameLogic.singleton.state;
	}

	[Fact]
	public void ThePrototypeRunsOnceTheIntroMapIsLeftAndEndsAtTheDestination()
	{
		List<GameState> ended = new List<GameState>();
		GameState state = StartPrototype(0f);
		GameEvents.gameEnded += ended.Add;
		// A click at a screen pixel before the intro is left neither starts the game nor moves the
		// ship.
		Engine.Click(700f, 600f);
		Assert.False(state.gameIsRunning);
		Assert.Equal(Ship.Momentum.Idle, state.ship.momentum);
		Engine.PressWidget("Start");
		Engine.Run(0.5f);
		Engine.PressWidget("CloseButton");
		Engine.Run(0.5f);
		Assert.True(state.gameIsRunning);
		// It sets off the way its start faces.
		Assert.Equal(0f, state.ship.direction.x, 4);
		Assert.Equal(1f, state.ship.direction.z, 4);

		// SailToward releases the button and steps once, so after three seconds of holding the
		// ship has begun braking.
		SailToward(new Vector3(0f, 0f, 20f), 3f);
		Assert.Equal(Ship.Momentum.Braking, state.ship.momentum);
		Assert.Contains("SpeedModifier active !\n", Engine.WidgetText);
		// After 11.5 s of holding in all the ship reaches the destination, and gameEnded has fired
		// exactly once.
		SailToward(new Vector3(0f, 0f, 20f), 8.5f);
		Assert.Single(ended);
		Assert.False(state.gameIsRunning);
		Assert.Contains("You have reached Jutland!", Engine.WidgetText);
		// Proceeding after the end leaves the game stopped.
		Engine.PressWidget(Local.STR["GUI_SailingGame_Proceed"]);
		Engine.Run(0.5f);
		Assert.False(state.gameIsRunning);
		Assert.Empty(SailingErrors());
	}

	// Steered toward a point ahead on its left, the ship turns as fast and sails as far at 60
	// frames a second as at 30.
	[Theory]
	[InlineData(30)]
	[InlineData(60)]
	public void ThePrototypeShipSailsAndTurnsAlikeAtAnyFrameRate(int framesASecond)
	{
		GameState state = StartPrototype(0f);
		Engine.PressWidget("Start");
		Engine.Run(0.5f);
		Engine.PressWidget("CloseButton");
		Engine.Run(0.5f);
		// The frame time changes only after the intro, so the intro's widgets run at the default
		// rate. finally restores 1/30 s even when an assertion fails, so later tests keep that
		// rate.
		Engine.frameTime = 1f / framesASecond;
		try
		{
			SailToward(new Vector3(-10f, 0f, 10f), 0.3f);
			// After 0.3 s the heading's x lies between −0.5 and −0.37 at both rates, so the turn
			// doesn't depend on the number of frames.
			Assert.InRange(state.ship.direction.x, -0.5f, -0.37f);
			SailToward(new Vector3(-10f, 0f, 10f), 2f);
		}
		finally
		{
			Engine.frameTime = 1f / 30f;
		}
		// After 2.3 s of holding, both rates leave the ship within 0.1 of (−2.93, 0, 3.07).
		Assert.InRange(Vector3.Distance(new Vector3(-2.93f, 0f, 3.07f), state.ship.position), 0f, 0.1f);
	}

	[Fact]
	public void PickupsStackModifiersThatChangeSpeedAndTimeThenExpire()
	{
		List<Modifier> expired = new List<Modifier>();
		GameState state = StartPrototype(0f);
		Engine.PressWidget("Start");
		Engine.Run(0.5f);
		Engine.PressWidget("CloseButton");
		Engine.Run(0.5f);
		GameEvents.modifierExpired += (s, m) => expired.Add(m);
		// The static CommandInterpreter calls grant the pickups directly, without sailing to them.
		CommandInterpreter.GotSpeedPickup();
		CommandInterpreter.GotSpeedPickup();
		CommandInterpreter.GotTimePickup();
		// Two speed pickups raise the speed from 3 (the value after expiry, below) to 6. The time
		// pickup halves the time increment, so one second of frames adds 0.5 to elapsed.
		Assert.Equal(6f, state.shipSpeedAfterModifiers(), 4);
		Assert.Equal(0.5f, state.timeIncrementFactor);
		float elapsed = state.elapsed;
		Engine.Run(1f);
		Assert.Equal(0.5f, state.elapsed - elapsed, 1);
		Assert.Contains("SpeedModifier active !\nTimeModifier active !\n", Engine.WidgetText);
		Assert.Contains("5 seconds\n3 seconds!\n", Engine.WidgetText);
		// By 3.5 s after the pickups, all three modifiers have expired, the list is empty and the
		// speed is back at 3.
		Engine.Run(2.5f);
		Assert.Equal(3, expired.Count);
		Assert.Empty(state.modifiers);
		Assert.Equal(3f, state.shipSpeedAfterModifiers(), 4);
		Assert.DoesNotContain("SpeedModifier active !\n", Engine.WidgetText);
	}

	[Fact]
	public void StormsSpawnNearTheShipPullItAndLeaveOutOfRangeAsTheWindTurns()
	{
		List<Storm> spawned = new List<Storm>();
		List<Storm> destroyed = new List<Storm>();
		int windChanges = 0;
		// A chance of 1 a second makes a storm spawn once the game runs. The handlers are added
		// before Start, so the first spawn is caught.
		GameState state = StartPrototype(1f);
		GameEvents.StormSpawned += spawned.Add;
		GameEvents.StormDestroyed += destroyed.Add;
		GameEvents.windDirectionChanged += s => windChanges++;
		Engine.PressWidget("Start");
		Engine.Run(0.5f);
		Engine.PressWidget("CloseButton");
		Engine.Run(0.5f);
		// The first storm lands 2 to 6 units from (0, 1, 0), and its scene object, found through
		// the storms dictionary, sits at the storm's position.
		Assert.InRange(Vector3.Distance(spawned[0].position, new Vector3(0f, 1f, 0f)), 2f, 6f);
		Assert.Equal(spawned[0].position, StormController.singleton.storms[spawned[0]].transform.position);

		// Over 10.5 s the wind turns twice.
		SailToward(new Vector3(0f, 0f, 20f), 10.5f);
		Assert.Equal(2, windChanges);
		Assert.NotEmpty(destroyed);
		Assert.All(destroyed, s => Assert.False(StormController.singleton.storms.ContainsKey(s)));
		// A storm 21 units from the origin is out of range and one 19 units away is not, so the
		// range ends between those two distances.
		Assert.True(new Storm { position = new Vector3(0f, 0f, 21f) }.IsOutOfRange(Vector3.zero));
		Assert.False(new Storm { position = new Vector3(0f, 0f, 19f) }.IsOutOfRange(Vector3.zero));
		// The dictionary holds exactly the storms that were spawned and not destroyed.
		Assert.Equal(spawned.Count - destroyed.Count, StormController.singleton.storms.Count);
		// The storms it met pushed it off the line it was steered along.
		Assert.NotEqual(0f, state.ship.position.x, 1);
		Assert.Empty(SailingErrors());
	}

	[Fact]
	public void LandBouncesThePrototypeShipBackAndAClickOffTheSeaSteersNothing()
	{
		GameState state = StartPrototype(0f);
		Engine.PressWidget("Start");
		Engine.Run(0.5f);
		Engine.PressWidget("CloseButton");
		Engine.Run(0.5f);
		// The offset subtracts the ship's position, so the mouse aims at the world point (0, 0,
		// 12); half a second there leaves the ship at the origin.
		SailToward(new Vector3(0f, 0f, 12f) - ShipObject.position, 0.5f);
		Assert.Equal(Vector3.zero, state.ship.position);

		// Aiming at (9, 0, 6), frames are stepped until the ship's object rises above 0.3, which
		// marks the bounce; hit records the state's position at that frame.
		Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(9f, 0f, 6f));
		Engine.MouseMove(screen.x, screen.y);
		Engine.MouseButton(0, true);
		Vector3 hit = Vector3.zero;
		for (int i = 0; i < 300 && hit == Vector3.zero; i++)
		{
			Engine.Step();
			if (ShipObject.position.y > 0.3f)
				hit = state.ship.position;
		}
		Assert.NotEqual(Vector3.zero, hit);
		Engine.MouseButton(0, false);
		// Within 1.5 s of the release the ship is idle, more than 2.5 units from the hit and
		// outside the corner x ≥ 5, z ≥ 6 that the message calls land.
		Engine.Run(1.5f);
		Assert.Equal(Ship.Momentum.Idle, state.ship.momentum);
		Assert.True(Vector3.Distance(hit, state.ship.position) > 2.5f);
		Assert.True(state.ship.position.x < 5f || state.ship.position.z < 6f, "out of the land");
		Assert.Empty(SailingErrors());
	}
}
