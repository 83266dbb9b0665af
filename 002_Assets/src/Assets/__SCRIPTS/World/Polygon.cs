using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List of vectors, also the same as points 
/// </summary>
public class Polygon: List<Vector2> {		
	/// <summary>
	/// Initializes a new instance of the <see cref="Polygon"/> class.
	/// </summary>
	/// <param name="capacity">Capacity.</param>
	public Polygon(int capacity): base(capacity) {}

    /// <summary>
    /// Initializes a new instance of the <see cref="Polygon"/> class.
    /// </summary>
    /// <param name="points">a set of points already defined in an array.</param>
    public Polygon(Vector2[] points): base(points) {}


    /// <summary>
    /// Gives the vertex previous to that of the given index (index 0 wraps around to the last vertex).
    /// </summary>
    /// <returns>The vertex.</returns>
    /// <param name="currentIndex">Current index.</param>
    public Vector2 PrevVertex(int currentIndex){ 
		return this[PrevVertexIndex(currentIndex)]; 
	}

	/// <summary>
	/// Next Vertex.
	/// </summary>
	/// <returns>The vertex.</returns>
	/// <param name="currentIndex">Current index.</param>
	public Vector2 NextVertex(int currentIndex){ 
		return this[NextVertexIndex(currentIndex)]; 
	}

	/// <summary>
	/// Gives the index of the vertex previous.
	/// </summary>
	/// <returns>The vertex index.</returns>
	/// <param name="currentIndex">Current index.</param>
	public int PrevVertexIndex(int currentIndex){
		// Expects a non-empty polygon; on an empty one this returns -1.
		return (currentIndex == 0) ? (Count - 1) : (currentIndex - 1); 
	}

	/// <summary>
	/// Gives the next vertex index.
	/// </summary>
	/// <returns>The vertex index.</returns>
	/// <param name="currentIndex">Current index.</param>
	public int NextVertexIndex(int currentIndex){
		return (currentIndex == (Count - 1)) ? 0 : (currentIndex + 1); 
	}

	/// <summary>
	/// Enlarges the Polygon by amount.
	/// </summary>
	/// <param name="originalPoints">the orginal points.</param>
	/// <param name="transform">the transform of the object the shape represents.</param>
	/// <param name="amount">the amount to enlarge by.</param>
	public static Polygon Enlarge(Polygon originalPoints, Transform transform, float amount) {
		Polygon result = new Polygon(originalPoints.Count);
		Polygon copy = new Polygon(originalPoints.ToArray());
		// Points are moved into the transform's frame and turned by theta, grown, then turned back
		// by -theta and moved back.
		float theta = transform.eulerAngles.y * Mathf.Deg2Rad;
		for(int i = 0; i < copy.Count; i++) {
            copy[i] = copy[i] - Utilities.Vector3ToVector2(transform.position);
			copy[i] = new Vector2(copy[i].x * Mathf.Cos(theta) - copy[i].y * Mathf.Sin(theta), copy[i].y * Mathf.Cos(theta) + copy[i].x * Mathf.Sin(theta));
		}
		for(int i = 0; i < copy.Count; i++) {
			Vector2 n = GetVertexNormal(copy, i);
			// Dividing by the larger component, not the length, makes that component ±1. A square
			// corner has n = (1, 1), so the corner moves amount on both axes and each edge moves
			// out by exactly amount.
			float max = Mathf.Max(Mathf.Abs(n.x), Mathf.Abs(n.y));
			Vector2 uN = new Vector2(n.x * (1 / max), n.y * (1 / max));
			result.Add(copy[i] + (uN * amount));
		}
		for(int i = 0; i < result.Count; i++) {
			result[i] = new Vector2(result[i].x * Mathf.Cos(-theta) - result[i].y * Mathf.Sin(-theta), result[i].y * Mathf.Cos(-theta) + result[i].x * Mathf.Sin(-theta));
			result[i] = result[i] + Utilities.Vector3ToVector2(transform.position);
		}
		return result; 
	}

