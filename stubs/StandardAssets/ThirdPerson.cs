// Stand-ins for the ThirdPersonController and ThirdPersonCamera scripts of Unity's Standard Assets
// (not available here): only the members the game's ThirdPersonGUI calls.
using UnityEngine;

public class ThirdPersonController : MonoBehaviour
{
	public float walkSpeed = 2f;

	// Turns the character to face the direction on the ground plane.
	public void TurnTowards(Vector3 direction)
	{
		direction.y = 0f;
		if (direction.sqrMagnitude > 0f)
			transform.rotation = Quaternion.LookRotation(direction);
	}
}

public class ThirdPersonCamera : MonoBehaviour
{
	public float height = 2f;
}
