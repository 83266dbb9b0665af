/// <summary>
/// Reports a variable's change, from its value before to after.
/// </summary>
public delegate void VariableChanged(float before, float after);
