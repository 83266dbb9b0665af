/*
 * Keeps an agent action running for a set number of seconds of game time. Init turns the duration
 * into an absolute deadline, Execute compares it with the clock on each call and flags completion
 * once reached, and Done resets it. Storage saves the seconds remaining rather than the deadline,
 * and loading adds them to the current time so the wait resumes.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class WaitAction: AgentAction {
	public float time = 0f;
	/// <summary>
	/// -1 means no deadline is set, either before Init or after Done.
	/// </summary>
	protected float timeToPop = -1f;

	public WaitAction() :this(0f) {
	}

	public WaitAction(float time):base() {
		this.time = time;
    }

	public override void Init(Agent agent) {
	    base.Init(agent);
		// Example: time 2 at Time.time 10 gives a deadline of 12.
		timeToPop = Time.time + time;
	}
	
	public override void Execute(Agent agent) {
		base.Execute(agent);
	    if (Time.time >= timeToPop) { isDone = true; }
    }
	
	public override void Done(Agent agent) {
		base.Done(agent);
		timeToPop = -1f;
	}
	
	public float GetExecutionTimeRemaining() {
	    // Clamped at zero, so a passed deadline, or the reset value -1, yields 0.
	    return Mathf.Max(0, timeToPop - Time.time);
	}
	
	public override string ToString() {
	    return string.Format("WaitAction: Time: {0}, Time To Pop: {1}",time,timeToPop.ToString());
	}
		
	#region IStorable implementation
	public override string storageID { get { return this.GetType().ToString(); }}

	public override System.Collections.Hashtable storageData {
			get {
				Hashtable data = base.storageData;
				
				data["time"] = time;
				//overriding the base execution time here to store away the remaining time of the wait action to allow resuming
				data["waitTime"] = GetExecutionTimeRemaining();
				return data;
			}

			set {
				base.storageData = value;
					
				time = (float)value["time"];
				// Example: 1.5 seconds saved and loaded at Time.time 30 gives a deadline of 31.5.
				timeToPop = (float)value["waitTime"] + Time.time;
			}
		}

	public override System.Collections.Hashtable storageDataDefaults {
		get {
			Hashtable data = base.storageDataDefaults;
			
			data["time"] = 0f;
			data["waitTime"] = 0f;
			return data;	
		}
	}
	
	#endregion
}
