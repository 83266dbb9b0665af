/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
using UnityEngine;

public class CameraBehaviour_Storage {

	public CameraBehaviour_Storage () {}
	}
