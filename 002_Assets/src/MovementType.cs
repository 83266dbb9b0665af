/// <summary>
/// How an agent moves: at its normal or fast speed, or at a custom speed with a custom animation.
/// </summary>
public enum MovementType
{
	NORMAL,
	FAST,
	CUSTOM
}
