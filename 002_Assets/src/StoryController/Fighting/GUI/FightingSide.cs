/// <summary>
/// The side of the fighting HUD: the player on the left, the opponent on the right.
/// </summary>
public enum FightingSide
{
	Left,
	Right
}
