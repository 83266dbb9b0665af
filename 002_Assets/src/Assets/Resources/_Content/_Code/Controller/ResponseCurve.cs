using UnityEngine;
using System;

/// <summary>
/// A response curve: maps a position from 0 to 1 to a value, through its keys (time, value),
/// linearly between them. ResponseCurves holds the game's curves by ID.
/// </summary>
[Serializable]
public class ResponseCurve {
	public enum ID {
		NONE,
		EASE_IN,
		EASE_OUT,
		EASE_IN_OUT,
		OSCILLATE_OUT,
		GRITTY
	}
	
	public Vector2[] keys = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 1f) };
	
	public float this[float position] {
		get {
			if(keys.Length == 0) {
				return position;
			}
			if(position <= keys[0].x) {
				return keys[0].y;
			}
			for(int i = 1; i < keys.Length; i++) {
				if(position <= keys[i].x) {
					float span = keys[i].x - keys[i-1].x;
					float t = span > 0f ? (position - keys[i-1].x) / span : 1f;
					return Mathf.Lerp(keys[i-1].y, keys[i].y, t);
				}
			}
			return keys[keys.Length-1].y;
		}
	}
}
