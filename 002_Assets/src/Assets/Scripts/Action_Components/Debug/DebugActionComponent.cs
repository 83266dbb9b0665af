/*
 * Inspector component that builds a DebugAction from its ID on each GetAction call; the advanced
 * label appends the ID.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Debug")]
public class DebugActionComponent : AgentActionComponent
{
	public string ID = string.Empty;

	public override AgentAction GetAction ()
	{
		return new DebugAction(ID);
	}

	public override string GetLabel (bool adv)
	{
		return "Debug" + (adv ? " " + ID : string.Empty);
	}
}
