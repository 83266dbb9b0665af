/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
using UnityEngine;

public class MorphToShowAngle_Storage {

	public MorphToShowAngle_Storage () {}
	}
