/*
 * Abstract base for scene objects that hold named states, each a list of TimelineComponent actions
 * whose first entry is a TimelineInitComponent. A static cache lists every Timeline in the scene
 * and is rebuilt on demand. It is sorted so timelines with a valid currentState come first, then
 * by name. Subclasses react to signals through ChangeState, and gizmo drawing walks the current
 * state's actions in order.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class Timeline : MonoBehaviour {
	private static Timeline[] cachedTimelines;
	
	// Non-static
	[HideInInspector] public TimelineState[] states = new TimelineState[0];
	
	// Editor only
	[NonSerialized] [HideInInspector] public bool drawInstantaneousComponents = true;
	[NonSerialized] [HideInInspector] public string currentState = string.Empty;
	
	/// <summary>
	/// Clears the cache so the next read of timelines finds this object.
	/// </summary>
	protected Timeline() {
		cachedTimelines = null;
		TimelineComponent.SetAllDirty();
	}
		
	public static Timeline[] timelines {
		get {
			bool refreshCache = false;
			
			// Rebuild when there is no cache or any cached entry compares equal to null, which for
			// Unity objects includes destroyed ones.
			if(cachedTimelines == null) {
				refreshCache = true;
			}
			else {
				foreach(Timeline t in cachedTimelines) {
					if(t == null) {
						refreshCache = true;
						break;
					}
				}
			}
			
			if(refreshCache) {
				cachedTimelines = FindObjectsOfType(typeof(Timeline)) as Timeline[];
				Array.Sort(timelines, new TimelineNameComparer());
			}
			
			return cachedTimelines;
		}
	}
	
	/// <summary>
	/// A signal that names no state of this timeline is ignored.
	/// </summary>
	public virtual void Signal(string signal) {
		if(HasState(signal)) {
			ChangeState(signal);
		}
	}
	
	/// <summary>
	/// Appends a state whose first action is a new TimelineInitComponent placed at this object's
	/// current position; a duplicate name is only logged.
	/// </summary>
	public void AddState(string name) {
		if(!HasState(name)) {
			Array.Resize(ref states, states.Length + 1);
			states[states.Length - 1] = new TimelineState(name);
			
			// Create a TimelineInitComponent and add it to the action list
			TimelineInitComponent action = gameObject.AddComponent(typeof(TimelineInitComponent)) as TimelineInitComponent;
			action.position = transform.position;
			states[states.Length - 1].AddAction(action, null);
		}
		else {
			Debug.Log(gameObject.name + " already contains a state named " + name, this);
		}
	}
	
	public void DeleteState(string name) {
		if(HasState(name)) {
			for(int i = 0; i < states.Length; i++) {
				if(states[i].name == name) {
					// Each action component of the deleted state is destroyed before the state is
					// removed.
					foreach(TimelineComponent comp in states[i].actions) {
						DestroyImmediate(comp);
					}
					
					states[i] = null;
				}
			}
			
			Utilities.TrimArray(ref states);
			
			TimelineComponent.SetAllDirty();
		}
		else {
			Debug.Log(gameObject.name + " doesn't contain a state named " + name, this);
		}
	}
	
	public TimelineState GetState(string name) {
		TimelineState returnState = null;
		
		foreach(TimelineState state in states) {
			if(state.name == name) {
				returnState = state;
				break;
			}
		}
		
		return returnState;
	}
	
	public bool HasState(string name) {
		foreach(TimelineState state in states) {
			if(state.name == name) {
				return true;
			}
		}
		
		return false;
	}
		
	public virtual void OnDrawGizmos() {
		DrawActionGizmos();
	}
	
	public void DrawActionGizmos() {
		if(HasState(currentState)) {
			Vector3 position = Vector3.zero;
			// The position is passed by reference through the actions in order, so each gizmo
			// starts where the previous one ended. The init component sets it to its stored
			// position.
			foreach(TimelineComponent comp in GetState(currentState).actions) {
				if(comp != null) {
					comp.DrawGizmo(ref position);
				}
			}
		}
	}
	
	public virtual void DrawPreview(Vector3 position, float rotation, bool forcePosition, bool forceRotation) {
		GizmoUtilities.DrawSphere(position, 0.2f, Color.magenta);
		
		if(forcePosition) {
			GizmoUtilities.DrawWireSphere(position, 0.2f, Color.black);
		}
		
		if(forceRotation) {
			GizmoUtilities.DrawLine(position, position + Utilities.RadToVector3(rotation), Color.magenta);
		}
	}
	
	public class TimelineNameComparer : IComparer {
		public TimelineNameComparer() {}
		
	    int IComparer.Compare(object x, object y) {
			if(x is Timeline && y is Timeline) {
				Timeline t1 = x as Timeline;
				Timeline t2 = y as Timeline;
				
				bool t1Selected = t1.HasState(t1.currentState);
				bool t2Selected = t2.HasState(t2.currentState);
				
				if(t1Selected && !t2Selected) {
					return -1;
				}
				else if(!t1Selected && t2Selected) {
					return 1;		
				}
				else {
					// Names equal apart from case fall back to comparing hash codes, so distinct
					// timelines with one name still get a consistent order.
					if(t1.name.ToLower() == t2.name.ToLower()) {
						return new CaseInsensitiveComparer().Compare(t1.GetHashCode(), t2.GetHashCode());
					}
					else {
						return new CaseInsensitiveComparer().Compare(t1.name, t2.name);
					}
				}
			}
			else {
				Debug.LogError("Object x and/or y isn't a timeline!");
				return 0;
			}
	    }
	}
	
	protected abstract void ChangeState(string state);
}
