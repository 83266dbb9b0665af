/*
 * Inspector component that builds a MiscAction from its type, target tag and string1 on each
 * GetAction call; the advanced label is the type and tag.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Manipulate Object/Misc")]
public class MiscActionComponent : AgentActionComponent
{
	public MiscAction.Type type;
	public string targetTag = string.Empty;
	public string string1 = string.Empty;

	public override AgentAction GetAction ()
	{
		return new MiscAction(type,targetTag,string1);
	}

	public override string GetLabel (bool adv)
	{
		return adv ? type.ToString() + " " + targetTag : "Misc";
	}
}
