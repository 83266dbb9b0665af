/*
 * Adds two context menu commands that copy position and rotation between this handle and the scene
 * camera.
 */
using UnityEngine;

[AddComponentMenu("Camera/Cutscene/Camera Handle")]
public class CameraHandle : MonoBehaviour {
	public float fov = 47.0f;
	
	[ContextMenu ("Snap handle to View")]
	void SnapToView() {
		transform.position = CameraController.sceneCamera.transform.position;
		transform.rotation = CameraController.sceneCamera.transform.rotation;
	}
	
	[ContextMenu ("Snap view to handle")]
	void SnapToHandle () {
		CameraController.sceneCamera.transform.position = transform.position;
		CameraController.sceneCamera.transform.rotation = transform.rotation;
	}
}
