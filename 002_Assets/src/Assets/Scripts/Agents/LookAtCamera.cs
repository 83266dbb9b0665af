using UnityEngine;

/// <summary>
/// Keeps the object turned toward the main camera (a billboard).
/// </summary>
public class LookAtCamera : MonoBehaviour {
	void LateUpdate() {
		Camera cam = Camera.main;
		if(cam != null) {
			transform.rotation = Quaternion.LookRotation(transform.position - cam.transform.position, cam.transform.up);
		}
	}
}
