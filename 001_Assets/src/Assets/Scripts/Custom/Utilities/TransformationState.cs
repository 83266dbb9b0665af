/*
 * A plain value bundle of anchor, rotation and position, with a weight vector for each.
 */
using UnityEngine;

public struct TransformationState
{
    public Vector3 anchorPosition;
    public Vector3 rotation;
    public Vector3 rotationWeight;
    public Vector3 position;
    public Vector3 positionWeight;
}
