/*
 * Shows or hides either the whole agent or one named prop on it, picked by the visibility type,
 * and completes in the same Init call. The type and prop name are written to a hashtable for
 * storage and read back from one.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class VisibilityAction: AgentAction {
	public VisibilityType type;
	/// <summary>
	/// Only the SHOW_PROP and HIDE_PROP cases read this; SHOW and HIDE ignore it.
	/// </summary>
	public string propName = string.Empty;

	public VisibilityAction() :this(VisibilityType.SHOW, string.Empty) {
	}

	public VisibilityAction(VisibilityType type, string propName) :base() {
		this.type = type;
		this.propName = propName;
    }

	public override void Init(Agent agent) {
	    base.Init(agent);
		switch (type) {
			case VisibilityType.SHOW: agent.visible = true; break;
			case VisibilityType.HIDE: agent.visible = false; break;
			case VisibilityType.SHOW_PROP: agent.SetPropVisibility(propName, true); break;
			case VisibilityType.HIDE_PROP: agent.SetPropVisibility(propName, false); break;
			// Any enum value outside the four cases only logs a warning with the agent as context,
			// and the action still completes below.
			default: Debug.LogWarning(string.Format("VisibilityType type {0} not handled", type), agent); break;
		}
        isDone = true;
	}
	
	public override string ToString() {
	    return string.Format("VisibilityType: type {0}, propName {1}",type,propName);
	}
		
	#region IStorable implementation
	public override string storageID { get { return this.GetType().ToString(); }}

	public override System.Collections.Hashtable storageData {
			get {
				Hashtable data = base.storageData;
				
				// The setter reads this back through an (int) cast, so the stored value must unbox
				// as an int or an int-based enum.
				data["type"] = type;
				data["propName"] = propName;
				return data;
			}

			set {
				base.storageData = value;
					
				type = (VisibilityType)(int)value["type"];
				propName = (string)value["propName"];
			}
		}

	public override System.Collections.Hashtable storageDataDefaults {
		get {
			Hashtable data = base.storageDataDefaults;
			
			data["type"] = VisibilityType.SHOW;
			data["propName"] = string.Empty;
			return data;	
		}
	}
	
	#endregion
}
