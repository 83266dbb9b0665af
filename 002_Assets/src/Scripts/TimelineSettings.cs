/*
 * Editor settings for the timeline tools: GUI styles, textures, widths, display toggles, action
 * buttons and locked state names. ActionButton pairs a display name with a script name and sorts
 * by name, ignoring case. The lock methods keep lockedStates free of duplicates by swapping in a
 * copy one element longer or shorter.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class ActionButton {
	public string name;
	public string script;
	
	public ActionButton(string name, string script) {
		this.name = name;
		this.script = script;
	}
	
	public class ActionButtonComparer : IComparer {
		public ActionButtonComparer() {}
		
	    /// <summary>
	    /// Arguments that aren't ActionButtons log an error and compare as equal.
	    /// </summary>
	    int IComparer.Compare(object x, object y) {
			if(x is ActionButton && y is ActionButton) {
				ActionButton lhs = (ActionButton) x;
				ActionButton rhs = (ActionButton) y;
				
				return new CaseInsensitiveComparer().Compare(lhs.name, rhs.name);
			}
			else {
				Debug.LogError("Object x and/or y isn't a ActionButton!");
				return 0;
			}
	    }
	}
}

public class TimelineSettings : ScriptableObject {
	// GUIStyles
	public GUIStyle greyBackground;
	public GUIStyle button;
	public GUIStyle buttonLeft;
	public GUIStyle buttonMid;
	public GUIStyle buttonRight;
	public GUIStyle buttonLeftSelected;
	public GUIStyle buttonRightSelected;
	
	public GUIStyle sliderThumb;
	public GUIStyle sliderHorizontal;
	
	public GUIStyle blueBar;
	public GUIStyle violetBar;
	public GUIStyle redBar;
	public GUIStyle greyBar;
	
	public GUIStyle blueBarSelected;
	public GUIStyle violetBarSelected;
	public GUIStyle redBarSelected;
	
	public GUIStyle rightText;
	public GUIStyle clickableLabel;
	public GUIStyle clickableLabelSelected;

	// TimelineSettings
	public ActionButton[] actionButtons = new ActionButton[0];
	public string[] lockedStates = new string[0];
	
	public int stateWidth = 150;
	public int actionWidth = 150;
	public int agentWidth = 200;
	
	public bool showTime = false;
	public bool updateContinuously = false;
	
	public Texture eyeTexture;
	public Texture zoomTexture;
	public Texture lockedTexture;
	public Texture unlockedTexture;
	public Texture tick;
	public Texture cross;
	public bool showAllTimelines = true;
	public bool showAdvanced = true;
	
	public TimelineSettings() {}
	
	/// <summary>
	/// No-op if the state is already locked; otherwise the array is copied into a new one with the
	/// name appended.
	/// </summary>
	public void LockState(string state) {
		if(!IsStateLocked(state)) {
			string[] lockedStates = this.lockedStates;
			this.lockedStates = new string[this.lockedStates.Length + 1];
			lockedStates.CopyTo(this.lockedStates, 0);
			
			this.lockedStates[this.lockedStates.Length - 1] = state;
		}
	}
	
	/// <summary>
	/// Builds a one-shorter array holding every entry but the given name. This needs the name to
	/// appear once, which LockState keeps.
	/// </summary>
	public void UnlockState(string state) {
		if(IsStateLocked(state)) {
			string[] lockedStates = this.lockedStates;
			this.lockedStates = new string[this.lockedStates.Length - 1];
			
			int index = 0;
			foreach(string s in lockedStates) {
				if(s != state) {
					this.lockedStates[index++] = s;
				}
			}
		}
	}
	
	public bool IsStateLocked(string state) {
		foreach(string s in lockedStates) {
			if(s == state) {
				return true;
			}
		}
		
		return false;
	}
}
