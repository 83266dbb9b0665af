/*
 * Named, serializable list of TimelineComponent actions. Index 0 holds the setup action:
 * DeleteAction won't remove it, and the shift methods never move anything into or out of it.
 * Changes call TimelineComponent.SetAllDirty.
 */
using UnityEngine;
using System;

[Serializable]
public class TimelineState {
	public TimelineComponent[] actions;
	public string name = string.Empty;
	
	public TimelineState(string name) {
		this.name = name;
		actions = new TimelineComponent[0];
	}
	
	/// <summary>
	/// Grows the array by one, then moves entries right from the end until the slot after
	/// insertAfter is reached. Example: [A,B,C] inserting X after B gives [A,B,X,C]. Without
	/// insertAfter the action goes last.
	/// </summary>
	public void AddAction(TimelineComponent action, TimelineComponent insertAfter) {
		Array.Resize(ref actions, actions.Length + 1);
		
		if(insertAfter != null) {
			for(int i = actions.Length-1; i > 0; i--) {
				if(actions[i-1] == insertAfter) {
					actions[i] = action;
					action.state = name;
					TimelineComponent.SetAllDirty();
					return;
				}
				
				actions[i] = actions[i-1];
			}
			
			// insertAfter was not found and every entry moved right, so shift them back and put
			// the action at the end.
			Array.Copy(actions, 1, actions, 0, actions.Length-1);
			actions[actions.Length-1] = action;
			action.state = name;
			TimelineComponent.SetAllDirty();
			Debug.LogError(string.Format("Couldn't find action ({0}) in state {1}. Inserting at end instead", action, name));
		}
		else {
			actions[actions.Length-1] = action;
			action.state = name;
			
			TimelineComponent.SetAllDirty();
		}
	}
	
	/// <summary>
	/// Returns the action now at the deleted index, or the one before it if the last was deleted.
	/// At index 0 nothing is removed and the action itself is returned. OnDeleted runs before the
	/// slot is cleared and the component destroyed.
	/// </summary>
	public TimelineComponent DeleteAction(TimelineComponent action) {
		for(int i = 0; i < actions.Length; i++) {
			if(actions[i] == action) {
				if(i != 0) {
					action.OnDeleted();
					actions[i] = null;
					Utilities.TrimArray(ref actions);
					UnityEngine.Object.DestroyImmediate(action);
					TimelineComponent.SetAllDirty();
				}
				
				if(actions.Length > i) {
					return actions[i];	
				}
				else {
					return actions[i-1];
				}
			}
		}
		
		Debug.LogError(string.Format("Action ({0}) not found in state {1}", action, name));
		
		return action;
	}
	
	/// <summary>
	/// Swaps with the previous entry only from index 2 up, so nothing moves into slot 0; an action
	/// not in the list is ignored.
	/// </summary>
	public void ShiftLeft(TimelineComponent action) {
		int index = Array.IndexOf(actions, action);
		
		//[1] can't be moved! (GameObject root)
		if(index > 1) {
			TimelineComponent tempComp = actions[index-1];
			actions[index-1] = action;
			actions[index] = tempComp;
		}
		
		TimelineComponent.SetAllDirty();
	}
	
	/// <summary>
	/// Swaps with the next entry when there is a non-null one; index 0 stays in place.
	/// </summary>
	public void ShiftRight(TimelineComponent action) {
		int index = Array.IndexOf(actions, action);
		
		//[0] and -1 can't be moved!
		if(index < actions.Length - 1 && actions[index+1] != null && index != 0) {
			TimelineComponent tempComp = actions[index+1];
			actions[index+1] = action;
			actions[index] = tempComp;
		}
		
		TimelineComponent.SetAllDirty();
	}
	
	public bool HasAction(TimelineComponent action) {
		bool found = false;
		
		foreach(TimelineComponent comp in actions) {
			if(comp == action) {
				found = true;
				break;
			}
		}
		
		return found;
	}
}
