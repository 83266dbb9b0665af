/*
 * Offsets the camera with independent Perlin noise per axis. Each apply samples noise at elapsed
 * time times `speed` and scales it by the axis magnitude. The result goes to `ApplyToCamera`,
 * which subclasses may override.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ShakeCamera : CameraEffect {
	public Vector3 magnitude = Vector3.zero;
	public float speed;
	
	protected Perlin xAxis;
	protected Perlin yAxis;
	protected Perlin zAxis;
	
	private float startTime;
	
	public ShakeCamera(Vector3 magnitude, float speed) {
		this.magnitude = magnitude;
		this.speed = speed;
	}

	protected override void Init(CameraController camera) {
		base.Init(camera);
		startTime = Time.time;
		// Shifting the clock ticks by different amounts gives each axis a different seed.
		xAxis = new Perlin((int)(DateTime.Now.Ticks >> 1));
		yAxis = new Perlin((int)(DateTime.Now.Ticks >> 2));
		zAxis = new Perlin((int)(DateTime.Now.Ticks >> 3));
	}
	
	public override void Apply(CameraController camera) {
		base.Apply(camera);
		float dX = xAxis.Noise((Time.time - startTime) * speed) * magnitude.x;
		float dY = yAxis.Noise((Time.time - startTime) * speed) * magnitude.y;
		float dZ = zAxis.Noise((Time.time - startTime) * speed) * magnitude.z;
		ApplyToCamera(camera, dX, dY, dZ);
	}
	
	public virtual void ApplyToCamera(CameraController camera, float dx, float dy, float dz) {
		// `Transform.Translate` with no space argument moves in the camera's local space.
		camera.cachedTransform.Translate(dx, dy, dz);
	}
}
