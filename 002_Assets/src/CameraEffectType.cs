/// <summary>
/// Camera effect kinds chosen on CameraEffectActionComponent; NONE is its default.
/// </summary>
public enum CameraEffectType
{
	NONE,
	FOLLOW_MOUSE,
	SHAKE,
	TWIST,
	BLUR,
	GLOW,
	SMOOTH
}
