/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
using UnityEngine;

public class FreeTracking_Storage {

	public FreeTracking_Storage () {}
	}
