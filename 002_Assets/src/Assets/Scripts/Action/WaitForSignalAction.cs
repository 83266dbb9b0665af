using UnityEngine;
using System.Collections;
using JsonFx.Json;

/// <summary>
/// Completes when MainController raises the signal whose name equals signal.
/// </summary>
public class WaitForSignalAction: AgentAction {
    public string signal = string.Empty;

	public WaitForSignalAction() :this(string.Empty) {
	}

	public WaitForSignalAction(string signal):base() {
	    this.signal = signal;
    }

	public override void Init(Agent agent) {
	    base.Init(agent);
		//complete if we receive the signal somehow
		//signals are cached at the main controller level for a single frame. This allows all
		//animals to perform signal related actions durring the same frame. 
		//Alternativly we can iterate over passed signals every frame and can skip this call
        if (MainController.get.SignalSentThisFrame(signal)) {
            isDone = true;
		} else {
			// The handler stays attached to signalEvent until Done removes it.
			MainController.get.signalEvent += OnSignalReceived;
		}
	}
	
	public void OnSignalReceived(string signalName) {
        // Every signal reaches this handler; only an exact, case-sensitive match completes the
        // action.
        if (signal == signalName) {
            isDone = true;
		}
	}
	
	public override void Done(Agent agent) {
		base.Done(agent);
		// Pairs with the subscription made in Init or in the storage setter.
		MainController.get.signalEvent -= OnSignalReceived;
	}
	
	public override string ToString() {
	    return string.Format("WaitForSignalAction: signal {0}",signal);
	}
		
	#region IStorable implementation
	public override string storageID { get { return this.GetType().ToString(); }}

	public override System.Collections.Hashtable storageData {
			get {
				Hashtable data = base.storageData;
				
				data["signal"] = signal;
				return data;
			}

			set {
				base.storageData = value;
					
				signal = (string)value["signal"];
				// A started action is resubscribed after loading, because handlers are not part of
				// the saved data. The per-frame signal cache is not checked here.
				if (started) { MainController.get.signalEvent += OnSignalReceived; }
			}
		}

	public override System.Collections.Hashtable storageDataDefaults {
		get {
			Hashtable data = base.storageDataDefaults;
			
			data["signal"] = string.Empty;
			return data;	
		}
	}
	
	#endregion
}
