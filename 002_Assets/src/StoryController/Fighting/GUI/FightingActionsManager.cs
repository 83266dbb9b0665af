/*
 * Builds the row of move and action buttons for a fight and reports clicks to the scene's
 * FightingGameGUIController. ShowMovesAndActions or ShowDummy pick the lists, then Show creates
 * one panel per entry through AddPanels and hands both new lookup dictionaries to the GUI
 * controller, which later enables and disables the panels. By default a click stores the clicked
 * name in the controller's actionState or moveState. SetColor and SetActive only work after Show,
 * since they index the dictionaries it fills.
 */
using System.Collections.Generic;
using UnityEngine;

public class FightingActionsManager : MonoBehaviour {
	/// <summary>
	/// Horizontal distance in local units between neighbouring panels; TYPE_PADDING is the extra
	/// gap between the move group and the action group.
	/// </summary>
	private const int SPACE_PR_PANEL = 68;
	private const int TYPE_PADDING = 7;

	public GameObject actionPanelPrototype;

	public GameObject actionButtonMoveClose;
	public GameObject actionButtonQuick;
	public GameObject actionButtonHeavy;
	public GameObject actionButtonThrow;
	public GameObject actionButtonCharge;
	public GameObject actionButtonTaunt;
	public GameObject actionButtonBlock;
	public GameObject actionButtonRest;

	public GameObject movePanel;
	public GameObject moveButtonActive;
	public GameObject moveButtonInactive;

	public GameObject moveButtonClose;
	public GameObject moveButtonAway;
	public GameObject moveButtonPass;

	private int quickLevel = 1;
	private int heavyLevel;
	private int throwLevel = 1;
	private int chargeLevel;
	private int tauntLevel;
	private int blockLevel = 1;
	private int restLevel = 1;
	private Dictionary<FightingActionData, ActionPanel> actionPanels;
	private Dictionary<Move, MovePanel> movePanels;

	public delegate void ActionClicked(FightingActionData a);

	public delegate void MoveClicked(Move m);

	/// <summary>
	/// Replaceable callback; the default finds the GUI controller on each click and stores the
	/// action's Name as its actionState.
	/// </summary>
	public ActionClicked actionClicked = a => {
		var controller = FindObjectOfType(typeof(FightingGameGUIController)) as FightingGameGUIController;
		controller.actionState = a.Name;
	};

	public MoveClicked moveClicked = m => {
		var controller = FindObjectOfType(typeof(FightingGameGUIController)) as FightingGameGUIController;
		controller.moveState = m.Name;
	};

	private void Start() {}

	public void ShowDummy() {
		var moves = new List<Move> {Constants.Movements.MoveAway, Constants.Movements.Pass, Constants.Movements.MoveClose};
		var actions =
				new List<FightingActionData> {Constants.Actions.Quick, Constants.Actions.Throw, Constants.Actions.Block, Constants.Actions.Rest};
		Show(moves, actions);
	}

	public void ShowMovesAndActions(int quickLevel, int heavyLevel, int throwLevel, int chargeLevel, int tauntLevel, int blockLevel, int restLevel) {
		this.quickLevel = quickLevel;
		this.heavyLevel = heavyLevel;
		this.throwLevel = throwLevel;
		this.chargeLevel = chargeLevel;
		this.tauntLevel = tauntLevel;
		this.blockLevel = blockLevel;
		this.restLevel = restLevel;

		// The stored levels end up one above the values passed in.
		this.quickLevel++;
		this.heavyLevel++;
		this.throwLevel++;
		this.chargeLevel++;
		this.tauntLevel++;
		this.blockLevel++;
		this.restLevel++;

		var moves = new List<Move> {Constants.Movements.MoveAway, Constants.Movements.Pass, Constants.Movements.MoveClose};
		var actions = new List<FightingActionData> {Constants.Actions.Quick};
		// These checks read the parameters, not the incremented fields, so a heavy, charge or
		// taunt level of 0 leaves that action out, while Quick, Throw, Block and Rest are always
		// listed.
		if (heavyLevel > 0) {
			actions.Add(Constants.Actions.Heavy);
		}
		actions.Add(Constants.Actions.Throw);
		if (chargeLevel > 0) {
			actions.Add(Constants.Actions.Charge);
		}
		if (tauntLevel > 0) {
			actions.Add(Constants.Actions.Taunt);
		}
		actions.Add(Constants.Actions.Block);
		actions.Add(Constants.Actions.Rest);
		Show(moves, actions);
	}

