/*
 * Agent action that adds one camera effect through CameraController when initialised, building it
 * from the float parameters for its type. It then finishes either at once or after the effect's
 * duration.
 */
using UnityEngine;

public class CameraEffectAction : AgentAction
{
	protected CameraEffectType type;
	
	/// <summary>
	/// Positional parameters per type: two for FOLLOW_MOUSE and BLUR, four for SHAKE and TWIST (a
	/// vector, then a value), seven for GLOW (ending in an RGBA colour) and one for SMOOTH. With
	/// too few, no effect is added.
	/// </summary>
	protected float[] fValues = new float[]{};
	protected string[] sValues = new string[]{};
	protected float time;
	protected bool waitForEffect;
	
	private float timeToPop = -1.0f;
	
	public CameraEffectAction() : this(CameraEffectType.NONE, new float[]{}, new string[]{}, 0, false)
	{
	}
	
	public CameraEffectAction(CameraEffectType type, float[] fValues, string[] sValues, float time, bool waitForEffect)
	{
		this.type = type;
		this.fValues = fValues;
		this.sValues = sValues;
		this.time = time;
		this.waitForEffect = waitForEffect;
	}
	
	override public void Init (Agent agent)
	{
		base.Init (agent);

		switch(type)
		{
		case CameraEffectType.NONE:
			break;
		case CameraEffectType.FOLLOW_MOUSE:
			if(fValues.Length >= 2)
				CameraController.get.AddEffect(new FollowMouse(fValues[0],
																fValues[1]), 
													time);
			break;
		case CameraEffectType.SHAKE:
			if(fValues.Length >= 4)
				CameraController.get.AddEffect(new ShakeCamera(new Vector3(fValues[0], 
																			fValues[1], 
																			fValues[2]), 
																	fValues[3]), 
													time);
			break;
		case CameraEffectType.TWIST:
			if(fValues.Length >= 4)
				CameraController.get.AddEffect(new TwistCamera(new Vector3(fValues[0], 
																			fValues[1], 
																			fValues[2]), 
																	fValues[3]), 
													time);
			break;
		case CameraEffectType.BLUR:
			if(fValues.Length >= 2)
				CameraController.get.AddEffect(new BlurCamera((int) fValues[0], fValues[1])
					, time);
			break;
		case CameraEffectType.GLOW:
			if(fValues.Length >= 7)
				CameraController.get.AddEffect(new GlowCamera(fValues[0], (int) fValues[1], fValues[2], new Color(fValues[3], fValues[4], fValues[5], fValues[6]))
					, time);
			break;
        case CameraEffectType.SMOOTH:
            if(fValues.Length >= 1)
				CameraController.get.AddEffect(new SmoothCamera(fValues[0])
					, time);
			break;
		default:
			Debug.LogWarning(string.Format("EffectType not handled: {0}", type));
			break;
		}
		// Without waiting, timeToPop is 0, so the first Execute finishes the action; waiting with
		// time 3 from Time.time 10, it finishes once Time.time reaches 13.
		timeToPop = waitForEffect ? (Time.time + time) : 0;
	}
	
	override public void Execute (Agent agent)
	{
		base.Execute (agent);
		if(Time.time >= timeToPop)
		{
			isDone = true;
		}
	}
	
	public override void Done (Agent agent)
	{
		base.Done (agent);
		
		timeToPop = -1.0f;
	}
	
	public float GetExecutionTimeRemaining()
	{
		// Reports 0 when not waiting, and never goes negative.
		return Mathf.Max(0, waitForEffect ? (timeToPop - Time.time) : 0);
	}
	
	public override string ToString ()
	{
		return string.Format ("CameraFadeAction: type {0}, time {1}, waitForEffect {2}", type, time, waitForEffect);
	}
}
