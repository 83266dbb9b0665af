/*
 * Editor-side component whose only setting, timeScale, is passed into a TimeScaleAction.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Manipulate Game/Time Scale")]
public class TimeScaleActionComponent : AgentActionComponent
{
	public float timeScale = 1.0f;

	public override AgentAction GetAction ()
	{
		return new TimeScaleAction(timeScale);
	}

	public override string GetLabel (bool adv)
	{
		return "Time Scale " + (adv ? timeScale.ToString() : string.Empty);
	}
}
