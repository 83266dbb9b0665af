// The pose the camera renders from: the rig's, once its effects are applied (a script after the
// rig in the scene); each render gives the rig back its pose from before the effects.
using UnityEngine;

public class RenderedPose : MonoBehaviour
{
	public Vector3 position;

	/// <summary>
	/// Reads the rig in LateUpdate, after its effects, so this holds the pose rendered this frame.
	/// </summary>
	void LateUpdate()
	{
		position = CameraController.get.position;
	}
}
