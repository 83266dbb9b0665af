/*
 * A timeline component that supplies an AgentAction; GetExecutionTime runs CheckForErrors, then
 * reports lastExecutionTime and leaves position untouched.
 */
using UnityEngine;

public abstract class AgentActionComponent : TimelineComponent 
{
	protected float	lastExecutionTime = 0;

	/// <summary>
	/// Outside the editor this logs a warning and returns null instead of the Agent.
	/// </summary>
	public Agent		agent { get { if (Application.isEditor) { return GetComponent (typeof(Agent)) as Agent; } else { Debug.LogWarning ("This property should only be use in EditMode"); return null; } } }
	
	override public float GetExecutionTime (ref Vector3 position) { CheckForErrors (); return lastExecutionTime; }		
	public abstract AgentAction GetAction ();
}
