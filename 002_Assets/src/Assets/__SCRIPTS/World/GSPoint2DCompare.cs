using System.Collections;
using System.Collections.Generic;

///<summary>
///This comparer class sorts the points according to the cartesian angle.  In the event of a tie, the
///closer of the two points to the anchor wins.
///</summary>
public class GSPoint2DCompare : IComparer<GSPoint2D> {
    /// <summary>
    /// Used only to order points whose angles are exactly equal.
    /// </summary>
    private GSPoint2D anchor;
    ///<summary>
    ///Constructor, assigns anchor.
    ///</summary>
    ///<param name="_anchor">
    ///The anchor GSPoint2D.
    ///</param>
    public GSPoint2DCompare(GSPoint2D _anchor) {
        anchor = _anchor;
    }
    
    ///<summary> 
    ///Implements the IComparer interface compare method and compares two input points.
    ///</summary>
    ///<param name ="p1">
    ///The first point to compare.
    ///</param>
    ///<param name="p2">
    ///The second point to compare.
    ///</param>
    ///<returns>
    ///<code>-1</code> if <code>p1</code> is "less than" <code>p2</code><br />
    ///<code> 0</code> if <code>p1</code> is "equal to" <code>p2</code><br />
    ///<code> 1</code> if <code>p1</code> is "greater than" <code>p2</code><br />
    ///</returns>
    public int Compare(GSPoint2D p1, GSPoint2D p2) {
        int value;
        // Angles are compared exactly, so angles that differ by any amount are never treated as a
        // tie.
        if (p1.angle < p2.angle)
            value = -1;
        else if (p1.angle > p2.angle)
            value = 1;
        else {
            // Coordinates are floats widened to double. At ordinary magnitudes the 1e-12 tolerance
            // amounts to exact equality.
            if (is_equal(p1, p2))
                value = 0;
            //Want to remove the entry further from the anchor
            else if (lay_distance(anchor.x, anchor.y, p1.x, p1.y) < lay_distance(anchor.x, anchor.y, p2.x, p2.y))
                value = -1;
            else
                value = 1;
        }
        return value;
    }

    ///<summary>
    ///Checks if two points are approximately equal (coordinates within .000000000001 of eachother).
    ///</summary>
    ///<param name="p1">
    ///First point to compare.
    ///</param>
    ///<param name="p2">
    ///Second point to compare.
    ///</param>
    ///<returns>
    ///A boolean value of true is the two values are near enough to be equal
    ///</returns>
    public static bool is_equal(GSPoint2D p1, GSPoint2D p2) {
        return is_equal(p1.x, p2.x) && is_equal(p1.y, p2.y);
    }
    
    ///<summary>
    ///Checks if two floating point values are approximately equal (within .000000000001 of eachother).
    ///</summary>
    ///<param name="v1">
    ///First value to compare.
    ///</param>
    ///<param name="v2">
    ///Second value to compare.
    ///</param>
    ///<returns>
    ///A boolean value of true is the two values are near enough to be equal.
    ///</returns>
    public static bool is_equal(double v1, double v2) {
        // Default tolerance used for both coordinates of a point.
        return is_equal(v1, v2, .000000000001);
    }

    ///<summary>
    ///Checks if two floating point values are approximately equal within a range.
    ///</summary>
    ///<param name="v1">
    ///First value to compare.
    ///</param>
    ///<param name="v2">
    ///Second value to compare
    ///</param>
    ///<param name="epsilon">
    ///Range of how equal the specified points must be, range is [-epsilon, epsilon] from of point v1
    ///</param>
    ///<returns></returns>
    public static bool is_equal(double v1, double v2, double epsilon) {
        double diff = v1 - v2;
        // Both bounds are inclusive, so a difference of exactly epsilon still counts as equal.
        return diff >= -epsilon && diff <= epsilon;
    }

    ///<summary>
    ///Returns the lay distance between the points.
    ///</summary>
    ///<returns>
    ///The lay distance (squared distance) between two cartesian points.
    ///</returns>
    public static double lay_distance(double x1, double y1, double x2, double y2) {
        double x_d = x1 - x2;
        double y_d = y1 - y2;
        // Squared distance avoids a square root and keeps the same ordering. For example, (0,0) to
        // (3,4) gives 25, not 5.
        return x_d * x_d + y_d * y_d;
    }   
}
