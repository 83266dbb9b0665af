/// <summary>
/// The character rigs TemplateController holds.
/// </summary>
public enum RigID
{
	None,
	Human
}
