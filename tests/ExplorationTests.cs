// Exploring a story level (J19-J28): walking, the context menu, trigger boxes, coins and hammers,
// chrono, achievements, gods and fight skills, quests and footsteps, in the Lindisfarne the host builds.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ExplorationTests : GameTest
{
	/// <summary>
	/// Runs after GameTest's constructor, which has already reset the engine and registered the
	/// levels; this constructor resets again and registers its own builders for the two levels
	/// before loading Lindisfarne.
	/// </summary>
	public ExplorationTests()
	{
		Engine.Reset();
		// Each name must match a non-public static method of Levels; if none matches, GetMethod
		// returns null and the level's builder throws when the level loads.
		foreach (string level in new[] { "Lindisfarne", "Village" })
		{
			// Since build is declared inside the loop body, each lambda captures its own method
			// and not the last one found.
			MethodInfo build = typeof(Levels).GetMethod(level, BindingFlags.NonPublic | BindingFlags.Static);
			// The builder runs in a fixed order. Templates comes first, so the character templates
			// exist before the level's own objects. Interface comes last, because it looks up the
			// HUD that the level builds.
			Engine.RegisterLevel(level, () => { Templates(); build.Invoke(null, null); Interface(); });
		}
		Levels.Register();
		Engine.LoadLevel("Lindisfarne");
		// The subscription below starts only after this half second, so signals sent while the
		// level starts are never recorded.
		Engine.Run(0.5f);
		MainController.get.signalEvent += s => signals.Add(s);
	}

	/// <summary>
	/// The field initializer runs before any constructor body, so the list already exists when the
	/// constructor subscribes to it.
	/// </summary>
	readonly System.Collections.Generic.List<string> signals = new System.Collections.Generic.List<string>();

	/// <summary>
	/// Projects a world point through the main camera and clicks at that pixel; the depth part of
	/// the screen point is dropped.
	/// </summary>
	static void ClickAt(float x, float y, float z)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, y, z));
		Engine.Click(s.x, s.y);
	}

	/// <summary>
	/// Runs 0.3 s after the move, so anything that reacts to the pointer resting over a point, such
	/// as a coin pickup, happens before the caller asserts.
	/// </summary>
	static void HoverAt(float x, float y, float z)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, y, z));
		Engine.MouseMove(s.x, s.y);
		Engine.Run(0.3f);
	}

	static float Var(string name)
	{
		return InfoController.get.GetVariable<float>(name);
	}

	static Vector3 PlayerAt
	{
		get { return GamePlayer.get.realPosition; }
	}

	[Fact]
	public void AClickOnTheGroundWalksThePlayerThereOrSneaksWhenSet()
	{
		// The player starts at the origin, and the walk counts as done within 0.3 units of the
		// clicked point after 3 s.
		ClickAt(2f, 0f, -2f);
		Engine.Run(3f);
		Assert.True(Vector3.Distance(PlayerAt, new Vector3(2f, 0f, -2f)) < 0.3f);

		// Set with no value, as a flag; after it, walking uses speed 3.5 and the SneakRun clip.
		InfoController.get.SetVariable("PlayerSneakMoveNormal");
		ClickAt(-2f, 0f, -2f);
		Engine.Run(0.3f);
		Assert.Equal(3.5f, GamePlayer.get.navAgent.speed);
		Assert.Equal("SneakRun", GamePlayer.get.puppet.GetComponentInChildren<Animation>().clip.name);
		Engine.Run(2f);
		Assert.True(Vector3.Distance(PlayerAt, new Vector3(-2f, 0f, -2f)) < 0.3f);
		Assert.Empty(Errors());
	}

	[Fact]
	public void LeftCtrlAClickOnNothingAndTheMiniGamesDoNotMoveThePlayer()
	{
		// Holding LeftControl during a ground click, and then a click at a fixed screen point,
		// must both leave the player at the origin.
		Engine.KeyDown(KeyCode.LeftControl);
		ClickAt(2f, 0f, -2f);
		Engine.Run(0.5f);
		Engine.KeyUp(KeyCode.LeftControl);
		Engine.Click(640f, 715f);
		Engine.Run(1f);
		Assert.Equal(Vector3.zero, PlayerAt);
		// A one-finger swipe from x 600 to x 300 is set frame by frame. The empty SetTouches lifts
		// the finger, and the swipe must then send SlideLeft.
		Engine.SetTouches(new Touch { position = new Vector2(600f, 300f), phase = TouchPhase.Began });
		Engine.Step();
		Engine.SetTouches(new Touch { position = new Vector2(300f, 300f), phase = TouchPhase.Moved });
		Engine.Step();
		Engine.SetTouches();
		Engine.Step();
		Assert.Contains("SlideLeft", signals);
	}

	[Fact]
	public void AClickOnTheHudIsTheHudsNotTheWorlds()
	{
		bool sheetPressed = false;
		UIImageButton sheet = GameObject.Find("CharacterSheetButton").GetComponent<UIImageButton>();
		sheet.onPress = () => sheetPressed = true;
		// HUD buttons are projected with the UI camera, not Camera.main. The pointer rests on the
		// button for two frames before the click.
		Vector3 s = GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(sheet.transform.position);
		Engine.MouseMove(s.x, s.y);
		Engine.Step(2);
		Engine.Click(s.x, s.y);
		Engine.Run(2f);
		Assert.True(sheetPressed);
		Assert.Equal(Vector3.zero, PlayerAt);
	}

	[Fact]
	public void TheCursorTurnsToTalkOverACharacter()
	{
		HoverAt(4f, 1f, 4f);
		Assert.Equal("CursorTalk", MouseController.get.cursor.icon.name);
		HoverAt(0f, 0f, -4f);
		Assert.Equal("CursorNormal", MouseController.get.cursor.icon.name);
	}

	[Fact]
	public void ClickingTheMonkOffersTalkAndLookAndLookShowsTheInspection()
	{
		ClickAt(4f, 1f, 4f);
		Engine.Run(0.5f);
		Assert.Contains("Talk", Screen());
		Assert.Contains("Look", Screen());
		Assert.DoesNotContain("Grab", Screen());
		Engine.PressWidget("BtnLookAt");
		Engine.Run(0.5f);
		Assert.Contains("The fat monk", Screen());
		// One inspection raises InsCount from nothing to 1 and sends the first inspection
		// achievement.
		Assert.Equal(1f, Var("InsCount"));
		Assert.Contains("Achievement_Inspect_One", signals);
	}

	[Fact]
	public void TalkWalksThePlayerToTheMonkAndADoubleClickRuns()
	{
		ClickAt(4f, 1f, 4f);
		Engine.Run(0.5f);
		Engine.PressWidget("BtnTalk");
		Engine.Run(0.5f);
		// Only the start of the walk toward the monk at z 4 is checked, so any z beyond 0.3
		// passes.
		Assert.True(PlayerAt.z > 0.3f);
		Assert.Equal("MoveNormal", GamePlayer.get.puppet.GetComponentInChildren<Animation>().clip.name);

		// Two clicks with no frame run between them make the double click that turns the walk into
		// MoveFast.
		ClickAt(4f, 1f, 4f);
		ClickAt(4f, 1f, 4f);
		Engine.Run(0.3f);
		Engine.PressWidget("BtnTalk");
		Engine.Run(0.3f);
		Assert.Equal("MoveFast", GamePlayer.get.puppet.GetComponentInChildren<Animation>().clip.name);
	}

	[Fact]
	public void TalkingToTheMonkShowsHisCardAndAReplyRunsItsActions()
	{
		ClickAt(4f, 1f, 4f);
		Engine.Run(0.5f);
		Engine.PressWidget("BtnTalk");
		Engine.Run(6f);
		Assert.Contains("Peace be with you, northman.", Screen());
		// The monk's name must be in the IMGUI text in particular; Screen() alone would also
		// accept an NGUI label.
		Assert.Contains("The fat monk", Engine.ScreenText);
		Engine.PressGUI("Where is your gold?");
		Engine.Run(0.5f);
		Assert.Contains("s_AskedMonkForGold", signals);
	}

	[Fact]
	public void GrabWalksToTheCrossAndPicksItUpEvenWithAnotherMenuOpen()
	{
		// The monk's menu is opened first, so the cross's Grab has to appear while another menu is
		// open.
		ClickAt(4f, 1f, 4f);
		Engine.Run(0.5f);
		ClickAt(-4f, 0.5f, -4f);
		Engine.Run(0.5f);
		Assert.Contains("Grab", Screen());
		Engine.PressWidget("BtnGrab");
		Engine.Run(5f);
		Assert.Contains("s_PickedUpCross", signals);
		Assert.True(InfoController.get.IsVariableSet("trigger_Cross_fired"));
		// The looser tolerance of 3 units checks only that the player walked over to the cross.
		Assert.True(Vector3.Distance(PlayerAt, new Vector3(-4f, 0f, -4f)) < 3f);
		Assert.Empty(Errors());
	}

	[Fact]
	public void TheGateFiresOnceAndNotWhileItsConditionFails()
	{
		TriggerBox gate = GameObject.Find("Gate").GetComponent<TriggerBox>();
		// The trigger is changed at run time to fire only IF MonksFound is set. The first walk to
		// z 8 happens while the flag is unset.
		gate.condition = AREA_TRIGGER_CONDITION.IF;
		gate.variable = "MonksFound";
		ClickAt(0f, 0f, 8f);
		Engine.Run(6f);
		Assert.DoesNotContain("s_ReachedGate", signals);
		ClickAt(0f, 0f, 0f);
		Engine.Run(6f);
		InfoController.get.SetVariable("MonksFound");
		// With the flag set, the player reaches the gate twice. Assert.Single then requires
		// exactly one s_ReachedGate in the list.
		ClickAt(0f, 0f, 8f);
		Engine.Run(6f);
		ClickAt(0f, 0f, 0f);
		Engine.Run(6f);
		ClickAt(0f, 0f, 8f);
		Engine.Run(6f);
		Assert.Single(signals, "s_ReachedGate");

		ClickAt(6f, 1f, 2f);
		Engine.Run(0.5f);
		Assert.Contains("s_RangBell", signals);
	}

	[Fact]
	public void TwoCoinsCountAndScoreAndThreeHammersOpenTheReligionChoice()
	{
		// Each coin adds 1 to the score and to Coins_Lindisfarne, so two coins give 2 and the
		// counter "2/45".
		HoverAt(-3f, 0.3f, 2f);
		HoverAt(-5f, 0.3f, 2f);
		Assert.Equal(2f, Var("Stat_Score"));
		Assert.Equal(2f, Var("Coins_Lindisfarne"));
		Assert.Contains("2/45", Screen());

		// The first hammer adds 10 to the score, going from 2 to 12, and unlocks its achievement.
		HoverAt(3f, 0.3f, -3f);
		Assert.Contains("Every third hammer lets you choose a god.", Screen());
		Assert.Contains("Achievement_HammerTime", Engine.SteamAchievements);
		Assert.Contains("Hammer time", Screen());
		Assert.Equal(12f, Var("Stat_Score"));
		// Splitting at '/' and taking index 1 leaves "Achievement_HammerTime|Find your first
		// hammer of Thor.", which must be the text stored in Achievement1.
		Assert.Equal("Achievements/Achievement_HammerTime|Find your first hammer of Thor.".Split('/')[1], InfoController.get.GetVariable<string>("Achievement1"));
		// The achievement popup is gone 5 s later, while the hammer notification still needs
		// OkButton.
		Engine.Run(5f);
		Assert.DoesNotContain("Hammer time", Screen());
		Engine.PressWidget("OkButton");
		// The second and third hammers bring TotalGatheredHammerCount to 3, and that opens the
		// choice of god.
		HoverAt(5f, 0.3f, -3f);
		HoverAt(7f, 0.3f, -3f);
		Assert.Equal(3f, Var("TotalGatheredHammerCount"));
		Assert.Contains("God of the sea: more time to trade.", Screen());

		Engine.PressWidget("God1Button");
		Engine.PressWidget("YesButton");
		Engine.Run(0.5f);
		Assert.True(GodsController.get.HasGod(God.Njord));
		Assert.False(GodsController.get.HasGod(God.Tyr));
		// The chosen god is stored in the first slot as its enum value converted to float.
		Assert.Equal((float)God.Njord, Var("GodPower_0"));
	}

	[Fact]
	public void FreyDoublesTheCoinScoreAndTakenItemsStayTaken()
	{
		// With Frey chosen, one coin scores 2 instead of 1. Hovering the same spot again adds
		// nothing, because that coin is already taken.
		InfoController.get.SetVariable("God_Frey_Selected");
		HoverAt(-3f, 0.3f, 2f);
		Assert.Equal(2f, Var("Stat_Score"));
		HoverAt(-3f, 0.3f, 2f);
		Assert.Equal(2f, Var("Stat_Score"));
		// After a reload only Coin_Lindisfarne_1, the coin just taken, stays absent.
		Engine.LoadLevel("Lindisfarne");
		Engine.Run(0.5f);
		Assert.Null(GameObject.Find("Coin_Lindisfarne_1"));
		Assert.NotNull(GameObject.Find("Coin_Lindisfarne_2"));
	}

	// J08: a save loaded from the options' left panel brings back its coins, with the player and the tracker.
	[Fact]
	public void LoadingASaveInGameBringsBackItsCoinsWithThePlayerAndTheTracker()
	{
		// Saves to slot 1 before any coin is taken. Each PressWidget must find its widget.
		foreach (string widget in new[] { "OptionsWheel", "BtnLoadSave", "BtnSave", "BtnSaveSlot1", "BtnYes" })
			Assert.True(Engine.PressWidget(widget));
		HoverAt(-3f, 0.3f, 2f);
		HoverAt(-5f, 0.3f, 2f);
		Engine.MouseMove(10f, 700f);
		Assert.Equal(2f, Var("Coins_Lindisfarne"));
		Engine.PressWidget("OptionsWheel");
		Engine.Run(0.6f);
		// Single both picks the only save's key and fails unless exactly one save exists.
		foreach (string widget in new[] { "OptionsWheel", "BtnLoadSave", "BtnLoad", SaveController.get.GetSavegameList().Keys.Cast<string>().Single(), "BtnYes" })
			Assert.True(Engine.PressWidget(widget));
		Engine.Run(1f);
		// The loaded state is the one from before the two coins, so the coin variable is unset and
		// both coins are back.
		Assert.False(InfoController.get.IsVariableSet("Coins_Lindisfarne"));
		Assert.NotNull(GameObject.Find("Coin_Lindisfarne_1"));
		Assert.NotNull(GameObject.Find("Coin_Lindisfarne_2"));
		// Loading must not leave a second player or tracker behind.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<GamePlayer>());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<HammerCoinTracker>());
	}

	[Fact]
	public void PickedUpItemsAreInTheInventoryAndUsingOneWithAnotherAppliesItsEffects()
	{
		// The first click walks to the rope and picks it up, and the second does the same for the
		// hook. The inventory keeps the order of pickup.
		ClickAt(-6f, 0.25f, 4f);
		Engine.Run(6f);
		ClickAt(-8f, 0.25f, 4f);
		Engine.Run(3f);
		Assert.Null(GameObject.Find("Rope"));
		Assert.Equal(new[] { "Rope", "Hook" }, ItemsController.get.GetCurrentInventory().Select(i => i.name));

		// Combining the two empties the current inventory, unlocks Grapple, sets DoorOpen and
		// GrappleMade, and sends s_MadeGrapple.
		InventoryController.get["Rope"].UseWith(InventoryController.get["Hook"]);
		Assert.Empty(ItemsController.get.GetCurrentInventory());
		Assert.True(InventoryController.get["Grapple"].unlocked);
		Assert.True(InfoController.get.IsVariableSet("DoorOpen"));
		Assert.Contains("s_MadeGrapple", signals);
		Assert.True(InfoController.get.IsVariableSet("GrappleMade"));
		Assert.Empty(Errors());
	}

	[Fact]
	public void TheVillagesListenerFlagDoorAndTheChiefsHammer()
	{
		Engine.LoadLevel("Village");
		Engine.Run(0.5f);
		// Village holds 3 coins and 5 hammers in the tracker's counts.
		Assert.Equal(3, HammerCoinTracker.get.GetTotalNumberCoins());
		Assert.Equal(5, HammerCoinTracker.get.GetTotalNumberHammers());
		// Subscribes again after this load. The later asserts check only presence, so a signal
		// recorded twice changes nothing.
		MainController.get.signalEvent += s => signals.Add(s);

		ClickAt(0f, 0f, 8f);
		Engine.Run(6f);
		Assert.Contains("s_AtWell", signals);
		// Setting WellDry to 1 must remove the Well object within 0.2 s.
		InfoController.get.SetVariable("WellDry", 1);
		Engine.Run(0.2f);
		Assert.Null(GameObject.Find("Well"));

		// The first walk to x 8 happens without SneakingActive and must not finish the sneaking.
		// With the flag set, the same walk sends s_SneakingFinished and clears the flag.
		ClickAt(8f, 0f, 0f);
		Engine.Run(8f);
		Assert.DoesNotContain("s_SneakingFinished", signals);
		ClickAt(4f, 0f, 4f);
		Engine.Run(4f);
		InfoController.get.SetVariable("SneakingActive");
		ClickAt(8f, 0f, 0f);
		Engine.Run(4f);
		Assert.Contains("s_SneakingFinished", signals);
		Assert.False(InfoController.get.IsVariableSet("SneakingActive"));

		ClickAt(-4f, 0.3f, -4f);
		Engine.Run(0.5f);
		Engine.PressWidget("BtnGrab");
		Engine.Run(12f);
		Assert.Equal(1f, Var("TotalGatheredHammerCount"));
		Assert.Null(GameObject.Find("Hammer_Village_Chief"));

		// After the hammer notification is closed, walking to x -8 loads Village_ChiefsHut. Back
		// in Village, the chief's hammer stays gone.
		Engine.PressWidget("OkButton");
		ClickAt(-8f, 0f, 0f);
		Engine.Run(12f);
		Assert.Equal("Village_ChiefsHut", Application.loadedLevelName);
		Engine.LoadLevel("Village");
		Engine.Run(0.5f);
		Assert.Null(GameObject.Find("Hammer_Village_Chief"));
	}

	[Fact]
	public void ChronoOnTheCrossSucceedsAndOnTheMonkFails()
	{
		// Without AnachronismEnabled set as a flag, no Chrono entry is expected.
		InfoController.get.SetVariable("AnachronismEnabled");
		ClickAt(-4f, 0.5f, -4f);
		Engine.Run(0.5f);
		Assert.Contains("Chrono", Screen());
		Engine.PressWidget("BtnAnachronism");
		// s_Chrono_Active is checked after 1 s and s_Chrono_Success after 2 s more. On success,
		// CrossExposed and CCount are each 1.
		Engine.Run(1f);
		Assert.Contains("s_Chrono_Active", signals);
		Engine.Run(2f);
		Assert.Contains("s_Chrono_Success", signals);
		Assert.NotNull(GameObject.Find("ChronoParticles(Clone)"));
		Assert.Equal(1f, Var("CrossExposed"));
		Assert.Equal(1f, Var("CCount"));
		Assert.Contains("A golden cross", Screen());

		// Keeps the score so that the failure's cost can be checked: chrono on the monk takes 5
		// off it.
		float score = Var("Stat_Score");
		Engine.PressWidget("OkButton");
		ClickAt(4f, 1f, 4f);
		Engine.Run(0.5f);
		Engine.PressWidget("BtnAnachronism");
		Engine.Run(2f);
		Assert.Contains("s_Chrono_Fail", signals);
		Assert.Equal(score - 5f, Var("Stat_Score"));

		// Freya spares the player the failure's penalty.
		InfoController.get.SetVariable("God_Freya_Selected");
		ClickAt(4f, 1f, 4f);
		Engine.Run(0.5f);
		Engine.PressWidget("BtnAnachronism");
		Engine.Run(2f);
		// The score stays at score - 5, so the second failure cost nothing.
		Assert.Equal(score - 5f, Var("Stat_Score"));
	}

	[Fact]
	public void FinishingTjorvisAndBjornsFightsOfferFightSkills()
	{
		// The signal alone opens the skill choice. Skill1Button and YesButton store Njord in the
		// first skill slot.
		MainController.get.SendSignal("s_FinishedTjorviFight");
		Engine.Run(0.5f);
		Assert.Contains("Fight like the waves.", Screen());
		Engine.PressWidget("Skill1Button");
		Engine.PressWidget("YesButton");
		Engine.Run(0.5f);
		Assert.True(FightSkillsController.get.HasFightSkill(FightSkill.Njord));
		Assert.Equal((float)FightSkill.Njord, Var("FightSkill_0"));

		// After Bjorn's fight, Freya's or Thor's skill: the chosen one is set, and no other.
		MainController.get.SendSignal("s_FinishedBjorn1Fight");
		Engine.Run(0.5f);
		Assert.Contains("Strike like the hammer.", Screen());
		// The second choice lands in slot FightSkill_1, with the same pattern of button and
		// confirmation.
		Engine.PressWidget("Skill2Button");
		Engine.PressWidget("YesButton");
		Engine.Run(0.5f);
		Assert.True(FightSkillsController.get.HasFightSkill(FightSkill.Thor));
		Assert.False(FightSkillsController.get.HasFightSkill(FightSkill.Frigg));
		Assert.Equal((float)FightSkill.Thor, Var("FightSkill_1"));
	}

	[Fact]
	public void TheQuestBarShowsTheQuestOfTheQuestState()
	{
		// QuestState 2 shows its text within 1 s. State 7 removes it within 3 s.
		InfoController.get.SetVariable("QuestState", 2);
		Engine.Run(1f);
		Assert.Contains("Take the golden cross.", Screen());
		InfoController.get.SetVariable("QuestState", 7);
		Engine.Run(3f);
		Assert.DoesNotContain("Take the golden cross.", Screen());

		// A new game starts in Lindisfarne with an empty quest bar.
		InfoController.get.SetVariable("QuestState", 1);
		InfoController.get.SetVariable("NewGame");
		Engine.LoadLevel("Lindisfarne");
		Engine.Run(0.5f);
		Assert.False(InfoController.get.IsVariableSet("NewGame"));
		Assert.DoesNotContain("Find the monks of Lindisfarne.", Screen());
	}

	[Fact]
	public void ATextSetOnTheQuestBarWhileItGrowsBackStays()
	{
		InfoController.get.SetVariable("QuestState", 2);
		Engine.Run(0.5f);
		// An empty text is set at once, 0.5 s after state 2. It must still be the bar's text 1.5 s
		// later, with state 2's text not put back.
		HUDController.singleton.questbar.ShowInstant(string.Empty);
		Engine.Run(1.5f);
		Assert.DoesNotContain("Take the golden cross.", Screen());
	}

	[Fact]
	public void WalkingOntoTheDirtPathPlaysItsFootstepsAndDustAndSandWithoutFootstepsIsReported()
	{
		// The walk ends on sand. Sand has no footsteps entry, so exactly one error is logged.
		ClickAt(-10f, 0f, -8f);
		Engine.Run(10f);
		Assert.Equal(SurfaceType.Sand, GamePlayer.get.currentSurface);
		Assert.Equal(new[] { "Error: Couldn't find surface type Sand" }, Errors());
		ClickAt(0f, 0f, 4f);
		Engine.Run(10f);
		Assert.Equal(SurfaceType.Dirt, GamePlayer.get.currentSurface);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip != null && a.clip.name == "Footstep_Dirt");

		// Dust rises only while the player goes fast along the path, as when sneaking.
		ParticleSystem dust = GamePlayer.get.puppet.GetComponentInChildren<ParticleSystem>();
		// On dirt at normal pace no dust is emitted. With the sneak flag set, the walk along the
		// path turns emission on within 2 s.
		Assert.False(dust.enableEmission);
		InfoController.get.SetVariable("PlayerSneakMoveNormal");
		ClickAt(-14f, 0f, 4f);
		Engine.Run(2f);
		Assert.True(dust.enableEmission);
	}

	[Fact]
	public void TheDustOfASurfaceWithoutFootstepsIsNoneAndReported()
	{
		// Sand has no particles and logs its error once; Dirt's particles are named "Dust".
		Assert.Null(FootstepsController.get.GetParticlesForSurface(SurfaceType.Sand));
		Assert.Equal("Dust", FootstepsController.get.GetParticlesForSurface(SurfaceType.Dirt).name);
		Assert.Equal(new[] { "Error: Couldn't find surface type Sand" }, Errors());
	}

	// What other parts of the game build, made here only while they are absent: the character
	// templates of the player and the monk, and the interface's modals and metrics under the HUD.
	static void Templates()
	{
		// Each step runs only when its part is absent, so a reload reuses whatever an earlier load
		// made.
		TemplateController controller = TemplateController.get;
		if (controller.defaultRigInformation == null)
			controller.defaultRigInformation = controller.gameObject.AddComponent<RigInformation>();
		// Seven named clips, each one second long, are made only when the rig has none.
		if (controller.defaultRigInformation.bodyAnimations.animations.Length == 0)
			controller.defaultRigInformation.bodyAnimations.animations = new[] { "Idle", "MoveNormal", "MoveFast", "SneakRun", "SneakIdle", "C_Talk", "C_Listen" }
			.Select(n => new AnimationClip { name = n, length = 1f }).ToArray();
		Template(controller, TemplateID.Player, 10);
		Template(controller, TemplateID.Sigrid, 0);
		// Set after both templates exist.
		TemplateController.refresh = true;
	}

	static void Template(TemplateController controller, TemplateID id, int layer)
	{
		// Passing true also searches inactive children, so a template that is already there under
		// the controller, even disabled, stops a second one being made.
		if (controller.GetComponentsInChildren<AgentTemplate>(true).Any(t => t.templateID == id))
			return;
		// A bare model with a root and two toe bones, named after the id, for example
		// "PlayerModel".
		GameObject model = new GameObject(id + "Model");
		model.layer = layer;
		foreach (string bone in new[] { "Root", "Left_Toe", "Right_Toe" })
			Child(model, bone);
		// Moved 1000 units below the level and kept across level loads, so the template's model
		// outlives each reload.
		model.transform.position = new Vector3(0f, -1000f, 0f);
		UnityEngine.Object.DontDestroyOnLoad(model);
		GameObject holder = Child(controller.gameObject, id.ToString());
		AgentTemplate template = holder.AddComponent<AgentTemplate>();
		template.templateID = id;
		template.model = model.transform;
	}

	static void Interface()
	{
		GameObject hud = GameObject.Find("HUD");
		// A LookAtModalController anywhere under the HUD means the interface was already made, and
		// nothing is added again. If no HUD object exists, the lookup throws.
		if (hud.GetComponentInChildren<LookAtModalController>() != null)
			return;
		GameObject metrics = Child(hud, "HUDMetrics");
		foreach (string anchor in new[] { "RightCenter", "LeftCenter", "TopCenter" })
			Child(metrics, anchor);
		GameObject parent = Child(hud, "ModalParent");
		// The modal parent gets a TweenPosition that starts disabled.
		parent.AddComponent<TweenPosition>().enabled = false;
		HUDController controller = hud.GetComponent<HUDController>();
		// Each modal is a child of ModalParent. The religion and fight modals also go into the
		// HUDController fields that open them.
		var religionConfirmation = Modal<ReligionModalConfirmationController>(parent);
		var religion = Modal<ReligionModalController>(parent);
		controller.notificationObject = Modal<NotificationModalController>(parent).gameObject;
		controller.characterSheetObject = Modal<CharacterSheetModalController>(parent).gameObject;
		var fightConfirmation = Modal<FightSkillsModalConfirmationController>(parent);
		var fight = Modal<FightSkillsModalController>(parent);
		controller.lookAtObject = Modal<LookAtModalController>(parent).gameObject;
		controller.optionsPanelObject = Child(hud, "OptionsPanel");
		controller.optionsPanelObject.AddComponent<UIPanel>().enabled = false;
		controller.religionObject = religion.gameObject;
		controller.fightSkillObject = fight.gameObject;
		// Each choice modal and its confirmation point at each other, so choosing and confirming
		// can reach across.
		Link(religion, religionConfirmation);
		Link(religionConfirmation, religion);
		Link(fight, fightConfirmation);
		Link(fightConfirmation, fight);
	}

	/// <summary>
	/// Sets every public field of from, static or instance, whose declared type is exactly to's
	/// runtime type. A field typed as a base class is not matched.
	/// </summary>
	static void Link(MonoBehaviour from, MonoBehaviour to)
	{
		foreach (FieldInfo f in from.GetType().GetFields().Where(f => f.FieldType == to.GetType()))
			f.SetValue(from, to);
	}

	/// <summary>
	/// Fields that T already filled when it was added are kept, because only fields that are still
	/// null get built.
	/// </summary>
	static T Modal<T>(GameObject parent) where T : MonoBehaviour
	{
		GameObject go = Child(parent, typeof(T).Name);
		go.AddComponent<UIPanel>().enabled = false;
		T modal = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields().Where(f => f.GetValue(modal) == null))
		{
			// A button gets a BoxCollider and a child "Label" with a UILabel, and the field
			// receives a component of the field's exact type. Fields of types other than those
			// listed stay null.
			if (f.FieldType == typeof(UIButton) || f.FieldType == typeof(UIImageButton))
			{
				GameObject button = Child(go, f.Name);
				button.AddComponent<BoxCollider>();
				Child(button, "Label").AddComponent<UILabel>();
				f.SetValue(modal, button.AddComponent(f.FieldType));
			}
			else if (f.FieldType == typeof(UILabel) || f.FieldType == typeof(UISprite))
				f.SetValue(modal, Child(go, f.Name).AddComponent(f.FieldType));
			else if (f.FieldType == typeof(GameObject))
				f.SetValue(modal, Child(go, f.Name));
		}
		return modal;
	}

	/// <summary>
	/// The child takes the parent's layer. A modal built under the HUD therefore has the HUD's
	/// layer, down to its buttons' labels.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.layer = parent.layer;
		go.transform.parent = parent.transform;
		return go;
	}
}
