/// <summary>
/// The two kinds of camera move; CameraMoveActionComponent defaults to CUT_TO.
/// </summary>
public enum CameraMoveActionType
{
	CUT_TO,
	MORPH_TO
}
