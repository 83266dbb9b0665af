// The story engine (J10-J14): InfoController variables, signals changing agents' timeline states,
// and the actions those states queue, each put on a state by its component as a scene holds it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a scene in code through Level, then sends signals through MainController and
/// checks agents, InfoController variables, render settings and the recorded signals.
/// </summary>
public class StoryEngineTests : GameTest
{
	/// <summary>
	/// Every signal MainController sends after Level subscribes is recorded. The first two are the
	/// level's load and first-load signals, which is why several tests skip two.
	/// </summary>
	readonly List<string> signals = new List<string>();

	// A story level ("ConversationTest" is one of the game's scenes): the main controller, the camera
	// rig, the scene's input controller and what the test adds.
	void Level(Action build)
	{
		// The builder runs Levels.Common before the test's build, so MainController and the camera
		// rig exist when the test's agents are made. All five cursors are set to one
		// BRASANOMouseCursor component, so no cursor MouseController switches to is null.
		Engine.RegisterLevel("ConversationTest", () =>
		{
			Levels.Common();
			MouseController mouse = new GameObject("MouseController").AddComponent<MouseController>();
			mouse.normalCursor = mouse.talkCursor = mouse.walkCursor = mouse.unavailableCursor = mouse.loadingCursor = mouse.gameObject.AddComponent<BRASANOMouseCursor>();
			build();
		});
		Engine.LoadLevel("ConversationTest");
		// Subscribing after LoadLevel still catches the load signals, which are sent during the
		// two steps that follow.
		MainController.get.signalEvent += signals.Add;
		Engine.Step(2);
	}

	/// <summary>
	/// The agent's scene is set to match the registered level.
	/// </summary>
	static T MakeAgent<T>(string name) where T : Agent
	{
		T agent = new GameObject(name).AddComponent<T>();
		agent.scene = Scene.ConversationTest;
		agent.name = name;
		return agent;
	}

	/// <summary>
	/// AddState puts a TimelineInitComponent first in the state's actions; the cast throws if it
	/// doesn't. Its position is where the agent is placed when the state starts (the first signal
	/// test asserts this), and it is returned so callers can turn off forcePosition.
	/// </summary>
	static TimelineInitComponent State(Agent agent, string state, Vector3 at)
	{
		agent.AddState(state);
		TimelineInitComponent init = (TimelineInitComponent)agent.GetState(state).actions[0];
		init.position = at;
		return init;
	}

	/// <summary>
	/// With null as the action to follow, the component goes at the state's end, so actions run in
	/// the order Add is called.
	/// </summary>
	static T Add<T>(Agent agent, string state) where T : AgentActionComponent
	{
		T component = agent.gameObject.AddComponent<T>();
		agent.GetState(state).AddAction(component, null);
		return component;
	}

	/// <summary>
	/// First throws when no agent has the name, so this works only after the level's steps have
	/// registered the agents.
	/// </summary>
	static Agent Find(string name)
	{
		return MainController.get.agents.First(a => a.gameObject.name == name);
	}

	/// <summary>
	/// The animation name is read from the agent's storageData, the table that the save tests also
	/// round-trip.
	/// </summary>
	static string Animation(Agent agent)
	{
		return (string)agent.storageData["animationInfo.animationName"];
	}

	// J10

	[Fact]
	public void VariablesAreSetModifiedAndClearedAndSubscribersAreToldBeforeAndAfter()
	{
		Level(() => { });
		InfoController info = InfoController.get;
		List<string> told = new List<string>();
		info.SubscribeToVariable("Coins", (before, after) => told.Add("Coins " + before + ">" + after));
		info.SubscribeToPartialVariable("God_", (name, before, after) => told.Add(name + " " + before + ">" + after));
		// Coins goes 0 → 3 → 5, then 5 + 10 = 15 is clamped to the maximum of 8. The prefix
		// subscriber hears God_Thor_Selected go 0 → 1 → 0. The Hero strings are appended ("Ulf" +
		// "rik") with no subscriber told.
		info.SetVariable("Coins", 3);
		info.ModifyVariable("Coins", 2f);
		info.ModifyVariable("Coins", 10f, 0f, 8f);
		info.SetVariable("God_Thor_Selected");
		info.ClearVariable("God_Thor_Selected");
		info.SetVariable("Hero", "Ulf");
		info.ModifyVariable("Hero", "rik");
		Assert.Equal(new[] { "Coins 0>3", "Coins 3>5", "Coins 5>8", "God_Thor_Selected 0>1", "God_Thor_Selected 1>0" }, told);
		Assert.Equal(8f, info.GetVariable<float>("Coins"));
		Assert.Equal("Ulfrik", info.GetVariable<string>("Hero"));
		// A cleared variable is still known but no longer set; an unknown one returns the given
		// default, or 0 without one.
		Assert.False(info.IsVariableSet("God_Thor_Selected"));
		Assert.True(info.HasVariable("God_Thor_Selected"));
		Assert.False(info.IsVariableSet("Unknown"));
		Assert.Equal("none", info.GetVariable("Unknown", "none"));
		Assert.Equal(0f, info.GetVariable("Unknown"));

		// Assigning the saved table back after Clear restores both the number and the string.
		Hashtable saved = info.storageData;
		info.Clear();
		Assert.Empty(info.GetAllKeys());
		info.storageData = saved;
		Assert.Equal(8f, info.GetVariable<float>("Coins"));
		Assert.Equal("Ulfrik", info.GetVariable<string>("Hero"));
	}

