/// <summary>
/// Four visibility choices: show or hide, each also in a prop variant.
/// </summary>
public enum VisibilityType
{
	SHOW,
	HIDE,
	SHOW_PROP,
	HIDE_PROP
}
