/// <summary>
/// States of a process: idle, busy, or finished with success or error.
/// </summary>
public enum ProcessState
{
	IDLE,
	BUSY,
	SUCCESS,
	ERROR
}
