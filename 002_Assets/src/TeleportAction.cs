/*
 * Sets the agent's position directly to a stored point when initialised and completes in the same
 * call. The point is saved and restored through storageData, and defaults to the origin.
 */
using UnityEngine;
using System.Collections;

public class TeleportAction : AgentAction {

    public Vector3 position = Vector3.zero;
		
	public TeleportAction() : this(Vector3.zero) {
		
	}
	
	public TeleportAction(Vector3 position) {
		this.position = position;
	}
	
	public override void Init(Agent agent) {
		base.Init(agent);
        agent.position = position;
		// Completion is immediate because setting the position takes a single step.
		isDone = true;
	}
	
	public override string ToString ()
	{
		return string.Format ("TeleportAction: position {0}", position);
	}

	public override string storageID {
		get {
			return GetType().ToString();
		}
	}
	
	public override Hashtable storageData {
		get {
			Hashtable returnHash = base.storageData;
			returnHash["position"] = position;
			return returnHash;
		}
		set {
			base.storageData = value;
			// Unboxing throws if the "position" entry is missing.
			position = (Vector3)value["position"];
		}
	}
	
	public override Hashtable storageDataDefaults {
		get {
			Hashtable returnHash = base.storageDataDefaults;
			returnHash["position"] = Vector3.zero;
			return returnHash;
		}
	}
}
