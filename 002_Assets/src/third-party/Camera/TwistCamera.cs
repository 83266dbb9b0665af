/*
 * Uses the same noise as `ShakeCamera`, but rotates by that many degrees instead of translating.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TwistCamera : ShakeCamera {
	public TwistCamera(Vector3 magnitude, float speed) : base(magnitude, speed) { }
	
	public override void ApplyToCamera(CameraController camera, float dx, float dy, float dz) {
		camera.cachedTransform.Rotate(dx, dy, dz);
	}
}
