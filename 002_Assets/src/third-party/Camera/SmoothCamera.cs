/*
 * Each apply moves the stored pose a `lerpFactor` fraction toward the controller's pose and writes
 * it back. The factor is clamped to 0..1, so 1 means no smoothing and 0.5 halves the gap each
 * call.
 */
using UnityEngine;

public class SmoothCamera : CameraEffect {
	private Vector3 position = Vector3.zero;
	private Quaternion rotation = Quaternion.identity;
	private float fieldOfView;
	
	private float lerpFactor = 1f;
	
	public SmoothCamera(float lerpFactor) {
		this.lerpFactor = Mathf.Clamp01(lerpFactor);
	}
	
	protected override void Init(CameraController camera) {
		base.Init(camera);
		position = camera.position;
		rotation = camera.rotation;
		fieldOfView = camera.fieldOfView;
	}
	
	public override void Apply(CameraController camera) {
		base.Apply(camera);
		position = Vector3.Lerp(position, camera.position, lerpFactor);
		rotation = Quaternion.Slerp(rotation, camera.rotation, lerpFactor);
		fieldOfView = Mathf.Lerp(fieldOfView, camera.fieldOfView, lerpFactor);
		camera.position = position;
		camera.rotation = rotation;
		camera.fieldOfView = fieldOfView;
	}
}
