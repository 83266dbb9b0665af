/// <summary>
/// Ways to set a rotation: a given rotation, facing a point, or facing an object.
/// </summary>
public enum RotationType
{
	SET_ROTATION,
	LOOK_AT_POINT,
	LOOK_AT_OBJECT
}
