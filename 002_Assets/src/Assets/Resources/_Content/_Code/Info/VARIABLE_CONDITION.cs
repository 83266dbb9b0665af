/// <summary>
/// The test a VariableCondition makes on its variable.
/// </summary>
public enum VARIABLE_CONDITION
{
	NONE,
	IF,
	IF_NOT,
	EQUAL,
	GREATER_THEN,
	GREATER_THEN_EQUAL,
	LESS_THEN,
	LESS_THEN_EQUAL
}
