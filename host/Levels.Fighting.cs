// The builders of the fighting game (J37) levels.
using UnityEngine;

public static partial class Levels
{
	// A fighting arena: the controller (with the old FightingGUI it still hides), the fight and
	// info texts, the throwing axes, Erik and the level's opponents, the first of them in the ring.
	static void FightingMiniGame()
	{
		Common();
		HUD();

		GameObject controllerObject = new GameObject("Controller");
		FightingController controller = controllerObject.AddComponent<FightingController>();
		controllerObject.AddComponent<FightingGUI>();
		controller.angryParticles = Resources.Load<GameObject>("Fighting/AngryParticles");

		GameObject fightText = new GameObject("FightText");
		fightText.AddComponent<TextMesh>();
		fightText.transform.position = new Vector3(0f, 1f, 10f);
		new GameObject("InfoText").AddComponent<TextMesh>();
		FightingAxe("Axe_Player");
		FightingAxe("Axe_Enemy");

		FightingPlayer erik = Fighter<FightingPlayer>("Erik", "Player", new Vector3(-4f, -1f, 3f), 90f);
		erik.actions = new[] { FightingAction.Quick, FightingAction.Throw, FightingAction.Block, FightingAction.Rest };
		controller.player = erik;

		string level = Application.loadedLevelName;
		if (level == "Fighting_Mini_Game_Training_Tjorvi")
			controller.opponentsList = new[] { Fighter<Tjorvi>("Tjorvi", "Opponent", new Vector3(4f, -1f, 3f), -90f).gameObject };
		else if (level == "Fighting_Mini_Game_Training_Olaf")
			controller.opponentsList = new[] { Fighter<Olaf>("Olaf", "Opponent", new Vector3(4f, -1f, 3f), -90f).gameObject };
		else if (level == "Fighting_Mini_Game_Village")
			controller.opponentsList = new[] { Fighter<BjornV1>("Bjorn", "Opponent", new Vector3(4f, -1f, 3f), -90f).gameObject };
		else if (level == "Fighting_Mini_Game_Dannevirke")
			controller.opponentsList = new[] {
				Fighter<GermanWarrior>("GermanWarrior", "Opponent", new Vector3(4f, -1f, 3f), -90f).gameObject,
				Fighter<GermanWarrior2>("Lothar", "Opponent", new Vector3(4f, -1f, 3f), -90f).gameObject };
		else
			controller.opponentsList = new[] {
				Fighter<Harald>("Harald", "Opponent", new Vector3(4f, -1f, 3f), -90f).gameObject,
				Fighter<BjornV2>("Bjorn", "Opponent", new Vector3(4f, -1f, 3f), -90f).gameObject };

		// The end of each fight goes on to the level its signal names (a lost finale is fought again).
		Agent director = new GameObject("Director").AddComponent<Agent>();
		LoadLevelOn(director, "s_Load_VillageFromTraining", "Village");
		LoadLevelOn(director, "s_Load_VillageFromFighting", "Village");
		LoadLevelOn(director, "s_Load_EnglishBeachFromTraining", "English_Beach");
		LoadLevelOn(director, "s_Load_PrisonBreakFromFighting", "Prison_Break");
		LoadLevelOn(director, "s_Load_VillageWinterFromFighting", "VillageWinter");
		LoadLevelOn(director, "s_Load_Game_Fighting_Finale", "Fighting_Mini_Game_Finale");
	}

