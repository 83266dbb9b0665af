/// <summary>
/// The animation layers of a character, from the whole body down to the mouth.
/// </summary>
public enum Layer
{
	BODY,
	HEAD,
	EYES,
	EYELIDS,
	FACE,
	MOUTH
}
