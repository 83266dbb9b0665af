/// <summary>
/// The test a trigger box makes on its variable before it fires.
/// </summary>
public enum AREA_TRIGGER_CONDITION
{
	ALWAYS,
	IF,
	IF_NOT,
	GREATER_THEN,
	LESS_THEN,
	EQUAL
}
