/*
 * Inspector component that builds an ObjectScriptAction from its type, object tag and scene on
 * each GetAction call. The advanced label reads "<type> scripts of <tag>".
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Manipulate Object/Script")]
public class ObjectScriptActionComponent : AgentActionComponent
{
	public ObjectScriptAction.ActionType type;
	public string objectTag = string.Empty;
	public Scene scene;

	public override AgentAction GetAction ()
	{
		return new ObjectScriptAction(type,objectTag,scene);
	}

	public override string GetLabel (bool adv)
	{
		return adv ? type.ToString() + " scripts of " + objectTag : "Object Script";
	}
}
