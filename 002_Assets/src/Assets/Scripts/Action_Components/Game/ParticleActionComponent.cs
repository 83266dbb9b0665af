/*
 * Inspector component that builds a ParticleAction from its type, object tag, scene, bValue and
 * saveEffect on each GetAction call. The advanced label adds the type, tag and bValue.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Manipulate Object/Particle")]
public class ParticleActionComponent : AgentActionComponent
{
	public ParticleAction.ActionType type;
	public string objectTag = string.Empty;
	public Scene scene;
	public bool bValue;
	public bool saveEffect = true;

	public override AgentAction GetAction ()
	{
		return new ParticleAction(type,objectTag,scene,bValue,saveEffect);
	}

	public override string GetLabel (bool adv)
	{
		return adv ? type.ToString() + " " + objectTag + " " + bValue : "Particle";
	}
}
