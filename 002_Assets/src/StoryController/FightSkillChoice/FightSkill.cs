/// <summary>
/// The fighting skills. The values from 2 on are the ones chosen in the skill modal: stored in the
/// variables FightSkillChoice and FightSkill_n, and (minus 2) the index of their image on the
/// character sheet. Do not change the order.
/// </summary>
public enum FightSkill
{
	Quick,
	Heavy,
	Njord,
	Tyr,
	Freya,
	Thor,
	Frigg,
	Frey,
	Divination,
	Warcraft,
	Thunder,
	Charge,
	Taunt,
	Block,
	Rest,
	Throw,
	Spin,
	Discharge,
	Light2,
	Heavy2,
	Throw2,
	Charge2,
	Block2,
	Block3
}