	[Fact]
	public void APartialSubscriberThatUnsubscribedIsNotToldAndTheVariableIsSet()
	{
		Level(() => { });
		InfoController info = InfoController.get;
		List<string> told = new List<string>();
		PartialVariableChanged god = (name, before, after) => told.Add(name);
		info.SubscribeToPartialVariable("God_", god);
		// UnsubscribeFromVariable with the same prefix and delegate also removes a prefix
		// subscription, so setting a matching variable tells nobody yet still sets it.
		info.UnsubscribeFromVariable("God_", god);
		info.SetVariable("God_Odin_Selected");
		Assert.Empty(told);
		Assert.True(info.IsVariableSet("God_Odin_Selected"));
	}

	[Fact]
	public void VariableConditionsCompareTheVariableWithTheirValue()
	{
		Level(() => { });
		InfoController.get.SetVariable("Coins", 5f);
		// Coins is 5. NONE passes even for an unknown variable. GREATER_THEN and LESS_THEN are
		// strict: 5 > 5 fails while 5 ≥ 5 passes. EQUAL on an unknown variable fails against 5.
		Func<VARIABLE_CONDITION, string, float, bool> test = (c, v, x) => new VariableCondition { condition = c, variable = v, value = x };
		Assert.True(test(VARIABLE_CONDITION.NONE, "Unknown", 0));
		Assert.True(test(VARIABLE_CONDITION.IF, "Coins", 0));
		Assert.False(test(VARIABLE_CONDITION.IF, "Unknown", 0));
		Assert.True(test(VARIABLE_CONDITION.IF_NOT, "Unknown", 0));
		Assert.True(test(VARIABLE_CONDITION.GREATER_THEN, "Coins", 4));
		Assert.False(test(VARIABLE_CONDITION.GREATER_THEN, "Coins", 5));
		Assert.True(test(VARIABLE_CONDITION.GREATER_THEN_EQUAL, "Coins", 5));
		Assert.True(test(VARIABLE_CONDITION.LESS_THEN, "Coins", 6));
		Assert.True(test(VARIABLE_CONDITION.LESS_THEN_EQUAL, "Coins", 5));
		Assert.False(test(VARIABLE_CONDITION.LESS_THEN_EQUAL, "Coins", 4));
		Assert.True(test(VARIABLE_CONDITION.EQUAL, "Coins", 5));
		Assert.False(test(VARIABLE_CONDITION.EQUAL, "Unknown", 5));
	}

	// J11

	[Fact]
	public void ASignalChangesTheStatesThatListenAndTheirActionsRunFrameByFrame()
	{
		Level(() =>
		{
			// Ulf starts at (2,0,3), waits 1 s and sends Ready. Bo waits for Ready, then sends
			// Outro with activateState, which goes out as "s_Outro" and moves Ulf to his s_Outro
			// position (6,0,0).
			Agent ulf = MakeAgent<Agent>("Ulf");
			State(ulf, "s_Intro", new Vector3(2, 0, 3));
			Add<WaitActionComponent>(ulf, "s_Intro").time = 1f;
			Add<SendSignalActionComponent>(ulf, "s_Intro").signal = "Ready";
			State(ulf, "s_Outro", new Vector3(6, 0, 0));
			Agent bo = MakeAgent<CutsceneAgent>("Bo");
			State(bo, "s_Intro", new Vector3(0, 0, 0));
			Add<WaitForSignalActionComponent>(bo, "s_Intro").signal = "Ready";
			SendSignalActionComponent activate = Add<SendSignalActionComponent>(bo, "s_Intro");
			activate.signal = "Outro";
			activate.activateState = true;
		});
		// A signal no state listens to is still sent and recorded.
		MainController.get.SendSignal("s_Nobody");
		MainController.get.SendSignal("s_Intro");
		Engine.Step(1);
		Assert.Equal(new Vector3(2, 0, 3), Find("Ulf").position);
		// Bo is a cutscene agent: a cutscene plays while it has actions to run.
		Assert.True(InfoController.get.IsVariableSet("CutsceneActive"));
		// After 0.9 s, Ready hasn't been sent; 0.2 s later the one-second wait has ended, Bo has
		// run on, and the cutscene flag is cleared.
		Engine.Run(0.9f);
		Assert.DoesNotContain("Ready", signals);
		Engine.Run(0.2f);
		Assert.Equal(new[] { "s_Nobody", "s_Intro", "Ready", "s_Outro" }, signals.Skip(2));
		Assert.Equal(new Vector3(6, 0, 0), Find("Ulf").position);
		Assert.False(InfoController.get.IsVariableSet("CutsceneActive"));
		Assert.Empty(Errors());
	}

