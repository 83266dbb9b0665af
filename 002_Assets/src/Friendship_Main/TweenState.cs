/*
 * Tracks the progress of one tween from its start time. Update maps elapsed time onto an easing
 * curve running from 0 to 1, and the FromTo methods blend values by that progress, optionally
 * inverted. Time wraps every duration, and Complete is true only on the Update that crosses into a
 * new lap.
 */
using UnityEngine;

public class TweenState
{
	private float _t, b, c, d;
	private bool _aborted;
	private float _interpolation;
	private bool invert;
	private bool _complete;

	public float tRelative { get { return _t / d;} }
	
	public bool aborted {
		get { return _aborted;}
	}

	private float interpolation {
		// Inverted progress runs from 1 to 0, so the same curve plays backward.
		get { return invert ? 1 - _interpolation : _interpolation;}

	}

	private float startTime;
	private int lap;
	Tweening.EasingEquation ease;

	public TweenState ()
	{
		startTime = Time.time;
		lap = 0;
	}

	public void Start ()
	{
	}

	public void Abort ()
	{
		_aborted = true;
	}

	public Vector3 FromTo (Vector3 from, Vector3 to)
	{
		Vector3 change = to - from;
		return from + change * interpolation;
	}

	public Quaternion FromToRotation (Vector3 from, Vector3 to)
	{
		Vector3 change = to - from;
		Vector3 res = from + change * interpolation;

		return Quaternion.Euler (res);

	}

	public float FromTo (float from, float to)
	{
		float change = to - from;
		return from + change * interpolation;
	}

	public void Update ()
	{
		// Before the delay has passed, time is clamped to 0. With d = 0.2, an Update at 0.25 sees
		// lap 1 after lap 0, so _complete is true and interpolation is 1. The next Update at 0.3
		// is still lap 1, so complete is false and easing resumes at _t = 0.1.
		float time = Mathf.Max (0, Time.time - startTime);

		_t = time % (d);
		_t = Mathf.Min( d, _t );

		int currentLap = (int)(time / d );
		_complete = (lap != currentLap);
		lap = currentLap;

		_interpolation = Complete () ? 1 : ease (_t, b, c, d);
	}

	public void Invert ()
	{
		invert = !invert;
	}
	
	public void Reset()
	{
		_t = 0;
		_complete = false;
	}

	public bool Complete ()
	{
		return _complete;
	}

	public static TweenState Factory (Tweening.EasingEquation ease, float duration, float delay)
	{
		TweenState state = new TweenState ();
		state.ease		= ease;
		state._t		= 0;
		state.b			= 0;//from
		state.c			= 1;//to
		state.d			= duration;//time
		state.invert	= false;
		state.startTime	= Time.time + delay;
		state.lap		= 0;
		state._aborted	= false;

		return state;
	}
}
