/*
 * Maps each FightSkill to its configured FightSkillChoice, and records or checks that skill's
 * selection as a story variable named after the choice. The controller is a prefab loaded from
 * Resources through the static get property.
 */
using UnityEngine;

public class FightSkillsController : MonoBehaviour {
	private static FightSkillsController instance = null;

	public FightSkillChoice[] fightSkillChoices = new FightSkillChoice[0];

	public static FightSkillsController get {
		get {
			if (instance == null) {
				// Loaded lazily on first access; if the load yields null, the next access tries
				// again.
				instance = Resources.Load("Standard/EditMode/FightSkillsController", typeof(FightSkillsController))
						   as FightSkillsController;
			}
			return instance;
		}
	}

	public FightSkillChoice GetFightSkillChoice(FightSkill skill) {
		for (int idx = 0; idx < fightSkillChoices.Length; ++idx) {
			if (skill == fightSkillChoices[idx].skill) {
				return fightSkillChoices[idx];
			}
		}
		return null;
	}

	public bool HasFightSkill(FightSkill skill) {
		FightSkillChoice e = GetFightSkillChoice(skill);
		var n = string.Empty;
		if (e != null) {
			n = e.name;
		}
		return InfoController.get.IsVariableSet("FightSkill_" + n + "_Selected");
	}

	public void SetFightSkill(FightSkill skill) {
		FightSkillChoice e = GetFightSkillChoice(skill);
		var n = string.Empty;
		if (e != null) {
			n = e.name;
		}
		InfoController.get.SetVariable("FightSkill_" + n + "_Selected");
	}
}
