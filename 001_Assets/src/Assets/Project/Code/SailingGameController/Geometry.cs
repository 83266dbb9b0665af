/*
 * Computes the barycentric weights u, v, w of point p in the 2D triangle abc by solving with dot
 * products, so that u + v + w equals 1.
 */
using UnityEngine;

public class Geometry
{
	
	public static void Barycentric(Vector2 a, Vector2 b, Vector2 c, Vector2 p, ref float u, ref float v, ref float w)
	{
		Vector2 v0 = b - a;
		Vector2 v1 = c - a;
		Vector3 v2 = p - a;
		float d00 = Vector2.Dot(v0, v0);
		float d01 = Vector2.Dot(v0, v1);
		float d11 = Vector2.Dot(v1, v1);
		float d20 = Vector2.Dot(v2, v0);
		float d21 = Vector2.Dot(v2, v1);
		float denom = d00 * d11 - d01 * d01;
		v = (d11 * d20 - d01 * d21) / denom;
		w = (d00 * d21 - d01 * d20) / denom;
		u = 1.0f - v - w;
	}

}
