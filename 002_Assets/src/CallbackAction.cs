using UnityEngine;
using System.Collections;

/// <summary>
/// Calls back when its turn in the agent's queue comes.
/// </summary>
public class CallbackAction: AgentAction {
	protected Callback callback;

	public CallbackAction() :this(null) {
	}

	public CallbackAction(Callback callback):base() {
		this.callback = callback;
    }

	public override void Init(Agent agent) {
	    base.Init(agent);
		if(callback != null) {
			callback();
		}
		isDone = true;
	}
	
	public override string ToString() {
	    return string.Format("CallbackAction: callback {0}", callback != null ? callback.Method.Name : "none");
	}
}
