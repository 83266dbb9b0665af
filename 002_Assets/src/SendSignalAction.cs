/*
 * An agent action that sends one signal through MainController when its turn starts and finishes
 * at once. Its two fields round-trip through storageData, with empty and false as defaults.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Sends a signal; when it activates a state, it sends the state's signal ("s_" and the name).
/// </summary>
public class SendSignalAction: AgentAction {
	public string signal = string.Empty;
	public bool activateState = false;

	public SendSignalAction() :this(string.Empty, false) {
	}

	public SendSignalAction(string signal, bool activateState):base() {
		this.signal = signal;
		this.activateState = activateState;
    }

	public override void Init(Agent agent) {
	    base.Init(agent);
		// With activateState set, a signal "Gate" goes out as "s_Gate"; otherwise as "Gate"
		// unchanged.
		MainController.get.SendSignal(activateState ? "s_" + signal : signal);
		isDone = true;
	}
	
	public override string ToString() {
	    return string.Format("SendSignalAction: signal {0}, activateState {1}", signal, activateState);
	}
		
	#region IStorable implementation
	public override System.Collections.Hashtable storageData {
			get {
				Hashtable data = base.storageData;
				data["signal"] = signal;
				data["activateState"] = activateState;
				return data;
			}

			set {
				base.storageData = value;
				signal = (string)value["signal"];
				// The bool cast throws if the stored record has no activateState entry.
				activateState = (bool)value["activateState"];
			}
		}

	public override System.Collections.Hashtable storageDataDefaults {
		get {
			Hashtable data = base.storageDataDefaults;
			data["signal"] = string.Empty;
			data["activateState"] = false;
			return data;	
		}
	}
	#endregion
}
