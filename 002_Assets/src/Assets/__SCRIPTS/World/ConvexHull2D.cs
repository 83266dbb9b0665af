using UnityEngine;
using System.Collections.Generic;

///<summary>
///The ConvexHull2D class that implements convex hull for two dimensional points using Graham Scan
///</summary>
public class ConvexHull2D {
    private const float _180DivPI = 180/Mathf.PI;
    private const int counter_clock_wise = 1;
    private const int clock_wise = -1;
    /// <summary>
    /// These statics are shared by every call, so GetHull calls must not overlap.
    /// </summary>
    private static List<GSPoint2D> point;
    private static GSPoint2D anchor;

    ///<summary>
    ///Constructor
    ///</summary>
    public ConvexHull2D() { }

    /// <summary>
    /// Returns convex hull of specified points
    /// </summary>
    /// <param name="pnt">The points</param>
    /// <returns>The convex hull represented as a Polygon</returns>
    public static Polygon GetHull(Vector2[] pnt) {
        if (pnt == null)
            return null;
        // Three or fewer points are returned as given: no reordering, and duplicates and collinear
        // points are kept.
        if (pnt.Length <= 3) {
            return new Polygon(pnt);
        }
        
        int point_num;
        GSPoint2D tmp;

        /*
         * Find the lowest, left most point, its location in the array is stored in position point_num
         */
        point_num = 0;
        point = new List<GSPoint2D>();
        for (int i = 0; i < pnt.Length; i++) {
            point.Add(new GSPoint2D(pnt[i].x, pnt[i].y, 0));
            // Lowest y, ties broken by lowest x. This point is on the hull, and every other point
            // lies 0 to 180 degrees from it.
            if (point[i].y < point[point_num].y) {
                point_num = i;
            } else if (point[i].y == point[point_num].y) {
                if (point[i].x < point[point_num].x) {
                    point_num = i;
                }
            }
        }

        /*
         * Swap the lowest left point at ```point_num``` with the start of the array
         */
        tmp = point[0];
        point[0] = point[point_num];
        point[point_num] = tmp;

        /*
         * Save the first point on the stack, it is the anchor, compute the cartesian angle of each point
         * relative to the anchor
         */
        anchor = point[0];
        for (int i = 1; i < point.Count; i++) {
            // Degrees counterclockwise from the +x axis: (1, 1) gives 45, (-1, 1) gives 135. The
            // anchor's own angle is not set.
            point[i].angle = cartesian_angle(point[i].x - anchor.x, point[i].y - anchor.y);
        }

        /*
         * Sort in counterclockwise order around lowest left point
         */
        point.Sort(new GSPoint2DCompare(anchor));

        /*
         * Graham Scan
         * Go around hull in counterclockwise direction removing each point that could not be on
         * hull.  When done list contains all points in the list on hull.
         */
        Polygon final_hull;
        graham_scan(out final_hull);
        return final_hull;
    }
    

    ///<summary>
    ///Implement graham scan taken almost verbatim from BRASANO documentation with a few minor modifications to allow some degeneracies.
    ///</summary>
    ///<param name="final_hull">
    ///The output hull.
    ///</param>
    private static void graham_scan(out Polygon final_hull) {
        List<GSPoint2D> output_points = new List<GSPoint2D>();
        // Used as a stack with its top at index 0.
        output_points.Insert(0, point[0]);
	    output_points.Insert(0, point[1]);
        int current_point_index = 2;
        while (current_point_index < point.Count) {
            if (output_points.Count > 1) {
                // Only a left turn keeps the top. Right turns and collinear points pop it, so
                // points in the middle of an edge are dropped.
                if (orientation(output_points[1], output_points[0], point[current_point_index]) == counter_clock_wise) {
                    output_points.Insert(0, point[current_point_index++]);
                } else {
                    // The index does not advance, so the same point is tested against the new top.
                    output_points.RemoveAt(0);
                }
            } else {
                // With a single point left there is no turn to test, so the point is pushed.
                output_points.Insert(0, point[current_point_index++]);
            }
        }

        // Stack order, so the vertices come out in the reverse of scan order, and the anchor is
        // last.
        final_hull = new Polygon(output_points.Count);
        foreach(GSPoint2D sp in output_points) {
            final_hull.Add(new Vector2(sp.x, sp.y));
        }
    }
    
