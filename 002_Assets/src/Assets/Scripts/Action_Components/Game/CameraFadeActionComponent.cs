/*
 * Inspector component that builds a CameraFadeAction from its type, colour and time on each
 * GetAction call.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Camera/Fade")]
public class CameraFadeActionComponent : AgentActionComponent
{
	public FadeType type = FadeType.FADE_OUT;
	public Color color = Color.black;
	public float time = 2.0f;

	public override AgentAction GetAction ()
	{
		return new CameraFadeAction(type,color,time);
	}

	public override string GetLabel (bool adv)
	{
		// In the advanced label, a time of 2 shows as "2s" and 1.25 as "1.25s".
		return (type == FadeType.FADE_OUT ? "Fade Out" : "Fade In") + (adv ? " " + time.ToString("0.##") + "s" : string.Empty);
	}
}
