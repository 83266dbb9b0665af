/// <summary>
/// When a trigger box fires: on a click, when the player enters, stays in or leaves it, or (the
/// sneaking game) when the player stays in it.
/// </summary>
public enum AREA_TRIGGER_TYPE
{
	CLICK,
	ENTER,
	STAY,
	EXIT,
	PLAYER
}
