using UnityEngine;

/* DO NOT REORDER THESE - TERRAIN DATA IS WRITTEN WITH THESE INDICES - CRASH! */

public enum SurfaceType
{
    /// <summary>
    /// Default is 0, and the indices run from 0 to 6 through Sand.
    /// </summary>
    Default,
    Snow,
    Grass,
    Dirt,
    Water,
    Wood,
    Sand,
}
