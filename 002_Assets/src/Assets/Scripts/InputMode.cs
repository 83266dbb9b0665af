/// <summary>
/// What the mouse controller lets the player do.
/// </summary>
[System.Flags]
public enum InputMode
{
	NONE = 0,
	/// <summary>
	/// Each new mode needs the next power of two so modes can be combined with |.
	/// </summary>
	CAN_MOVE = 1
}
