/*
 * An agent action that finds another agent by GameObject name, walks to where that agent is talked
 * to, then turns to it and starts its conversation. When a walk is needed, the first Execute adds
 * a MoveAction and returns unfinished; a later Execute does the talking.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Walks (or runs) to the agent of that name, to where it is talked to, and starts its conversation.
/// </summary>
public class StartConversationAction: AgentAction {
	public string agentName = string.Empty;
	public bool run = false;
	protected bool approached = false;

	public StartConversationAction() :this(string.Empty, false) {
	}

	public StartConversationAction(string agentName, bool run):base() {
		this.agentName = agentName;
		this.run = run;
    }

	protected Agent FindAgent() {
		// Searches the whole scene on each call; the first agent with exactly that name wins.
		foreach(Agent a in (Agent[])Object.FindObjectsOfType(typeof(Agent))) {
			if(a.gameObject.name == agentName) {
				return a;
			}
		}
		return null;
	}

	public override void Execute(Agent agent) {
		base.Execute(agent);
		Agent other = FindAgent();
		if(other == null) {
			Debug.LogWarning(string.Format("No conversationAgent named {0} found", agentName));
			isDone = true;
			return;
		}
		
		// talkPosition is an offset in the other agent's local frame, turned by its rotation and
		// added to its position.
		Vector3 talkPoint = other.position + other.rotation * other.talkPosition;
		// Set before moving, so the approach happens once: a later call talks even if the walk
		// stopped short.
		if(!approached) {
			approached = true;
			if(Vector3.Distance(agent.position, talkPoint) > 0.1f) {
				agent.AddAction(new MoveAction(talkPoint, run ? MovementType.FAST : MovementType.NORMAL), true);
				return;
			}
		}
		
		agent.LookAt(other.position);
		other.StartConversation();
		isDone = true;
	}
	
	public override string ToString() {
	    return string.Format("StartConversationAction: agentName {0}, run {1}", agentName, run);
	}
		
	#region IStorable implementation
	public override System.Collections.Hashtable storageData {
			get {
				Hashtable data = base.storageData;
				data["agentName"] = agentName;
				data["run"] = run;
				return data;
			}

			set {
				base.storageData = value;
				// approached is not stored, so a restored action approaches again.
				agentName = (string)value["agentName"];
				run = (bool)value["run"];
			}
		}

	public override System.Collections.Hashtable storageDataDefaults {
		get {
			Hashtable data = base.storageDataDefaults;
			data["agentName"] = string.Empty;
			data["run"] = false;
			return data;	
		}
	}
	#endregion
}