	/// <summary>
	/// Gets a vertex normal.
	/// </summary>
	/// <returns>The vertex normal.</returns>
	/// <param name="pointIndex">Point index.</param>
	public Vector2 GetVertexNormal(int pointIndex){
		return GetVertexNormal(this, pointIndex);
	}

	/// <summary>
	/// Gets a vertex normal.
	/// </summary>
	/// <returns>The vertex normal.</returns>
	/// <param name="points">the Vectors to use.</param> 
	/// <param name="pointIndex">index of point to get normal of.</param>
	public static Vector2 GetVertexNormal(Polygon points, int pointIndex) {
		Vector2 prevSegment = points[pointIndex] - points.PrevVertex(pointIndex);
		Vector2 nextSegment = points.NextVertex(pointIndex) - points[pointIndex];
		// The left-hand perpendicular: with vertices in clockwise order (y up) the normal points
		// outward; counterclockwise order shrinks the polygon for a positive amount.
		prevSegment = new Vector2(-prevSegment.y, prevSegment.x);
		nextSegment = new Vector2(-nextSegment.y, nextSegment.x);
		// Two equal consecutive vertices give zero length here and a NaN normal.
		prevSegment /= prevSegment.magnitude;
		nextSegment /= nextSegment.magnitude;
		// Not normalized: a straight vertex gives length 2 and a right-angle corner √2.
		return prevSegment + nextSegment;
	}

	/// <summary>
	/// tests if the point is inside
	/// </summary>
	/// <returns><c>true</c>, if point is inside polygon.<c>false</c> otherwise.</returns>
	/// <param name="point">Point.</param>
	public bool IsPointInside(Vector2 point) {
		//PNPOLY_returns_1_if_point_is_inside
        int nvert = this.Count;
		// Fewer than three vertices is never inside.
		if(nvert < 3)
			return false;
		float testx = point.x;
		float testy = point.y;
		int i, j, max = nvert + 1;
		bool iAbove;
		bool result = false;
		i = nvert - 1;
		iAbove = this[i].y >= testy;
		j = 0;
		// Runs once per edge, starting with the edge from the last vertex to the first, and counts
		// crossings of a ray going +x from the point.
		for(; max > 1; --max) {
			bool jAbove = this[j].y >= testy;
			if(iAbove != jAbove) {
				bool iRight = this[i].x >= testx;
				if(iRight == (this[j].x >= testx)) {
					if(iRight)
						result = !result;
				}else if(this[j].x - ((this[j].y - testy) * (this[i].x - this[j].x) / (this[i].y - this[j].y)) >= testx) {
					result = !result;
				}
			}
			iAbove = jAbove;
			i = j;
			j++;
		}
		return result;
	}

	/// <summary>
	/// Override of string method.
	/// </summary>
	/// <returns>The string.</returns>
	public override string ToString(){
		string descriptor = "(";
		for(int i = 0; i < Count - 1; i++){
			descriptor += this[i] + ", ";
		}
		if(Count > 0){
			descriptor += this[Count - 1];
		}
		return descriptor + ")";
	}
	
	/// <summary>
	/// Lines the intersects.
	/// </summary>
	/// <returns><c>true</c>, if intersects was lined, <c>false</c> otherwise.</returns>
	/// <param name="lineStart">Line start.</param>
	/// <param name="lineEnd">Line end.</param>
    public bool LineIntersects(Vector2 lineStart, Vector2 lineEnd) {
        bool intersects = false;
        // Stops at the first edge hit; touching a vertex or running along an edge counts.
        for (int i = 0; i < this.Count && !intersects; i++) {
			if(Line.LineIntersection(lineStart, lineEnd, this[i], this.NextVertex(i))) {
                intersects = true;
            } 
        }
        return intersects;
    }