	public void Show(List<Move> moves, List<FightingActionData> actions) {
		// New dictionaries on each call, so the controller only sees panels from the latest Show.
		actionPanels = new Dictionary<FightingActionData, ActionPanel>();
		movePanels = new Dictionary<Move, MovePanel>();
		AddPanels(moves, actions);
		var controller = FindObjectOfType(typeof(FightingGameGUIController)) as FightingGameGUIController;
		controller.SetPanels(actionPanels, movePanels);
	}

	public void SetColor(FightingActionData a, Color c) {
		// The action must have been passed to the last Show, otherwise the dictionary indexer
		// throws.
		ActionPanel pan = actionPanels[a];
		pan.SetColor(c);
	}

	public void SetActive(Move m, bool active) {
		movePanels[m].SetBackground(active);
	}

	private void AddPanels(List<Move> moves, List<FightingActionData> actions) {
		// The row is centred: size is its total width, and x starts half a slot in from the left
		// edge. With 4 actions, fSize is 7, size is 7*68+7 = 483 and x = -241+34 = -207, so moves
		// sit at -207, -139 and -71, and actions, after the 7-unit gap, at 4, 72, 140 and 208.
		var fMoves = 3; // right, left and pass
		var fActions = actions.Count;
		var fSize = fMoves + fActions;
		var size = fSize * SPACE_PR_PANEL + TYPE_PADDING;
		var x = -size / 2 + SPACE_PR_PANEL / 2;
		// With an even panel count the start moves another half slot to the right.
		if (fSize % 2 == 0) {
			x += SPACE_PR_PANEL / 2;
		}

		foreach (Move m in moves) {
			AddPanel(x, m);
			x += SPACE_PR_PANEL;
		}

		x += TYPE_PADDING;

		foreach (FightingActionData a in actions) {
			AddPanel(x, a);
			x += SPACE_PR_PANEL;
		}
	}

	private void AddPanel(int x, Move m) {
		GameObject obj = Instantiate(movePanel) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(x, 0, 0);
		obj.transform.localScale = Vector3.one;
		var mp = obj.GetComponent<MovePanel>();
		mp.Init(
			ButtonFromMove(m),
			moveButtonActive,
			moveButtonInactive,
			m,
			() => { moveClicked(m); });
		// Indexer assignment, so a duplicate move replaces the earlier entry while both panels
		// stay in the scene.
		movePanels[m] = obj.GetComponent<MovePanel>();
	}

	private void AddPanel(int x, FightingActionData a) {
		GameObject obj = Instantiate(actionPanelPrototype) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(x, 0, 0);
		obj.transform.localScale = Vector3.one;
		ActionPanel actionPanel = obj.GetComponent<ActionPanel>();
		actionPanel.Init(
			ButtonFromAction(a),
			() => { actionClicked(a); },
			a);
		actionPanels[a] = actionPanel;
	}

	/// <summary>
	/// Maps by display name; any other name yields null as the button.
	/// </summary>
	private GameObject ButtonFromMove(Move m) {
		switch (m.Name) {
			case "Move Close":
				return moveButtonClose;
			case "Move Away":
				return moveButtonAway;
			case "Pass":
				return moveButtonPass;
			default:
				return null;
		}
	}

	private GameObject ButtonFromAction(FightingActionData a) {
		switch (a.Name) {
			case "Quick":
				return actionButtonQuick;
			case "Heavy":
				return actionButtonHeavy;
			case "Throw":
				return actionButtonThrow;
			case "Charge":
				return actionButtonCharge;
			case "Taunt":
				return actionButtonTaunt;
			case "Block":
				return actionButtonBlock;
			case "Rest":
				return actionButtonRest;
			default:
				return null;
		}
	}

	private void Update() {}
}
