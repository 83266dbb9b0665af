///<summary>
///Internal point structure that is useful for computing the convex hull.
///</summary>
public class GSPoint2D {
    ///<summary>
    ///The x value.
    ///</summary>
    public float x;
    ///<summary>
    ///The y value.
    ///</summary>
    public float y;
    ///<summary>
    ///The angle in floating point.
    ///</summary>
    public float angle;
    ///<summary>
    ///Constructor, initializes to zeros.
    ///</summary>
    public GSPoint2D() {
        // The angle is what GSPoint2DCompare sorts on. x and y only break ties between equal
        // angles.
        x = 0f;
        y = 0f;
        angle = 0f;
    }
    ///<summary>
    ///Constructor, initializes to passed parameters.
    ///</summary>
    ///<param name="_x">
    ///The x value.
    ///</param>
    ///<param name="_y">
    ///The y value.
    ///</param>
    ///<param name="_angle">
    ///The angle value.
    ///</param>
    public GSPoint2D(float _x, float _y, float _angle) {
        x = _x;
        y = _y;
        angle = _angle;
    }
}
