/*
 * Sets Unity's global time scale as an agent action that finishes in the same Init call that
 * starts it, and saves its target scale through the storable hashtable.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class TimeScaleAction: AgentAction {
	public float timeScale = 1f;

	public TimeScaleAction() :this(1f) {
	}

	public TimeScaleAction(float timeScale):base() {
		this.timeScale = timeScale;
    }

	public override void Init(Agent agent) {
	    base.Init(agent);
		// Time.timeScale is global, so this changes every time-based system, not only this agent,
		// and the value stays after the action ends.
		Time.timeScale = timeScale;
        // Flagging done inside Init makes the action complete at once.
        isDone = true;
	}
	
	public override void Done(Agent agent) {
		base.Done(agent);
	}
	
	public override string ToString() {
	    return string.Format("TimeScaleAction: timeScale: {0}",timeScale);
	}
		
	#region IStorable implementation
	public override string storageID { get { return this.GetType().ToString(); }}

	public override System.Collections.Hashtable storageData {
			get {
				Hashtable data = base.storageData;
				
				// Adds the scale to the hashtable the base class builds, so the base fields and
				// this value are stored together.
				data["timeScale"] = timeScale;
				return data;
			}

			set {
				base.storageData = value;
					
				timeScale = (float)value["timeScale"];
			}
		}

	public override System.Collections.Hashtable storageDataDefaults {
		get {
			Hashtable data = base.storageDataDefaults;
			
			data["timeScale"] = string.Empty;
			return data;	
		}
	}
	
	#endregion
}
