/*
 * Holds per-template movement settings, a speed and an animation name for both normal and fast
 * movement, each readable through an indexer by MovementType. Any other MovementType logs an error
 * and yields 0 speed or the "MoveNormal" name.
 */
using System;
using UnityEngine;

[Serializable]
public class MovementInformation
{
	public MovementSpeed	speed		= new MovementSpeed();
	public MovementAnimation animation	= new MovementAnimation();
}

[Serializable]
public class MovementSpeed
{
	public float normal 	= 1.5f;
	public float fast 		= 4.5f;
	
	public MovementSpeed () {}
	public MovementSpeed (float normal, float fast) { this.normal = normal; this.fast = fast; }
	
	/// <summary>
	/// With the defaults, speed[MovementType.FAST] returns 4.5 and speed[MovementType.NORMAL]
	/// returns 1.5.
	/// </summary>
	public float this [MovementType type]
	{
		get
		{
			switch (type)
			{
			case MovementType.NORMAL: 	return normal;
			case MovementType.FAST: 	return fast;
			default: 					Debug.LogError ("MovementType: " + type + " not found"); return 0f;
			}
		}
	}
}

[Serializable]
public class MovementAnimation
{
	public string normal 	= "MoveNormal";
	public string fast 		= "MoveFast";
	
	public MovementAnimation () {}
	public MovementAnimation (string normal, string fast) { this.normal = normal; this.fast = fast; }
	
	public string this [MovementType type]
	{
		get
		{
			switch (type)
			{
			case MovementType.NORMAL: 	return normal;
			case MovementType.FAST: 	return fast;
			default: 					Debug.LogError ("MovementType: " + type + " not found"); return "MoveNormal";
			}
		}
	}
}