	// A fighter: its script with the actions it knows, its animations (blank clips of a second), the sword in its hand, the
	// stars of a taunt over it, and the text of its moves and damage.
	static T Fighter<T>(string name, string tag, Vector3 position, float facing) where T : AbsCharacter
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = position;
		go.transform.eulerAngles = new Vector3(0f, facing, 0f);
		Animation animation = go.AddComponent<Animation>();
		foreach (string clip in new[] {
			Constants.Animations.WalkForward, Constants.Animations.WalkBackwards, Constants.Animations.Idle,
			Constants.Animations.Quick, Constants.Animations.Heavy, Constants.Animations.Throw,
			Constants.Animations.BlockIn, Constants.Animations.BlockOut, Constants.Animations.BlockImpact,
			Constants.Animations.BlockIdle, Constants.Animations.Taunt, Constants.Animations.ChargeAttack,
			Constants.Animations.ChargeRun, Constants.Animations.Defeated, Constants.Animations.PlayerVictory,
			Constants.Animations.OpponentVictory, Constants.Animations.LightImpact, Constants.Animations.Heavyimpact,
			Constants.Animations.Rest })
			animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
		Child(go, "Sword");
		Child(go, "Particles").AddComponent<ParticleRotater>();
		T fighter = go.AddComponent<T>();
		fighter.actions = new[] { FightingAction.Quick, FightingAction.Heavy, FightingAction.Throw, FightingAction.Charge, FightingAction.Taunt, FightingAction.Block, FightingAction.Rest };
		fighter.damageText = Child(go, "DamageText").AddComponent<TextMesh>();
		return fighter;
	}

	// A throwing axe: its model, and the animation of its flight.
	static void FightingAxe(string name)
	{
		GameObject axe = new GameObject(name);
		GameObject model = Child(axe, "Axe_1Hand");
		model.AddComponent<MeshRenderer>();
		model.AddComponent<Animation>().AddClip(new AnimationClip { name = "RangeAttack", length = 2f }, "RangeAttack");
	}

	// FightingGameGUIController's NGUI parts: the health and stamina of each side, and the
	// FightingActionsManager with its MovePanel and ActionPanel prefabs and their buttons.
	static partial void FightingHUD(GameObject hud)
	{
		GameObject root = Child(hud, "FightingGameGUI");
		root.SetActive(false);
		FightingGameGUIController gui = root.AddComponent<FightingGameGUIController>();
		GameObject left = Child(Child(root, "AnchorLeft"), "PlayerStats");
		left.AddComponent<UIPanel>().enabled = false;
		gui.healthLeft = Label(left, "Health", string.Empty);
		gui.staminaLeft = Label(left, "Stamina", string.Empty);
		GameObject right = Child(Child(root, "AnchorRight"), "PlayerStats");
		right.AddComponent<UIPanel>().enabled = false;
		gui.healthRight = Label(right, "Health", string.Empty);
		gui.staminaRight = Label(right, "Stamina", string.Empty);

		FightingActionsManager actions = Child(root, "Actions").AddComponent<FightingActionsManager>();
		actions.actionPanelPrototype = Resources.Load<GameObject>("Fighting/ActionPanel");
		actions.movePanel = Resources.Load<GameObject>("Fighting/MovePanel");
		actions.actionButtonQuick = Resources.Load<GameObject>("Fighting/ButtonQuick");
		actions.actionButtonHeavy = Resources.Load<GameObject>("Fighting/ButtonHeavy");
		actions.actionButtonThrow = Resources.Load<GameObject>("Fighting/ButtonThrow");
		actions.actionButtonCharge = Resources.Load<GameObject>("Fighting/ButtonCharge");
		actions.actionButtonTaunt = Resources.Load<GameObject>("Fighting/ButtonTaunt");
		actions.actionButtonBlock = Resources.Load<GameObject>("Fighting/ButtonBlock");
		actions.actionButtonRest = Resources.Load<GameObject>("Fighting/ButtonRest");
		actions.actionButtonMoveClose = Resources.Load<GameObject>("Fighting/ButtonMoveClose");
		actions.moveButtonClose = actions.actionButtonMoveClose;
		actions.moveButtonAway = Resources.Load<GameObject>("Fighting/ButtonMoveAway");
		actions.moveButtonPass = Resources.Load<GameObject>("Fighting/ButtonPass");
		actions.moveButtonActive = Resources.Load<GameObject>("Fighting/ButtonPassActive");
		actions.moveButtonInactive = Resources.Load<GameObject>("Fighting/ButtonPassInactive");
		root.SetActive(true);
	}
}
