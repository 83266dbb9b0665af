/// <summary>
/// Reports a named variable's change, from its value before to after.
/// </summary>
public delegate void PartialVariableChanged(string variable, float before, float after);