    /// <summary>
    /// Lines intersects.
    /// </summary>
    /// <returns><c>true</c>, if intersects was lined, <c>false</c> otherwise.</returns>
    /// <param name="lineStart">Line start.</param>
    /// <param name="lineEnd">Line end.</param>
    /// <param name="intersections">Intersections.</param>
    public bool LineIntersects(Vector2 lineStart, Vector2 lineEnd, out Vector2[] intersections){
		List<Vector2> temp = new List<Vector2>();
		Vector2 st; 
		// Stops at two hits, in edge order rather than by distance. A line through a vertex hits
		// both adjoining edges, so it is reported twice.
		for(int i = 0; i < this.Count && temp.Count < 2; i++) {
			if(Line.LineIntersection(lineStart, lineEnd, this[i], this.NextVertex(i), out st)) {
				temp.Add(st);
			} 
		}
		intersections = temp.ToArray();
		return intersections.Length > 0;
	}

	/// <summary>
	/// Lines the intersection edge.
	/// </summary>
	/// <returns><c>true</c>, if intersection edge was lined, <c>false</c> otherwise.</returns>
	/// <param name="lineStart">Line start.</param>
	/// <param name="lineEnd">Line end.</param>
	/// <param name="edgeVector">Edge vector.</param>
	public bool LineIntersectionEdge(Vector2 lineStart, Vector2 lineEnd, out Vector2 edgeVector){
		bool intersects = false;
		edgeVector = Vector2.zero;
		Vector2 throwAway;
		for(int i = 0; i < this.Count && !intersects; i++) {
			if(Line.LineIntersection(lineStart, lineEnd, this[i], this.NextVertex(i), out throwAway)) {
				// The edge from vertex i to the next vertex, for the first edge hit in index
				// order.
				edgeVector = NextVertex(i) - this[i];
				intersects = true;
			} 
		}		
		return intersects;
	}

	/// <summary>
	/// Lines the crosses the polygon.
	/// </summary>
	/// <returns><c>true</c>, if crosses, <c>false</c> otherwise.</returns>
	/// <param name="lineStart">Line start.</param>
	/// <param name="lineEnd">The line end.</param>
	public bool LineCrosses(Vector2 lineStart, Vector2 lineEnd) {
        bool crosses = false;
        for (int i = 0; i < this.Count && !crosses; i++) {
			// Only proper crossings count: a line through a vertex or along an edge does not.
			if(Line.LinesCross(lineStart, lineEnd, this[i], this.NextVertex(i))) {
                crosses = true;
            } 
        }
		return crosses;
	}

	/// <summary>
	/// Distance the specified point to polygon.
	/// </summary>
	/// <returns>The distance.</returns>
	/// <param name="point">Point.</param>
	public float Distance(Vector2 point) {
		return Mathf.Sqrt(SqrDistance(point));
	}

	/// <summary>
	/// Sqrs the distance.
	/// </summary>
	/// <returns>The distance.</returns>
	/// <param name="point">Point.</param>
	public float SqrDistance(Vector2 point) {
		// An empty polygon returns float.MaxValue, and Distance then returns about 1.8e19.
		float distance = float.MaxValue;
		for(int i = 0; i < this.Count; i++){
			float temp = Line.SqrDistance(this[i], NextVertex(i), point);
			distance = Mathf.Min(temp, distance);
		}
		return distance;
	}

    /// <summary>
    /// Rotate the specified angle in radians around the specified origin.
    /// </summary>
    /// <param name="angle">Angle in radians</param>
    /// <param name="origin">Origin around which the polygon shoult rotate.</param>
	public void Rotate(float angle, Vector2 origin) {
		for(int i = 0; i < this.Count; i++) {
			float sin = Mathf.Sin(angle);
			float cos = Mathf.Cos(angle);
            // A positive angle turns counterclockwise with y up: (1, 0) about the origin by π/2
            // becomes (0, 1).
            this[i] =  new Vector2(
				origin.x + (cos * (this[i].x - origin.x)) - (sin * (this[i].y - origin.y)),
				origin.y + (sin * (this[i].x - origin.x)) + (cos * (this[i].y - origin.y))
			);
		}
	}

    /// <summary>
    /// Translate the specified Polygon with the specified translation.
    /// </summary>
    /// <param name="translation">Translation vector</param>
	public void Translate(Vector2 translation) {
		for(int i = 0; i < this.Count; i++) {
			this[i] += translation;
		}
	}
}
