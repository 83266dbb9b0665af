/// <summary>
/// Fade direction; CameraFadeActionComponent labels FADE_OUT "Fade Out" and anything else "Fade
/// In".
/// </summary>
public enum FadeType
{
	FADE_OUT,
	FADE_IN
}
