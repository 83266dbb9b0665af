/*
 * Editor-side component for a fixed pause whose estimated duration is simply its time field.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Wait")]
public class WaitActionComponent : AgentActionComponent
{
	public float time;
	
	public override AgentAction GetAction ()
	{
		return new WaitAction(time);
	}
	
	public override float GetExecutionTime (ref Vector3 position)
	{
		CheckForErrors(false);
		
		return time;
	}
	
	public override string GetLabel (bool adv)
	{
		// "0.##" keeps at most two decimals: 1.234 shows as "Wait 1.23s" and 2 as "Wait 2s".
		return "Wait" + (adv ? " " + time.ToString("0.##") + "s" : string.Empty);
	}
	
	protected override void OnValidate ()
	{
		// Clamp time to only positive, include 0 though.
		time = Mathf.Clamp(time,0,float.PositiveInfinity);
	}
}
