/*
 * Inspector component holding a camera effect's settings. Each GetAction call builds a new
 * CameraEffectAction from the current field values. The advanced label adds the effect type, for
 * example "Camera Effect SHAKE".
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Camera/Effect")]
public class CameraEffectActionComponent : AgentActionComponent
{
	public CameraEffectType type = CameraEffectType.NONE;
	public float[] fValues = new float[0];
	public string[] sValues = new string[0];
	public float time;
	public bool waitForEffect;

	public override AgentAction GetAction ()
	{
		return new CameraEffectAction(type,fValues,sValues,time,waitForEffect);
	}

	public override string GetLabel (bool adv)
	{
		return "Camera Effect" + (adv ? " " + type.ToString() : string.Empty);
	}
}
