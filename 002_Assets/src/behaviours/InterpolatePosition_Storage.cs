/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
using UnityEngine;

public class InterpolatePosition_Storage {

	public InterpolatePosition_Storage () {}
	}
