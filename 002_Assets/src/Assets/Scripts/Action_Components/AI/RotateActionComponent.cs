/*
 * Editor-side component that builds a RotateAction from its settings and draws a preview of the
 * facing. OnValidate keeps rotation in radians within one turn, and only LOOK_AT_OBJECT is checked
 * for errors.
 */
using UnityEngine;
using System;

[AddComponentMenu("Agents/Actions/Rotate")]
public class RotateActionComponent : AgentActionComponent
{
	public RotationType type;
	
	public float rotation;
	
	public Vector3 point = Vector3.zero;
	
	public string objectTag = string.Empty;
	
	public override AgentAction GetAction ()
	{
		return new RotateAction(type,rotation,point,objectTag);
	}
	
	public override string GetLabel (bool adv)
	{
		return adv ? type.ToString() : "Rotate";
	}
	
	/// <summary>
	/// Draws a unit-length direction line from lastPoint and never moves lastPoint, since rotating
	/// doesn't change position; LOOK_AT_OBJECT draws nothing.
	/// </summary>
	public override void DrawGizmo (ref Vector3 lastPoint)
	{
		switch(type)
		{
		case RotationType.SET_ROTATION:
			GizmoUtilities.DrawLine(lastPoint,lastPoint + Utilities.RadToVector3(rotation),Color.magenta);
			break;
		case RotationType.LOOK_AT_POINT:
			GizmoUtilities.DrawLine(lastPoint,lastPoint + (point-lastPoint).normalized,Color.magenta);
			GizmoUtilities.DrawSphere(point,0.1f,Color.magenta);
			break;
		case RotationType.LOOK_AT_OBJECT:
			break;
		default:
			Debug.LogWarning(string.Format("Rotation type {0} not handled"),this);
			break;
		}
	}
	
	protected override void OnValidate()
	{
		base.OnValidate();
		
		// Wraps into [0, 2π): 7 becomes about 0.717 and -1 becomes about 5.283.
		rotation = Mathf.Repeat(rotation,2*Mathf.PI);
	}
	
	protected override void CheckForErrors (bool verbose)
	{
		error = false;
		
		if (type == RotationType.LOOK_AT_OBJECT)
		{
			// Only whether the lookup throws matters; Unity throws for a tag that isn't defined,
			// while a defined tag with no tagged object still passes.
			try {
				GameObject o = GameObject.FindWithTag(objectTag);
			} catch(Exception) {
				error = true;
				if (verbose)
					Debug.LogWarning(string.Format("The tag \"{0}\" doesn't exist",objectTag));
			}
		}
	}
}
