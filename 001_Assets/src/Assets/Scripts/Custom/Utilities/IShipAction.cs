/*
 * The contract for a stepwise ship action that reports completion, heading and position.
 */
using UnityEngine;

public interface IShipAction
{
    void Integrate();
    bool isComplete { get; }
    float rotationY { get; }
    Vector3 position { get; }
}
