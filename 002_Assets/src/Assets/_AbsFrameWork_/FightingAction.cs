/// <summary>
/// The actions a fighter can take in a round.
/// </summary>
public enum FightingAction
{
	Quick,
	Heavy,
	Throw,
	Charge,
	Taunt,
	Block,
	Rest
}
