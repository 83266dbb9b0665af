/*
 * Serializable entry pairing a FightSkill with an image and a name that prefixes its localization
 * keys.
 */
using System;
using UnityEngine;

[Serializable]
public class FightSkillChoice {
	public Texture2D image;
	public string name = string.Empty;
	public FightSkill skill = FightSkill.Charge;

	public string header => Local.STR[name + "_Skill_Choice_Header"];

	public string description => Local.STR[name + "_Skill_Choice_Description"];
}