    ///<summary>
    ///Returns the angle from north of a cartesian point.
    ///</summary>
    ///<param name="x">
    ///The x value.
    ///</param>
    ///<param name="y">
    ///The y value.
    ///</param>
    ///<returns>
    ///The angle in floating point between 0.0 and 360.0 degrees from y axis.
    ///</returns>
    private static float cartesian_angle(float x, float y) {
        if (x > 0 && y > 0)
            return Mathf.Atan(y / x) * _180DivPI;
        if (x < 0 && y > 0)
            return Mathf.Atan(-x / y) * _180DivPI + 90;
        if (x < 0 && y < 0)
            return Mathf.Atan(y / x) * _180DivPI + 180;
        // E.g. (1, -1): atan(1) = 45°, plus 270 gives 315.
        if (x > 0 && y < 0)
            return Mathf.Atan(-x / y) * _180DivPI + 270;
        if (x == 0 && y > 0)
            return 90;
        if (x < 0 && y == 0)
            return 180;
        if (x == 0 && y < 0)
            return 270;
        // Also reached for x > 0 with y == 0, and for (0, 0).
        return 0;
    }
    
    ///<summary>
    ///Orientation predicate taken straight from BRASANO documentation.  Note that in Cartesian 
    ///Coordinates counter_clock_wise is a positive value and clock_wise is negative, whereas
    ///in our computer graphics coordinate system counter_clock_wise is negative (imagine the origin 
    ///as being the upper left corner of the window.  The run time possibilities
    ///for this predicate are CLOCK_WISE (-1), COUNTER_CLOCK_WISE(1), COLINEAR(0).
    ///</summary>
    ///<param name="p1">
    ///The first point.
    ///</param>
    ///<param name="p2">
    ///The second point.
    ///</param>
    ///<param name="p3">
    ///The third point.
    ///</param>
    ///<returns>
    ///An integer specifying whether a left turn, right turn or collinear exists for the three specified points
    ///</returns>
    private static int orientation(GSPoint2D p1, GSPoint2D p2, GSPoint2D p3) {
        return orientation(p1.x, p1.y, p2.x, p2.y, p3.x, p3.y);
    }

    private static int orientation(double x1, double y1, double x2, double y2, double px, double py) {
        double orin;
	    // Cross product of (p2 − p1) and (p3 − p1), positive for a left turn with y up. E.g.
	    // (0,0), (1,0), (1,1) gives 1, counter_clock_wise.
	    orin = (x2-x1)*(py-y1)-(px-x1)*(y2-y1);

	    // Values that is_equal reports as 0 count as collinear.
	    if (GSPoint2DCompare.is_equal(orin, 0f))
		    return 0;
	    if (orin < 0f)
		    return clock_wise;
	    return counter_clock_wise;
    }
    
    ///<summary>
    ///Logs a warning for every duplicate point on the hull.
    ///</summary>
    ///<param name="silhouette">
    ///The hull to test.
    ///</param>
    private void TestForDupes(Polygon silhouette) {
        // Each duplicate pair is logged twice, once as (i, j) and once as (j, i).
        for (int i = 0; i < silhouette.Count; i++) {
            for (int j = 0; j < silhouette.Count; j++) {
                if (j != i) {
                    if ((silhouette[i] - silhouette[j]).magnitude == 0.0f) {
                        Debug.LogWarning(string.Format("Dupes: {0} {1} == {2} {3} (length {4}): SOMETHING IS SERIOUSLY WRONG", i, silhouette[i], j, silhouette[j], silhouette.Count));
                    }
                }
            }
        }
        if (silhouette[0] == silhouette[silhouette.Count - 1]) {
            Debug.LogWarning(string.Format("{0} {1} last == first: SOMETHING IS SERIOUSLY WRONG", silhouette, silhouette.Count));
        }
    }
}
