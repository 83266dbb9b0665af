/*
 * Editor-side component that moves the agent to a fixed position and shows that jump as a yellow
 * line in the gizmo.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Teleport")]
public class TeleportActionComponent : AgentActionComponent
{
	public Vector3 position = new Vector3(0,0,0);
	
	public override AgentAction GetAction ()
	{
		return new TeleportAction(position);
	}
	
	public override float GetExecutionTime (ref Vector3 position)
	{
		CheckForErrors(false);
		// The parameter shadows the field, hence this.position; handing it back makes later
		// components start from the teleport destination.
		position = this.position;
		
		return lastExecutionTime;
	}
	
	public override string GetLabel (bool adv)
	{
		return "Teleport" + (adv ? " to " + this.position.ToString() : string.Empty);
	}
	
	public override void DrawGizmo (ref Vector3 lastPoint)
	{
		GizmoUtilities.DrawSphere(this.position,0.1f,Color.yellow);
		GizmoUtilities.DrawLine(lastPoint,this.position,Color.yellow);
		// Later gizmos in the sequence start drawing from the destination.
		lastPoint = this.position;
	}
}