	[Fact]
	public void AnActionAddedAfterOneThatIsNotInTheStateGoesAtItsEndAndRuns()
	{
		// The action to follow belongs to s_Outro, not s_Intro, so AddAction logs "Couldn't find
		// action" and appends ready after wait. The init component stays first, and the action
		// still runs on the state's signal.
		TimelineState intro = null;
		WaitActionComponent wait = null;
		SendSignalActionComponent ready = null;
		Level(() =>
		{
			Agent ulf = MakeAgent<Agent>("Ulf");
			State(ulf, "s_Intro", Vector3.zero);
			State(ulf, "s_Outro", Vector3.zero);
			WaitActionComponent elsewhere = Add<WaitActionComponent>(ulf, "s_Outro");
			wait = Add<WaitActionComponent>(ulf, "s_Intro");
			ready = ulf.gameObject.AddComponent<SendSignalActionComponent>();
			ready.signal = "Ready";
			intro = ulf.GetState("s_Intro");
			intro.AddAction(ready, elsewhere);
		});
		Assert.Contains(Engine.Log, l => l.Contains("Couldn't find action"));
		Assert.IsType<TimelineInitComponent>(intro.actions[0]);
		Assert.Equal(new TimelineComponent[] { wait, ready }, intro.actions.Skip(1));
		MainController.get.SendSignal("s_Intro");
		Engine.Step(2);
		Assert.Contains("Ready", signals);
	}

	[Fact]
	public void ATriggerWhoseStateIsAVariableSendsTheStateTheVariableHolds()
	{
		// A state beginning with "#" names a variable: Door sends "s_" plus DoorState's value,
		// "s_Hall". Gate's variable is unknown, so it sends "s_" alone and logs a warning. Both
		// clicks return true.
		Level(() =>
		{
			TriggerBox door = new GameObject("Door").AddComponent<TriggerBox>();
			door.triggerType = AREA_TRIGGER_TYPE.CLICK;
			door.state = "#DoorState";
			TriggerBox gate = new GameObject("Gate").AddComponent<TriggerBox>();
			gate.triggerType = AREA_TRIGGER_TYPE.CLICK;
			gate.state = "#Unknown";
		});
		InfoController.get.SetVariable("DoorState", "Hall");
		Assert.True(GameObject.Find("Door").GetComponent<TriggerBox>().Click());
		Assert.True(GameObject.Find("Gate").GetComponent<TriggerBox>().Click());
		Assert.Equal(new[] { "s_Hall", "s_" }, signals.Skip(2));
		Assert.Contains("Warning: Unknown not found in variable table", Engine.Log);
	}

	[Fact]
	public void WaitForSignalEndsOnItsSignalSentEarlierThatFrameOrLaterAndAfterARestore()
	{
		Level(() =>
		{
			Agent ulf = MakeAgent<Agent>("Ulf");
			State(ulf, "s_Listen", Vector3.zero);
			Add<WaitForSignalActionComponent>(ulf, "s_Listen").signal = "Go";
			Add<SendSignalActionComponent>(ulf, "s_Listen").signal = "Went";
		});
		// Go is sent before s_Listen in the same frame and still ends the wait on the first step.
		MainController.get.SendSignal("Go");
		MainController.get.SendSignal("s_Listen");
		Engine.Step(1);
		Assert.Contains("Went", signals);

		signals.Clear();
		// Go sent a frame before the state starts doesn't count, so the wait stays open. After the
		// queue is saved, cleared and restored, a fresh Go ends it.
		MainController.get.SendSignal("Go");
		Engine.Step(1);
		MainController.get.SendSignal("s_Listen");
		Engine.Step(2);
		Assert.DoesNotContain("Went", signals);
		Agent ulfAgent = Find("Ulf");
		Hashtable saved = ulfAgent.storageData;
		ulfAgent.ClearQueue();
		ulfAgent.storageData = saved;
		MainController.get.SendSignal("Go");
		Engine.Step(1);
		Assert.Contains("Went", signals);
	}

