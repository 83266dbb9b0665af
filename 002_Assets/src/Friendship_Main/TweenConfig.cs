/*
 * Holds the options for one tween; SetNotInitializedProperties replaces a null onComplete with an
 * empty action so completion can be invoked without a null check.
 */
using System;
using UnityEngine;

public class TweenConfig
{
	public Action onComplete { get; set; }
	public float delay { get; set; }
	public int repeat { get; set; }
	public bool repeatForever { get; set; }
	public bool yoyo { get; set; }
	public TweenState tweenSyncer { get; set; }
	public bool reversed { get; set; }

	public void SetNotInitializedProperties ()
	{
		if (onComplete == null) {
			onComplete = delegate () {
			};
		}
	}

	public static TweenConfig Factory ()
	{
		return new TweenConfig ();
	}
}
