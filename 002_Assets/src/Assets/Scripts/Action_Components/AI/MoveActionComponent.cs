/*
 * Editor-side component that describes a move to a target point and estimates how long it takes.
 * GetExecutionTime asks the NavMesh for a path from the incoming position, sums its length and
 * divides by the speed from GetSpeed. It caches the path and the time until the component is
 * marked dirty again. DrawGizmo reuses the cached path, so the gizmo shows whatever was last
 * calculated. Both methods hand the target back through the ref position, so the next component in
 * the sequence starts where this move ends.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Move")]
public class MoveActionComponent : AgentActionComponent
{
	/// <summary>
	/// Indexed by the integer value of movementType, used only when the component has no error.
	/// </summary>
	private static Color[] gizmoLineColors = {
		Color.white,
		Color.cyan,
		Color.magenta
	};

	public Vector3 target;
	public MovementType movementType;
	public bool ignorePathfinding = false;
	public float customSpeed = 0;
	public string customAnimation = string.Empty;
	
	/// <summary>
	/// Set by GetExecutionTime and read by DrawGizmo; while it is still null, DrawGizmo draws a red
	/// straight line to the target.
	/// </summary>
	private NavMeshPath path = null;
	
	public override AgentAction GetAction ()
	{
		return new MoveAction(target,movementType,ignorePathfinding,customSpeed,customAnimation);
	}
	
	public override float GetExecutionTime (ref Vector3 position)
	{
		// Runs without logging; when a check fails, the recalculation is skipped and the previous
		// lastExecutionTime is returned.
		CheckForErrors(false);
		
		if (isDirty && !error)
		{
			path = new NavMeshPath();
			NavMesh.CalculatePath(position,target, NavMesh.AllAreas ,path);
			
			if (path != null && path.corners.Length > 0)
			{
				float distance = 0.0f;
				
				// Distance to first corner.
				distance += Vector3.Distance(position,path.corners[0]);
				
				// Distance between all other corners.
				for(int i = 0; i < path.corners.Length-1; i++)
					distance += Vector3.Distance(path.corners[i],path.corners[i+1]);
				
				// Distance from last corner to end.
				distance += Vector3.Distance(path.corners[path.corners.Length-1],target);
				
				// Example: a 5 m route at speed 2.5 gives 2 s; a zero or negative speed yields 0
				// instead of dividing.
				lastExecutionTime = GetSpeed(agent) > 0.0f ? (distance / GetSpeed(agent)) : 0.0f;
			}
			else if (path != null)
			{
				// Don't have a path but target, calc straigh line.
				float distance = Vector3.Distance(position,target);
				lastExecutionTime = GetSpeed(agent) > 0.0f ? (distance / GetSpeed(agent)) : 0.0f;
			}
			else
			{
				lastExecutionTime = 0.0f;
			}
			
			isDirty = false;
		}
		
		// The end point is passed on even when nothing was recalculated.
		position = target;
		return lastExecutionTime;
	}
	
	public override string GetLabel(bool adv)
	{
		// The format puts argument 1 before argument 0: with adv, ignorePathfinding set and speed
		// 3 the label reads "Move straight (3 m/s)".
		return adv ? string.Format("{1} ({0} m/s)",GetSpeed(agent),ignorePathfinding ? "Move straight" : "Follow path") : "Move";
	}
	
	public override void DrawGizmo (ref Vector3 position)
	{
		Color color = error ? Color.red : gizmoLineColors[(int)movementType];
		
		if (path != null && path.corners.Length > 0)
		{
			for(int i = 0; i < path.corners.Length-1; i++)
				GizmoUtilities.DrawLine(path.corners[i],path.corners[i+1],color);
			
			for(int i = 0; i < path.corners.Length; i++)
				GizmoUtilities.DrawSphere(path.corners[i],0.5f,color,0.3f);
		}
		else if (path != null)
		{
			GizmoUtilities.DrawLine(position,target,color);
			GizmoUtilities.DrawSphere(target,0.5f,color,0.3f);
		}
		else
		{
			GizmoUtilities.DrawLine(position,target,Color.red);
			GizmoUtilities.DrawSphere(target,0.5f,Color.red*5,0.3f);
		}
		
		position = target;
	}
	
	protected override void CheckForErrors (bool verbose)
	{
		error = false;
		
		// Checks stop at the first failure, so at most one warning is logged per call, in the
		// order scene, speed, animation.
		if (agent.scene == Scene.None)
		{
			error = true;
			if (verbose)
				Debug.LogWarning(string.Format("The agents scene is none, this agent shouldn't be walking around"));
			return;
		}
		
		if (GetSpeed(agent) <= 0)
		{
			error = true;
			if (verbose)
				Debug.LogWarning(string.Format("The agents speed is {0}. Speed must be greater than 0",GetSpeed(agent)));
			return;
		}
		
		if (!agent.template.HasAnimation(GetAnimationName(agent)))
		{
			error = true;
			if (verbose)
				Debug.LogWarning(string.Format("The agent doesn't have an animation named \"{0}\"",GetAnimationName(agent)));
			return;
		}
	}

	private float GetSpeed (Agent agent)
	{
		// CUSTOM uses customSpeed; every other type is looked up in the template's speed table.
		return movementType == MovementType.CUSTOM ? customSpeed : agent.template.movement.speed[movementType];
	}
	
	private string GetAnimationName (Agent agent)
	{
		switch(movementType)
		{
		case MovementType.NORMAL:
		case MovementType.FAST:
			return agent.template.movement.animation[movementType];
		case MovementType.CUSTOM:
			return customAnimation;
		default:
			// Handles case NONE.
			Debug.LogError(string.Format("MovementType {0} not handled",movementType));
			// NONE and any other unlisted type log an error and fall back to the NORMAL animation.
			return agent.template.movement.animation[MovementType.NORMAL];
		}
	}
}
