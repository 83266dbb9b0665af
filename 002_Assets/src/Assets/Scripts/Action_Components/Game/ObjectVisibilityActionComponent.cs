/*
 * Inspector component that builds an ObjectVisibilityAction from its type, object tag and scene on
 * each GetAction call. The advanced label is the type and tag.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Manipulate Object/Visibility")]
public class ObjectVisibilityActionComponent : AgentActionComponent
{
	public ObjectVisibilityAction.ActionType type;
	public string objectTag = string.Empty;
	public Scene scene;

	public override AgentAction GetAction ()
	{
		return new ObjectVisibilityAction(type,objectTag,scene);
	}

	public override string GetLabel (bool adv)
	{
		return adv ? type.ToString() + " " + objectTag : "Object Visibility";
	}
}
