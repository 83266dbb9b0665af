/*
 * Serializable pair of a text label and a 2D position.
 */
using UnityEngine;

[System.Serializable]
public class MapLocation {

public string label = string.Empty;
public Vector2 position = Vector2.zero;

}
