/*
 * Sums mouse axis deltas into pitch and yaw, clamps each to plus or minus its maximum, and rotates
 * the camera by the totals on every apply.
 */
using UnityEngine;

public class FollowMouse : CameraEffect {
	protected float verticalRotation;
	protected float horizontalRotation;
	protected float maxVerticalRotation = 45f;
	protected float maxHorizontalRotation = 45f;

	public FollowMouse(float maxVerticalRotation, float maxHorizontalRotation) {
		this.maxVerticalRotation = maxVerticalRotation;
		this.maxHorizontalRotation = maxHorizontalRotation;
	}

	protected override void Init(CameraController camera) {
		base.Init(camera);
		verticalRotation = 0.0f;
		horizontalRotation = 0.0f;
	}
	
	public override void Apply(CameraController camera) {
		base.Apply(camera);
		
		// Mouse Y is subtracted so that moving the mouse up gives a negative X rotation.
		verticalRotation -= Input.GetAxis("Mouse Y");
		horizontalRotation += Input.GetAxis("Mouse X");
		
		// For example, with a 45 maximum, an accumulated 50 becomes 45.
		verticalRotation = Mathf.Clamp(verticalRotation, -maxVerticalRotation, maxVerticalRotation);
		horizontalRotation = Mathf.Clamp(horizontalRotation, -maxHorizontalRotation, maxHorizontalRotation);
		
		camera.cachedTransform.Rotate(verticalRotation, horizontalRotation, 0);
	}
	
	public override void Done(CameraController camera) {
		// Nothing to clean up
	}
}
