/*
 * Drives the fight HUD: health and stamina labels for each side, plus the move and action panels
 * built by the child FightingActionsManager. Panel clicks write a name into moveState or
 * actionState, which fight logic reads through the getters and clears with the reset methods. The
 * allow methods switch panels on or off for the current phase, using the player's energy, distance
 * to the opponent and axe count from the scene's FightingController. They need SetPanels to have
 * run, which happens during Show.
 */
using System.Collections.Generic;
using UnityEngine;

public class FightingGameGUIController : MonoBehaviour {
	public string actionState = string.Empty;
	public string moveState = string.Empty;

	public UILabel staminaRight;
	public UILabel staminaLeft;
	public UILabel healthRight;
	public UILabel healthLeft;
	private UIPanel playerStatsLeft;
	private UIPanel playerStatsRight;

	private FightingActionsManager actionsManager;
	private Dictionary<FightingActionData, ActionPanel> actionPanels;
	private Dictionary<Move, MovePanel> movePanels;

	private void Start() {
		actionState = string.Empty;
		moveState = string.Empty;
	}

	private void Awake() {
		// Awake runs before Start, so these child lookups are ready before any Show call; both
		// paths must exist under this object.
		playerStatsLeft = transform.FindChild("AnchorLeft/PlayerStats").GetComponent<UIPanel>();
		playerStatsRight = transform.FindChild("AnchorRight/PlayerStats").GetComponent<UIPanel>();
		actionsManager = GetComponentInChildren<FightingActionsManager>();
	}

	public void Show(int quickLevel, int heavyLevel, int throwLevel, int chargeLevel, int tauntLevel, int blockLevel, int restLevel) {
		playerStatsLeft.enabled = true;
		playerStatsRight.enabled = true;
		actionsManager.ShowMovesAndActions(
			quickLevel,
			heavyLevel,
			throwLevel,
			chargeLevel,
			tauntLevel,
			blockLevel,
			restLevel);
		// The labels start at a fixed 80, whatever levels were passed.
		SetHealth(80, FightingSide.Left);
		SetHealth(80, FightingSide.Right);
		SetStamina(80, FightingSide.Left);
		SetStamina(80, FightingSide.Right);
	}

	public void SetHealth(int health, FightingSide side) {
		UILabel l = side == FightingSide.Left ? healthLeft : healthRight;
		// Appending an empty string turns the int into its decimal text.
		l.text = health + string.Empty;
	}

	public void SetStamina(int stamina, FightingSide side) {
		UILabel l = side == FightingSide.Left ? staminaLeft : staminaRight;
		l.text = stamina + string.Empty;
	}

	public void Hide() {
		Debug.LogError("Not implemented");
	}

	public void SetPanels(Dictionary<FightingActionData, ActionPanel> actionPanels, Dictionary<Move, MovePanel> movePanels) {
		this.actionPanels = actionPanels;
		this.movePanels = movePanels;
	}

	public string getMoveState() {
		return moveState;
	}

	public string getActionState() {
		return actionState;
	}

	public void resetMoveState() {
		moveState = string.Empty;
	}

	public void resetActionState() {
		actionState = string.Empty;
	}

	public void allowOnlyMovements() {
		foreach (var kvp in movePanels) {
			kvp.Value.Enable();
			var controller = (FightingController)(FindObjectOfType(typeof(FightingController)));
			// A move stays usable only if energy covers the absolute cost; energy 5 with cost -7
			// gives 5-7 = -2, so that panel is disabled.
			var isValid = controller.player.energy - Mathf.Abs(kvp.Key.Cost) >= 0;
			if (!isValid) {
				kvp.Value.Disable();
			}
		}
		foreach (var panel in actionPanels) {
			panel.Value.Disable();
		}
	}

	public void allowOnlyActions() {
		foreach (var panel in movePanels) {
			panel.Value.Disable();
		}
		foreach (var kvp in actionPanels) {
			var controller = (FightingController)(FindObjectOfType(typeof(FightingController)));
			var isClose = controller.player.isCloseToOtherPlayer();
			var hasAxes = controller.player.getNumberOfAxes() > 0;
			// Quick and Heavy need the fighters to be close, Throw needs distance and at least one
			// axe, Charge needs distance, and every other action is enabled.
			switch (kvp.Key.Name) {
				case "Quick": {
					if (isClose) {
						kvp.Value.Enable();
					} else {
						kvp.Value.Disable();
					}
					break;
				}
				case "Heavy": {
					if (isClose) {
						kvp.Value.Enable();
					} else {
						kvp.Value.Disable();
					}
					break;
				}
				case "Throw": {
					if (isClose) {
						kvp.Value.Disable();
					} else {
						if (!hasAxes) {
							kvp.Value.Disable();
						} else {
							kvp.Value.Enable();
						}
					}
					break;
				}
				case "Charge": {
					if (isClose) {
						kvp.Value.Disable();
					} else {
						kvp.Value.Enable();
					}
					break;
				}
				default:
					kvp.Value.Enable();
					break;
			}
			// Runs after the switch, so lack of energy disables a panel even when the range rules
			// enabled it.
			var isValid = controller.player.energy - Mathf.Abs(kvp.Key.Cost) >= 0;
			if (!isValid) {
				kvp.Value.Disable();
			}
		}
	}

	public void dontAllowGui() {
		foreach (var kvp in movePanels) {
			kvp.Value.Disable();
		}
		foreach (var panel in actionPanels) {
			panel.Value.Disable();
		}
	}
}
