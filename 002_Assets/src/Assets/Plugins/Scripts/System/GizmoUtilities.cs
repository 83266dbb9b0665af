using UnityEngine;

/// <summary>
/// Editor gizmo drawing with a colour (and alpha, and rotation for boxes) in one call; Gizmos.color and
/// Gizmos.matrix are restored afterwards.
/// </summary>
public static class GizmoUtilities
{
	/// <summary>
	/// Draws a line from a to b.
	/// </summary>
	public static void DrawLine(Vector3 from, Vector3 to, Color color)
	{
		Color oldColor = Gizmos.color;
		Gizmos.color = color;
		Gizmos.DrawLine(from, to);
		Gizmos.color = oldColor;
	}

	/// <summary>
	/// Draws a solid sphere.
	/// </summary>
	public static void DrawSphere(Vector3 center, float radius, Color color)
	{
		DrawSphere(center, radius, color, color.a);
	}

	/// <summary>
	/// Draws a solid sphere in the colour with that alpha.
	/// </summary>
	public static void DrawSphere(Vector3 center, float radius, Color color, float alpha)
	{
		Color oldColor = Gizmos.color;
		color.a = alpha;
		Gizmos.color = color;
		Gizmos.DrawSphere(center, radius);
		Gizmos.color = oldColor;
	}

	/// <summary>
	/// Draws a wire sphere.
	/// </summary>
	public static void DrawWireSphere(Vector3 center, float radius, Color color)
	{
		Color oldColor = Gizmos.color;
		Gizmos.color = color;
		Gizmos.DrawWireSphere(center, radius);
		Gizmos.color = oldColor;
	}

	/// <summary>
	/// Draws a solid box of that size around the centre, rotated, in the colour with that alpha.
	/// </summary>
	public static void DrawCube(Vector3 center, Vector3 size, Quaternion rotation, Color color, float alpha)
	{
		DrawBox(center, size, rotation, color, alpha, false);
	}

	/// <summary>
	/// Draws a solid box of that size around the centre, in the colour with that alpha, rotated.
	/// </summary>
	public static void DrawCube(Vector3 center, Vector3 size, Color color, float alpha, Quaternion rotation)
	{
		DrawBox(center, size, rotation, color, alpha, false);
	}

	/// <summary>
	/// Draws a wire box of that size around the centre, rotated, in the colour with that alpha.
	/// </summary>
	public static void DrawWireCube(Vector3 center, Vector3 size, Quaternion rotation, Color color, float alpha)
	{
		DrawBox(center, size, rotation, color, alpha, true);
	}

	/// <summary>
	/// Draws a wire box of that size around the centre, in the colour with that alpha, rotated.
	/// </summary>
	public static void DrawWireCube(Vector3 center, Vector3 size, Color color, float alpha, Quaternion rotation)
	{
		DrawBox(center, size, rotation, color, alpha, true);
	}

	/// <summary>
	/// Draws a wire box of that size around the centre, in the colour, rotated.
	/// </summary>
	public static void DrawWireCube(Vector3 center, Vector3 size, Color color, Quaternion rotation)
	{
		DrawBox(center, size, rotation, color, color.a, true);
	}

	static void DrawBox(Vector3 center, Vector3 size, Quaternion rotation, Color color, float alpha, bool wire)
	{
		Color oldColor = Gizmos.color;
		Matrix4x4 oldMatrix = Gizmos.matrix;
		color.a = alpha;
		Gizmos.color = color;
		Gizmos.matrix = oldMatrix * Matrix4x4.TRS(center, rotation, Vector3.one);
		if(wire)
		{
			Gizmos.DrawWireCube(Vector3.zero, size);
		}
		else
		{
			Gizmos.DrawCube(Vector3.zero, size);
		}
		Gizmos.matrix = oldMatrix;
		Gizmos.color = oldColor;
	}
}
