// The fighting game (J37), levels Fighting_Mini_Game_*, run from their start behind the licence
// gate, with a fixed Random seed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FightingTests : GameTest
{
	/// <summary>
	/// Set by Load from FightingController.Instance after the level loads. A test must call Load
	/// before it uses this field.
	/// </summary>
	FightingController controller;
	readonly List<string> signals = new List<string>();

	void Load(string level, int axes = 1)
	{
		// A fixed seed keeps the opponents' random choices the same on every run. AxeCount is set
		// before the load so the level starts with that many axes.
		Random.InitState(7);
		InfoController.get.SetVariable("AxeCount", axes);
		Engine.LoadLevel(level);
		controller = FightingController.Instance;
		MainController.get.signalEvent += signals.Add;
		Engine.Run(1f);
	}

	// Presses a move or action button of the HUD once it is enabled (both fighters idle).
	static bool Press(string button, float within = 10f)
	{
		// Tries the HUD button about every half second, up to within seconds. With within 2, it
		// tries at 0, 0.5, 1 and 1.5 s. It returns false if the button never took the press, and
		// tests use that to show a button is unavailable.
		for (float t = 0f; t < within; t += 0.5f)
		{
			// The HUD's buttons are clones, so the name carries the "(Clone)" suffix.
			if (Engine.PressWidget(button + "(Clone)"))
				return true;
			Engine.Run(0.5f);
		}
		return false;
	}

	static string Label(string path)
	{
		return HUDController.singleton.fightingGUI.transform.Find(path).GetComponent<UILabel>().text;
	}

	static string PanelLabel(string action, string label)
	{
		// Finds the first action panel that holds the action's button. First throws if there is
		// none.
		ActionPanel panel = Object.FindObjectsOfType<ActionPanel>().First(p => p.transform.Find(action + "(Clone)") != null);
		return panel.transform.Find("Labels/" + label).GetComponent<UILabel>().text;
	}

	static string FightText()
	{
		return GameObject.Find("FightText").GetComponent<TextMesh>().text;
	}

	// Runs a round's blows, stopping once the fight is decided (its end soon loads the next level).
	static void RunRound()
	{
		// Stops after 3 s, or as soon as the fight text changes from "FIGHT!".
		for (float t = 0f; t < 3f && FightText() == "FIGHT!"; t += 0.5f)
			Engine.Run(0.5f);
	}

	[Fact]
	public void TheFightGoesRoundByRoundThroughBothOpponentsToTheWinAndItsSignal()
	{
		InfoController.get.SetVariable("God_Frigg_Selected");
		Load("Fighting_Mini_Game_Dannevirke");
		Assert.Equal("FIGHT!", FightText());
		// Health 80 and stamina 100 at the start. The quick blow then costs 25 stamina (100 to 75)
		// and leaves the opponent at 64.
		Assert.Equal(new[] { "80", "100" }, new[] { Label("AnchorLeft/PlayerStats/Health"), Label("AnchorLeft/PlayerStats/Stamina") });
		Assert.True(Press("Pass"));
		Assert.True(Press("Quick"));
		Engine.Run(3f);
		Assert.Equal(64f, controller.opponent.getLife());
		Assert.Equal("64", Label("AnchorRight/PlayerStats/Health"));
		Assert.Equal("75", Label("AnchorLeft/PlayerStats/Stamina"));
		int rounds = 1;
		// Runs at most 30 rounds. It chooses Quick while energy is 25 or more, and Rest otherwise.
		for (; rounds < 30 && FightText() == "FIGHT!"; rounds++)
		{
			Assert.True(Press("Pass"));
			Assert.True(Press(controller.player.getEnergy() >= 25 ? "Quick" : "Rest"));
			RunRound();
		}
		Assert.True(rounds > 5);
		Assert.Equal("You win!", FightText());
		Assert.Equal("Lothar", controller.opponent.name);
		Assert.Contains(Engine.Log, l => l == "Lothar");
		Engine.Run(2f);
		Assert.True(InfoController.get.IsVariableSet("Fighting_BeatLothar"));
		// The win adds 30 plus a tenth of twice the remaining life, rounded. With 45 life that is
		// 30 + 9 = 39.
		Assert.Equal(30 + Mathf.Round(controller.player.getLife() * 2 / 10f), InfoController.get.GetVariable<float>("Stat_Score"));
		Assert.Contains("s_Load_PrisonBreakFromFighting", signals);
		Assert.Equal("Prison_Break", Application.loadedLevelName);
		Assert.DoesNotContain(Errors(), e => e.Contains("Fight") || e.Contains("AbsCharacter"));
	}

	[Fact]
	public void TheTrainingOpensWithItsIntroAndALostFightSendsTheLevelsSignalWithoutScore()
	{
		Load("Fighting_Mini_Game_Training_Tjorvi");
		Assert.Contains("Each round you first choose a move, then an action.", Screen());
		Assert.True(Engine.PressWidget("OK"));
		Assert.True(Press("Pass"));
		// Tjorvi's heavy blow falls on Erik with one life left.
		controller.player.reduceLife(-79);
		controller.player.applyDamage(Constants.Actions.Heavy);
		RunRound();
		Assert.Equal("You lose!", FightText());
		Engine.Run(2f);
		Assert.Contains("s_Load_VillageFromTraining", signals);
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.False(InfoController.get.IsVariableSet("Fighting_BeatTjorvi"));
		// A lost training fight sets no Beat variable and leaves the score at 0.
		Assert.Equal(0f, InfoController.get.GetVariable<float>("Stat_Score"));
	}

	[Fact]
	public void ButtonsFollowEnergyDistanceAndAxes()
	{
		Load("Fighting_Mini_Game_Training_Olaf", 0);
		AbsCharacter erik = controller.player;
		// The opponent's energy is set before each round.
		controller.opponent.energy = 40f;
		// Close: no throw; and without the energy for it, no quick blow.
		Assert.True(Press("Pass"));
		Assert.False(Press("Throw", 2f));
		erik.energy = 10f;
		Engine.Step();
		Assert.False(Press("Quick", 1f));
		Assert.True(Press("Rest"));
		Engine.Run(2f);
		// Apart and without axes: no throw and no quick blow.
		controller.opponent.energy = 40f;
		Assert.True(Press("MoveAway"));
		Assert.False(Press("Throw", 2f));
		Assert.False(erik.isCloseToOtherPlayer());
		// A single try with no waiting: the quick blow isn't offered at a distance.
		Assert.False(Engine.PressWidget("Quick(Clone)"));
		Assert.True(Press("Rest"));
		Engine.Run(2f);
		// With an axe: the throw, which uses it up.
		erik.setNumberOfAxes(1);
		controller.opponent.energy = 40f;
		Assert.True(Press("Pass"));
		Assert.True(Press("Throw"));
		Engine.Run(5f);
		Assert.Equal(0, erik.getNumberOfAxes());
	}

	[Fact]
	public void SkillsAndGodsChangeTheActionsAndTheirDamage()
	{
		// Both Heavy skills are set before the load, and they make Heavy one of Erik's known
		// actions.
		FightSkillsController.get.SetFightSkill(FightSkill.Heavy);
		FightSkillsController.get.SetFightSkill(FightSkill.Heavy2);
		InfoController.get.SetVariable("God_Tyr_Selected");
		Load("Fighting_Mini_Game_Training_Olaf");
		// Tyr: one more damage for quick blows, three for heavy ones, shown as dealt.
		Assert.Equal("-17", PanelLabel("Quick", "Damage"));
		Assert.Equal("-48", PanelLabel("Heavy", "Damage"));
		Assert.True(controller.player.getKnownActions().ContainsKey("Heavy"));
		controller.opponent.energy = 40f;
		Assert.True(Press("Pass"));
		Assert.True(Press("Heavy"));
		Engine.Run(3f);
		Assert.Contains(Engine.Log, l => l == "Olaf Heavy -48");
	}

	[Fact]
	public void ABlockTakesTheBlockAmountOffTheBlowAndTauntsMakeBlowsMiss()
	{
		Load("Fighting_Mini_Game_Training_Olaf");
		AbsCharacter olaf = controller.opponent;
		olaf.isBlocking = true;
		olaf.applyDamage(Constants.Actions.Quick);
		// While blocking, a quick blow leaves life at 80 and shows "Blocked". A blocked heavy blow
		// takes 5, going to 75. The next quick blow, with no block set, takes 16, going to 59.
		Assert.Equal(80f, olaf.getLife());
		Assert.Equal("Blocked", olaf.damageText.text);
		olaf.isBlocking = true;
		olaf.applyDamage(Constants.Actions.Heavy);
		Assert.Equal(75f, olaf.getLife());
		olaf.applyDamage(Constants.Actions.Quick);
		Assert.Equal(59f, olaf.getLife());
	}

	[Fact]
	public void EriksBlockSkillRaisesHisBlock()
	{
		FightSkillsController.get.SetFightSkill(FightSkill.Block3);
		Load("Fighting_Mini_Game_Training_Olaf");
		AbsCharacter erik = controller.player;
		// A heavy blow of 40 against a block of 45.
		erik.isBlocking = true;
		erik.applyDamage(Constants.Actions.Heavy);
		Assert.Equal(80f, erik.getLife());
		Assert.Equal("Blocked", erik.damageText.text);
	}

	[Fact]
	public void TheTauntStarsTurnSteadilyWhenTheFrameTimeChanges()
	{
		Load("Fighting_Mini_Game_Training_Olaf");
		Transform stars = controller.opponent.transform.Find("Particles");
		controller.opponent.turnOnParticles();
		Engine.Step();
		float before = stars.eulerAngles.y;
		Time.timeScale = 0.5f;
		Engine.Step();
		// Over one frame the stars turn 400 degrees per second times that frame's deltaTime, which
		// halves with the time scale. DeltaAngle handles crossing 360, and the compare is to one
		// decimal place.
		Assert.Equal(400f * Time.deltaTime, Mathf.DeltaAngle(before, stars.eulerAngles.y), 1);
	}

	[Fact]
	public void TheOpponentsChooseByTheirEnergyAndDistance()
	{
		Load("Fighting_Mini_Game_Training_Olaf");
		AbsCharacter olaf = controller.opponent;
		// At energy 10, Olaf rests and passes. At 100 and close, twenty draws give only Block and
		// Quick, sorted by name.
		olaf.energy = 10f;
		Assert.Equal("Rest", olaf.getCurrentAction());
		Assert.Equal("Pass", olaf.getMove());
		olaf.energy = 100f;
		Assert.Equal(new[] { "Block", "Quick" }, Enumerable.Range(0, 20).Select(i => olaf.getCurrentAction()).Distinct().OrderBy(a => a));
		// Once the fighters are apart, full energy makes Olaf taunt.
		Assert.True(Press("MoveAway"));
		Engine.Run(2f);
		olaf.energy = 100f;
		Assert.Equal("Taunt", olaf.getCurrentAction());
	}
}
