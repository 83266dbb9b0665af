/*
 * Inspector component that builds an ObjectMoveAction from its type, object tag, position and
 * scene on each GetAction call. The advanced label reads "Move <tag> to <position>".
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Manipulate Object/Move")]
public class ObjectMoveActionComponent : AgentActionComponent
{
	public ObjectMoveAction.ActionType type;
	public string objectTag = string.Empty;
	public Vector3 position = Vector3.zero;
	public Scene scene;

	public override AgentAction GetAction ()
	{
		return new ObjectMoveAction(type,objectTag,position,scene);
	}

	public override string GetLabel (bool adv)
	{
		return adv ? "Move " + objectTag + " to " + position.ToString() : "Move Object";
	}
}
