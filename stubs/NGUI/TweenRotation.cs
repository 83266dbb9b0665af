// Stand-in for NGUI's TweenRotation (the game's modified NGUI 2.x, not available here): tweens the local rotation between the Euler angles 'from' and 'to'.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
	}
}
