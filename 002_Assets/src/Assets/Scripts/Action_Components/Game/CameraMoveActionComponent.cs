/*
 * Inspector component holding a camera move's type, response curve, target position, rotation,
 * field of view and duration. Each GetAction call builds a new CameraMoveAction from them.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Camera/Move")]
public class CameraMoveActionComponent : AgentActionComponent
{
	public CameraMoveActionType type = CameraMoveActionType.CUT_TO;
	public ResponseCurve.ID curve = ResponseCurve.ID.EASE_IN_OUT;
	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public float fov = 47.0f;
	public float time = 0.0f;

	public override AgentAction GetAction ()
	{
		return new CameraMoveAction(type,curve,position,rotation,fov,time);
	}

	public override string GetLabel (bool adv)
	{
		return adv ? type.ToString() + " " + this.position.ToString() : "Camera Move";
	}
}
