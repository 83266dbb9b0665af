using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// a type of List that stores vectors as the points and also caches the distances between them
/// </summary>
public class AvoidancePath : List<Vector2> {
    /// <summary>
    /// the list of distances between nodes (0 being at the first node)
    /// </summary>
    List<float> distanceToNode;

    /// <summary>
    /// the total length if this path
    /// </summary>
    float length;


    /// <summary>
    /// initializes a new instance of the <see cref="AvoidancePath"/> class.
    /// </summary>
    public AvoidancePath(){
	}

    /// <summary>
    /// initializes a new instance of the <see cref="AvoidancePath"/> class.
    /// </summary>
    /// <param name="capacity">size.</param>
    public AvoidancePath(int capacity): base(capacity) {
        // The parameterless constructor leaves this list null, so Add creates it lazily.
        distanceToNode = new List<float>(capacity);
    }

    /// <summary>
    /// Adds a node to the path
    /// </summary>
    /// <param name="node">position of the new node to add</param>
    public new void Add(Vector2 node) {
        float distance = 0.0f;
        if(Count > 0) {
            // Each entry is the distance from the previous node, and the first node stores 0. For
            // example, adding (0,0) then (3,4) gives [0, 5] and a length of 5.
            distance = (node - this[Count - 1]).magnitude;
        }
        if(this.distanceToNode == null) {
            this.distanceToNode = new List<float>();
        }
        this.length += distance;
        this.distanceToNode.Add(distance);
        // Add hides List.Add rather than overriding it. Calls through a List<Vector2> reference,
        // and Insert, AddRange or Remove, bypass this method and leave the distances and length
        // out of step with the points.
        base.Add(node);
    }

    /// <summary>
    /// Returns all the points as a Vector2 array, may be useful?
    /// </summary>
    /// <returns>The points.</returns>
    public Vector2[] GetPoints() {
        int size = this.Count;
        Vector2[] points = new Vector2[size];
        for(int i = 0; i < size; i++) {
            points[i] = this[i];
        }
        return points;
    }

    /// <summary>
    /// Returns the path as a string, mainly for debug purposes
    /// </summary>
    /// <returns>The string</returns>
    public override string ToString() {
        string output = string.Empty;
        foreach(Vector2 v in this) {
            output += "(" + v.x + ", " + v.y + ") ";
        }
        return output;
    }
	
}
