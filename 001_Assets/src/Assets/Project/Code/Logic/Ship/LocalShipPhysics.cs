/*
 * Produces a rocking rotation for the ship from three sine waves on level time, one per axis. All
 * three share one random phase offset, which is picked once when the class is initialised.
 */
using UnityEngine;
using System;

/// <summary>
/// Periodic function to make the ship rock back and forth
/// </summary>
public class LocalShipPhysics
{
    public static float xAmplitude = 0.4f;
    public static float yAmplitude = 0.1f;
    public static float zAmplitude = 0.1f;

    public static float xFrequency = 1f;
    public static float yFrequency = 0.1f;
    public static float zFrequency = 0.3f;

    public static float instanceShift = UnityEngine.Random.Range(0, 360);

    /// <summary>
    /// Gets the rotation.
    /// </summary>
    /// <returns>The rotation.</returns>
    public static Quaternion GetRotation()
    {
        // This converts radians to degrees, so the amplitudes are in radians; for example
        // xAmplitude 0.4 gives a peak x tilt of about 22.9 degrees.
        float toDeg = 57.295776f;
        Vector3 res = Vector3.zero;
        res.x = Mathf.Sin(Time.timeSinceLevelLoad * xFrequency  + instanceShift) * toDeg * xAmplitude;
        res.y = Mathf.Sin(Time.timeSinceLevelLoad * yFrequency  + instanceShift) * toDeg * yAmplitude;
        res.z = Mathf.Sin(Time.timeSinceLevelLoad * zFrequency  + instanceShift) * toDeg * zAmplitude;

        return Quaternion.Euler(res);
    }
}
