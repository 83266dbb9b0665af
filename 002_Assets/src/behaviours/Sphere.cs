using UnityEngine;

/// <summary>
/// A sphere in the scene.
/// </summary>
[System.Serializable]
public class Sphere {
	public Vector3 center = Vector3.zero;
	public float radius = 1.0f;
	
	public Sphere() {}
	
	public Sphere(Vector3 center, float radius) {
		this.center = center;
		this.radius = radius;
	}
}
