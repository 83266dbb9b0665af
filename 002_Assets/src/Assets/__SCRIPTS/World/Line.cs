using UnityEngine;

/// <summary>
/// Helpers for 2D line segments, used by Polygon: intersections, crossings and distances.
/// </summary>
public static class Line
{
	/// <summary>
	/// Whether the segments a1-a2 and b1-b2 meet; touching at an end counts.
	/// </summary>
	public static bool LineIntersection(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
	{
		Vector2 intersection;
		return LineIntersection(a1, a2, b1, b2, out intersection);
	}

	/// <summary>
	/// Whether the segments a1-a2 and b1-b2 meet; touching at an end counts. The intersection is the point
	/// where they meet (for overlapping collinear segments, the one nearest a1).
	/// </summary>
	public static bool LineIntersection(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, out Vector2 intersection)
	{
		intersection = Vector2.zero;
		Vector2 r = a2 - a1;
		Vector2 s = b2 - b1;
		Vector2 d = b1 - a1;
		float denominator = Cross(r, s);
		// An exact test; nearly parallel segments take the general branch below.
		if(denominator == 0f)
		{
			// Parallel (or a segment is a point): they only meet when on one line and overlapping
			if(Cross(d, r) != 0f || Cross(d, s) != 0f)
			{
				return false;
			}
			// Positions are measured along a segment that has length; if both are points, they
			// meet only when equal.
			Vector2 axis = r.sqrMagnitude > 0f ? r : s;
			float sqrLength = axis.sqrMagnitude;
			if(sqrLength == 0f)
			{
				intersection = a1;
				return d.sqrMagnitude == 0f;
			}
			// Segment a spans [0, a] along the axis and b spans [b0, b1End]. E.g. a (0,0)-(2,0)
			// and b (3,0)-(1,0): a = 1, b spans 1.5 to 0.5, the overlap is [0.5, 1], and the
			// intersection is (1, 0).
			float a = Vector2.Dot(r, axis) / sqrLength;
			float b0 = Vector2.Dot(d, axis) / sqrLength;
			float b1End = Vector2.Dot(b2 - a1, axis) / sqrLength;
			float low = Mathf.Max(Mathf.Min(0f, a), Mathf.Min(b0, b1End));
			float high = Mathf.Min(Mathf.Max(0f, a), Mathf.Max(b0, b1End));
			if(low > high)
			{
				return false;
			}
			intersection = a1 + axis * low;
			return true;
		}
		float t = Cross(d, s) / denominator;
		float u = Cross(d, r) / denominator;
		// Both ends are inclusive, so touching at an end counts.
		if(t < 0f || t > 1f || u < 0f || u > 1f)
		{
			return false;
		}
		intersection = a1 + r * t;
		return true;
	}

	/// <summary>
	/// Whether the segments a1-a2 and b1-b2 properly cross: each has its ends strictly on both sides of the
	/// other, so touching, ending on the other or lying along it does not count.
	/// </summary>
	public static bool LinesCross(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
	{
		return OppositeSides(a1, a2, b1, b2) && OppositeSides(b1, b2, a1, a2);
	}

	/// <summary>
	/// The squared distance from the point to the nearest point of the segment a-b.
	/// </summary>
	public static float SqrDistance(Vector2 a, Vector2 b, Vector2 point)
	{
		Vector2 line = b - a;
		float sqrLength = line.sqrMagnitude;
		// A zero-length segment measures to a; otherwise the nearest point is clamped onto the
		// segment.
		float t = sqrLength > 0f ? Mathf.Clamp01(Vector2.Dot(point - a, line) / sqrLength) : 0f;
		return (point - (a + line * t)).sqrMagnitude;
	}

	static float Cross(Vector2 v, Vector2 w)
	{
		return v.x * w.y - v.y * w.x;
	}

	// Whether p and q lie strictly on opposite sides of the line through a and b
	static bool OppositeSides(Vector2 a, Vector2 b, Vector2 p, Vector2 q)
	{
		float sideP = Cross(b - a, p - a);
		float sideQ = Cross(b - a, q - a);
		// A point exactly on the line gives 0, which is on neither side.
		return (sideP > 0f && sideQ < 0f) || (sideP < 0f && sideQ > 0f);
	}
}