	// J12

	[Fact]
	public void FlowActionsSetTimeScaleAndFogAndADebugStepPassesOn()
	{
		// Fog applies on the first step, in linear mode. The debug action doesn't hold the queue.
		// The time scale stays 1 until the one-second wait has ended.
		Level(() =>
		{
			Agent ulf = MakeAgent<Agent>("Ulf");
			State(ulf, "s_Night", Vector3.zero);
			FogActionComponent fog = Add<FogActionComponent>(ulf, "s_Night");
			fog.fog = true;
			fog.fogDensity = 0.05f;
			fog.fogColor = Color.black;
			Add<DebugActionComponent>(ulf, "s_Night").ID = "Night";
			Add<WaitActionComponent>(ulf, "s_Night").time = 1f;
			Add<TimeScaleActionComponent>(ulf, "s_Night").timeScale = 0.5f;
		});
		MainController.get.SendSignal("s_Night");
		Engine.Step(1);
		Assert.True(RenderSettings.fog);
		Assert.Equal(0.05f, RenderSettings.fogDensity);
		Assert.Equal(Color.black, RenderSettings.fogColor);
		Assert.Equal(FogMode.Linear, RenderSettings.fogMode);
		Engine.Run(0.9f);
		Assert.Equal(1f, Time.timeScale);
		Engine.Run(0.2f);
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void LoadLevelResolvesChapterEndingsTheGodEndingAndVariableNamesAndSaysTheLevelIsLeft()
	{
		Level(() => MakeAgent<Agent>("Ulf"));
		// Each load reloads ConversationTest first, so Ulf is fresh and the signal list is
		// cleared. Variables survive these loads: Chapter is still 2 in later calls.
		Action<string, string> load = (level, expected) =>
		{
			Engine.LoadLevel("ConversationTest");
			Engine.Step(2);
			signals.Clear();
			Find("Ulf").AddAction(new LoadLevelAction(level));
			Engine.Step(3);
			Assert.Equal(expected, Application.loadedLevelName);
			Assert.Contains("s_ConversationTestExit", signals);
		};
		InfoController.get.SetVariable("Chapter", 2f);
		// "Ending_Chapter" gets the chapter number; "Ending" gives Ending_Aesir until
		// God_Christian_Selected is set, then Ending_Christianity; "@" reads the level name from a
		// variable.
		load("Ending_Chapter", "Ending_Chapter_2");
		load("Ending", "Ending_Aesir");
		InfoController.get.SetVariable("God_Christian_Selected");
		load("Ending", "Ending_Christianity");
		InfoController.get.SetVariable("NextLevel", "Credits");
		load("@NextLevel", "Credits");
		// An unknown variable resolves to an empty name. The load fails with a logged error,
		// ConversationTest stays loaded, and the exit signal was still sent.
		load("@Unknown", "ConversationTest");
		Assert.Contains("Error: LevelLoader: level \"\" did not load", Engine.Log);
	}

	[Fact]
	public void ASavedQueueWithFogAndNotificationActionsIsRestored()
	{
		Level(() =>
		{
			Agent ulf = MakeAgent<Agent>("Ulf");
			State(ulf, "s_Hold", Vector3.zero);
			Add<WaitActionComponent>(ulf, "s_Hold").time = 5f;
			Add<FogActionComponent>(ulf, "s_Hold");
			Add<NotificationActionComponent>(ulf, "s_Hold").notificationID = "StoryNotice";
		});
		// After one step the wait is running and the fog and notification actions are still
		// queued. Saving, clearing and restoring must rebuild all three: index 1 has type
		// "FogAction", and index 2's data keeps its notificationID.
		MainController.get.SendSignal("s_Hold");
		Engine.Step(1);
		Agent agent = Find("Ulf");
		Hashtable saved = agent.storageData;
		agent.ClearQueue();
		agent.storageData = saved;
		Hashtable restored = agent.storageData;
		Assert.Equal(3, restored["actionQueue.Count"]);
		Assert.Equal("FogAction", restored["actionQueue[1].type"]);
		Assert.Equal("StoryNotice", ((Hashtable)restored["actionQueue[2].data"])["notificationID"]);
		Assert.DoesNotContain(Engine.Log, l => l.Contains("Could not instantiate"));
	}

	[Fact]
	public void ARestoredQueueRunsItsFogWithItsSettingsAndItsNotificationSendsItsSignal()
	{
		Level(() =>
		{
			Levels.HUD();
			Agent ulf = MakeAgent<Agent>("Ulf");
			State(ulf, "s_Night", Vector3.zero);
			Add<WaitActionComponent>(ulf, "s_Night").time = 1f;
			FogActionComponent fog = Add<FogActionComponent>(ulf, "s_Night");
			fog.fog = true;
			fog.fogDensity = 0.05f;
			fog.fogColor = Color.black;
			NotificationActionComponent notice = Add<NotificationActionComponent>(ulf, "s_Night");
			notice.headerID = "StoryNoticeHeader";
			notice.notificationID = "StoryNotice";
			notice.signal = "NoticeRead";
		});
		// The queue is restored while the one-second wait is running; 1.5 s later the fog has been
		// applied with its saved settings, and OK on the notification sends its signal.
		MainController.get.SendSignal("s_Night");
		Engine.Step(1);
		Agent agent = Find("Ulf");
		Hashtable saved = agent.storageData;
		agent.ClearQueue();
		agent.storageData = saved;
		Engine.Run(1.5f);
		Assert.True(RenderSettings.fog);
		Assert.Equal(0.05f, RenderSettings.fogDensity);
		Assert.Equal(Color.black, RenderSettings.fogColor);
		Assert.True(Engine.PressWidget("OK"));
		Engine.Run(0.5f);
		Assert.Contains("NoticeRead", signals);
	}

	// J13

	[Fact]
	public void AgentActionsTeleportRotateMoveByMovementTypeAndHide()
	{
		Level(() =>
		{
			// The Pole sits at (0,0,10). Ulf teleports to (0,0,5) and looks at (10,0,5), which is
			// 90° about y. He runs to (4.5,0,5), crawls one unit at speed 0.5 to (4.5,0,6), faces
			// the Pole, waits 0.5 s and hides.
			new GameObject("Pole") { tag = "Pole" }.transform.position = new Vector3(0, 0, 10);
			Agent ulf = MakeAgent<Agent>("Ulf");
			State(ulf, "s_Walk", Vector3.zero);
			Add<TeleportActionComponent>(ulf, "s_Walk").position = new Vector3(0, 0, 5);
			RotateActionComponent look = Add<RotateActionComponent>(ulf, "s_Walk");
			look.type = RotationType.LOOK_AT_POINT;
			look.point = new Vector3(10, 0, 5);
			MoveActionComponent run = Add<MoveActionComponent>(ulf, "s_Walk");
			run.target = new Vector3(4.5f, 0, 5);
			run.movementType = MovementType.FAST;
			MoveActionComponent crawl = Add<MoveActionComponent>(ulf, "s_Walk");
			crawl.target = new Vector3(4.5f, 0, 6);
			crawl.movementType = MovementType.CUSTOM;
			crawl.customSpeed = 0.5f;
			crawl.customAnimation = "Crawl";
			RotateActionComponent face = Add<RotateActionComponent>(ulf, "s_Walk");
			face.type = RotationType.LOOK_AT_OBJECT;
			face.objectTag = "Pole";
			Add<WaitActionComponent>(ulf, "s_Walk").time = 0.5f;
			Add<VisibilityActionComponent>(ulf, "s_Walk").type = VisibilityType.HIDE;
			State(ulf, "s_Show", Vector3.zero).forcePosition = false;
			Add<VisibilityActionComponent>(ulf, "s_Show").type = VisibilityType.SHOW;
			VisibilityActionComponent axe = Add<VisibilityActionComponent>(ulf, "s_Show");
			axe.type = VisibilityType.SHOW_PROP;
			axe.propName = "Axe";
		});
		Agent agent = Find("Ulf");
		MainController.get.SendSignal("s_Walk");
		Engine.Step(1);
		Assert.Equal(90f, agent.rotation.eulerAngles.y, 1);
		Assert.Equal("MoveFast", Animation(agent));
		// Half a second into the run, x is between 2 and 2.6.
		Engine.Run(0.5f);
		Assert.InRange(agent.position.x, 2f, 2.6f);
		Engine.Run(0.6f);
		Assert.Equal("Crawl", Animation(agent));
		Assert.Equal(0.5f, agent.navAgent.speed);
		// Another 1.5 s in, he is still crawling and visible; after 0.6 s more he stands near
		// (4.5,0,6) and idles.
		Engine.Run(1.5f);
		Assert.True(agent.visible);
		Assert.Equal("Crawl", Animation(agent));
		Engine.Run(0.6f);
		Assert.InRange(Vector3.Distance(new Vector3(4.5f, 0, 6), agent.position), 0f, 0.1f);
		Assert.Equal("Idle", Animation(agent));
		// From (4.5,0,6) the Pole lies at (−4.5, 4), so atan2(−4.5, 4) ≈ −48.4°, inside −50 to
		// −46.
		Assert.InRange(Mathf.DeltaAngle(0, agent.rotation.eulerAngles.y), -50f, -46f);
		Assert.True(agent.visible);
		Engine.Run(0.5f);
		Assert.False(agent.visible);
		// s_Show has forcePosition off, so Ulf keeps his place. SHOW makes him visible; SHOW_PROP
		// for a prop he lacks logs a warning.
		MainController.get.SendSignal("s_Show");
		Engine.Step(1);
		Assert.True(agent.visible);
		Assert.Contains("Warning: Ulf didn't have a prop named Axe", Engine.Log);
	}

	[Fact]
	public void AMoveWithNoValidPathIsGivenUpAndTheQueueGoesOn()
	{
		Level(() =>
		{
			Agent ulf = MakeAgent<Agent>("Ulf");
			State(ulf, "s_Walk", Vector3.zero);
			Add<MoveActionComponent>(ulf, "s_Walk").target = new Vector3(4, 0, 5);
			Add<SendSignalActionComponent>(ulf, "s_Walk").signal = "Arrived";
		});
		Agent agent = Find("Ulf");
		// no area of the mesh is walkable for him
		agent.navAgent.walkableMask = 0;
		MainController.get.SendSignal("s_Walk");
		Engine.Run(1f);
		// The move gives up with a logged message, Ulf stays at the origin, and the next action
		// sends Arrived, leaving the queue empty.
		Assert.Contains(Engine.Log, l => l.Contains("Path for Ulf towards (4.0, 0.0, 5.0) is invalid!"));
		Assert.Equal(Vector3.zero, agent.position);
		Assert.Contains("Arrived", signals);
		Assert.False(agent.HasAction());
	}

	[Fact]
	public void StartConversationRunsToTheAgentAndStartsItsConversation()
	{
		Level(() =>
		{
			Player ulf = MakeAgent<Player>("Ulf");
			// forcePosition is off, so the player keeps his place. The action runs him to
			// Storyteller, who stands at (4,0,0), and the teller's start and stop conversation
			// states go out as "s_Talking" and "s_Talked".
			State(ulf, "s_GoTalk", Vector3.zero).forcePosition = false;
			StartConversationActionComponent talk = Add<StartConversationActionComponent>(ulf, "s_GoTalk");
			talk.agentName = "Storyteller";
			talk.run = true;
			Agent teller = MakeAgent<Agent>("Storyteller");
			teller.conversationScript = new TextAsset(string.Empty) { name = "Story_Storyteller" };
			teller.startConversationState = "Talking";
			teller.stopConversationState = "Talked";
			State(teller, "s_Stand", new Vector3(4, 0, 0));
		});
		MainController.get.SendSignal("s_Stand");
		Engine.Step(1);
		MainController.get.SendSignal("s_GoTalk");
		Engine.Step(2);
		Assert.Equal("MoveFast", Animation(Player.get));
		Engine.Run(1.2f);
		// After 1.2 s of running the player stands within 0.1 of (4, 0, 1.5), and the conversation
		// is showing.
		Assert.InRange(Vector3.Distance(new Vector3(4, 0, 1.5f), Player.get.position), 0f, 0.1f);
		Assert.True(Agent.isAnyTalking);
		Assert.Contains("Welcome to the hall, Ulf.", Screen());
		Assert.Contains("Storyteller", Screen());
		Engine.Run(1f);
		// Closing the conversation ends the talking, and of the signals starting with "s_Talk"
		// only the start and stop states were sent.
		Engine.PressGUI("\t\t[Close]");
		Engine.Run(0.2f);
		Assert.False(Agent.isAnyTalking);
		Assert.Equal(new[] { "s_Talking", "s_Talked" }, signals.Where(s => s.StartsWith("s_Talk")));
	}

	[Fact]
	public void AClickedProximityTriggerOutOfRangeWalksThePlayerThereThenFires()
	{
		Level(() =>
		{
			Player ulf = MakeAgent<Player>("Ulf");
			State(ulf, "s_Start", Vector3.zero);
			// The chest at (6,0,0) is out of the player's reach, so the click walks him toward it.
			// Its state "ChestOpened" is sent as "s_ChestOpened" only once he arrives, between 1
			// and 3.5 s, with x ending between 3.8 and 4.1.
			ProximityTriggerBox chest = new GameObject("Chest").AddComponent<ProximityTriggerBox>();
			chest.transform.position = new Vector3(6, 0, 0);
			chest.triggerType = AREA_TRIGGER_TYPE.CLICK;
			chest.state = "ChestOpened";
		});
		MainController.get.SendSignal("s_Start");
		Engine.Step(1);
		Assert.True(GameObject.Find("Chest").GetComponent<ProximityTriggerBox>().Click());
		Engine.Run(1f);
		Assert.DoesNotContain("s_ChestOpened", signals);
		Engine.Run(2.5f);
		Assert.Contains("s_ChestOpened", signals);
		Assert.InRange(Player.get.position.x, 3.8f, 4.1f);
	}

	// J14

	[Fact]
	public void ObjectActionsChangeTaggedObjectsAndTheirEffectsComeBackWhenTheLevelLoadsAgain()
	{
		Level(() =>
		{
			// The barrel is moved to (1,2,3), its LookAtCamera script disabled, its renderer
			// hidden, its particle emission stopped and its Roll clip started.
			GameObject barrel = new GameObject("Barrel") { tag = "Barrel" };
			barrel.AddComponent<MeshRenderer>();
			barrel.AddComponent<ParticleSystem>();
			barrel.AddComponent<LookAtCamera>();
			barrel.AddComponent<Animation>().AddClip(new AnimationClip { name = "Roll", length = 2f }, "Roll");
			Agent ulf = MakeAgent<Agent>("Ulf");
			State(ulf, "s_Scene", Vector3.zero);
			ObjectMoveActionComponent move = Add<ObjectMoveActionComponent>(ulf, "s_Scene");
			move.objectTag = "Barrel";
			move.position = new Vector3(1, 2, 3);
			ObjectScriptActionComponent script = Add<ObjectScriptActionComponent>(ulf, "s_Scene");
			script.objectTag = "Barrel";
			script.type = ObjectScriptAction.ActionType.DISABLE;
			ObjectVisibilityActionComponent hide = Add<ObjectVisibilityActionComponent>(ulf, "s_Scene");
			hide.objectTag = "Barrel";
			hide.type = ObjectVisibilityAction.ActionType.HIDE;
			Add<ParticleActionComponent>(ulf, "s_Scene").objectTag = "Barrel";
			MiscActionComponent roll = Add<MiscActionComponent>(ulf, "s_Scene");
			roll.type = MiscAction.Type.START_ANIMATION;
			roll.targetTag = "Barrel";
			roll.string1 = "Roll";
		});
		// The mission the game spawns lives across levels and re-applies the effects on each load.
		Mission mission = new GameObject("Mission").AddComponent<Mission>();
		// DontDestroyOnLoad keeps the mission through the loads below.
		UnityEngine.Object.DontDestroyOnLoad(mission);
		mission.Init();
		MainController.get.SendSignal("s_Scene");
		Engine.Step(1);
		// The barrel is found again on each call, since every level load builds a new one.
		Func<string> barrel = () =>
		{
			GameObject b = GameObject.Find("Barrel");
			return b.transform.position + " " + b.GetComponent<LookAtCamera>().enabled + " " + b.GetComponent<MeshRenderer>().enabled + " " + b.GetComponent<ParticleSystem>().enableEmission;
		};
		Assert.Equal("(1.0, 2.0, 3.0) False False False", barrel());
		Assert.True(GameObject.Find("Barrel").GetComponent<Animation>().IsPlaying("Roll"));
		// After leaving and reloading, the barrel's state is applied again, but the animation
		// isn't replayed.
		Engine.LoadLevel("Credits");
		Engine.Step(2);
		Engine.LoadLevel("ConversationTest");
		Engine.Step(2);
		Assert.Equal("(1.0, 2.0, 3.0) False False False", barrel());
		Assert.False(GameObject.Find("Barrel").GetComponent<Animation>().isPlaying);

		// A saved game: its effects are applied when the info controller's data is restored.
		Hashtable saved = InfoController.get.storageData;
		// With the info controller cleared, the reloaded barrel keeps its defaults. Assigning the
		// saved table re-applies the effects at once, without a reload.
		InfoController.get.Clear();
		Engine.LoadLevel("ConversationTest");
		Engine.Step(2);
		Assert.Equal("(0.0, 0.0, 0.0) True True True", barrel());
		InfoController.get.storageData = saved;
		Assert.Equal("(1.0, 2.0, 3.0) False False False", barrel());
	}

	[Fact]
	public void CameraActionsFadeCutMorphAndShakeForTheirTime()
	{
		Level(() =>
		{
			// The cutscene runs a fade (0–1 s), a cut to (0,0,−10) at a field of view of 30, a
			// one-second morph to (0,10,−10) at 50 (1–2 s), and a 0.5 s shake (2–2.5 s) that is
			// waited for before CutsceneOver is sent.
			Agent ulf = MakeAgent<Agent>("Ulf");
			State(ulf, "s_Cutscene", Vector3.zero);
			CameraFadeActionComponent fade = Add<CameraFadeActionComponent>(ulf, "s_Cutscene");
			fade.time = 1f;
			CameraMoveActionComponent cut = Add<CameraMoveActionComponent>(ulf, "s_Cutscene");
			cut.position = new Vector3(0, 0, -10);
			cut.fov = 30f;
			CameraMoveActionComponent morph = Add<CameraMoveActionComponent>(ulf, "s_Cutscene");
			morph.type = CameraMoveActionType.MORPH_TO;
			morph.position = new Vector3(0, 10, -10);
			morph.fov = 50f;
			morph.time = 1f;
			CameraEffectActionComponent shake = Add<CameraEffectActionComponent>(ulf, "s_Cutscene");
			shake.type = CameraEffectType.SHAKE;
			shake.fValues = new float[] { 1, 1, 1, 2 };
			shake.time = 0.5f;
			shake.waitForEffect = true;
			Add<SendSignalActionComponent>(ulf, "s_Cutscene").signal = "CutsceneOver";
		});
		// RenderedPose is added after the level, so it runs after the rig and sees the pose with
		// the shake applied; CameraController.position keeps the pose from before.
		RenderedPose rendered = new GameObject("RenderedPose").AddComponent<RenderedPose>();
		MainController.get.SendSignal("s_Cutscene");
		// Halfway through the fade, alpha is near 0.5.
		Engine.Run(0.5f);
		Assert.InRange(CameraController.get.fadeColor.a, 0.4f, 0.6f);
		// At 1.5 s the morph is half done: y is about 5 and the field of view about 40.
		Engine.Run(1f);
		Assert.Equal(1f, CameraController.get.fadeColor.a);
		Assert.InRange(CameraController.get.position.y, 3f, 7f);
		Assert.Equal(-10f, CameraController.get.position.z, 3);
		Assert.InRange(CameraController.get.fieldOfView, 35f, 45f);
		// At 2.05 s the morph has ended at 50.
		Engine.Run(0.55f);
		Assert.Equal(50f, CameraController.get.fieldOfView);
		Vector3 end = CameraController.get.position;
		// Mid-shake the rendered pose differs from the rig's end pose. CutsceneOver only comes
		// once the shake's 0.5 s has passed.
		Engine.Run(0.2f);
		Assert.NotEqual(end, rendered.position);
		Assert.DoesNotContain("CutsceneOver", signals);
		Engine.Run(0.4f);
		Assert.Contains("CutsceneOver", signals);
	}

	[Fact]
	public void ANotificationShowsItsLocalizedTextAndOkSendsItsSignal()
	{
		Level(() =>
		{
			Levels.HUD();
			Agent herald = MakeAgent<Agent>("Herald");
			State(herald, "s_Ship", Vector3.zero);
			NotificationActionComponent notice = Add<NotificationActionComponent>(herald, "s_Ship");
			notice.headerID = "StoryNoticeHeader";
			notice.notificationID = "StoryNotice";
			// freezeTime sets the time scale to 0 while the notification shows. OK sends
			// NoticeRead and brings the scale back to 1. The header and text are looked up from
			// their IDs.
			notice.freezeTime = true;
			notice.signal = "NoticeRead";
		});
		MainController.get.SendSignal("s_Ship");
		Engine.Run(1f);
		Assert.Contains("A ship!", Engine.WidgetText);
		Assert.Contains("Sails on the horizon.", Engine.WidgetText);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Engine.PressWidget("OK"));
		Engine.Run(0.5f);
		Assert.Contains("NoticeRead", signals);
		Assert.Equal(1f, Time.timeScale);
	}
}
