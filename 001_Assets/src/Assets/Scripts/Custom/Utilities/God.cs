using UnityEngine;

/* DO NOT CHANGE THE ORDER OF THESE - IT WILL CREATE PROBLEMS WITH YARNBALLS!!! */

public enum God
{
    /// <summary>
    /// Values start at 3, so Njord is 3 and Aesir is 10.
    /// </summary>
    Njord = 3,
    Tyr,
    Freya,
    Thor,
    Frey,
    Frigg,
    Christian,
    Aesir,
}
