/*
 * Scene trigger that sends a signal through MainController when an object on layer 10 enters,
 * stays in or leaves its box, or when the trigger is clicked, depending on triggerType. Firing
 * also needs condition to hold against a variable in InfoController. oneShot triggers stop after
 * the first fire, tracked by the variable "trigger_<name>_fired". The signal is "s_" plus state,
 * or plus a variable's value when state starts with '#'.
 */
using System;
using UnityEngine;

[AddComponentMenu("Wiring/Trigger Box")]
[RequireComponent(typeof(BoxCollider))]
public class TriggerBox : MonoBehaviour, IClickable {
	// Setting
	public string state = string.Empty;
	public string variable = string.Empty;
	
	public AREA_TRIGGER_TYPE triggerType;
	public AREA_TRIGGER_CONDITION condition;
	public float value;
	
	public bool oneShot = true;
	public bool showHint = true; //do we show name and cursor when cursor goes over trigger
	
	public BRASANOMouseCursor _cursor;
	/// <summary>
	/// Gives a hover cursor only for click triggers that could fire now; otherwise null.
	/// </summary>
	public virtual BRASANOMouseCursor cursor {
		get {
			if(triggerType == AREA_TRIGGER_TYPE.CLICK && canFire) {
				return _cursor;
			}
			
			return null;
		}
	}

	protected BoxCollider _cachedCollider; //для доступа через коллайдер без вызова геткомпонента 
	
	public BoxCollider collider {
		get { return _cachedCollider; }
	}
	
	/// <summary>
	/// Tests the variable against value according to condition; EQUAL uses Mathf.Approximately, not
	/// exact float equality.
	/// </summary>
	public bool isConditionTrue {
		get {
			bool variableSet = InfoController.get.IsVariableSet(variable);
			float variableValue = InfoController.get.GetVariable<float>(variable);
			
			return 
				condition == AREA_TRIGGER_CONDITION.ALWAYS || 
				(condition == AREA_TRIGGER_CONDITION.IF && variableSet) || 
				(condition == AREA_TRIGGER_CONDITION.IF_NOT && !variableSet) || 
				(condition == AREA_TRIGGER_CONDITION.GREATER_THEN && variableValue > value) || 
				(condition == AREA_TRIGGER_CONDITION.LESS_THEN && variableValue < value) || 
				(condition == AREA_TRIGGER_CONDITION.EQUAL && Mathf.Approximately(variableValue, value));
		}
	}
	
	public virtual bool canFire { //can be fire by this method
		get {
			// Keyed by GameObject name, so triggers with the same name share one fired flag.
			bool firedStatus = InfoController.get.IsVariableSet("trigger_" + name + "_fired");
			
			if(isConditionTrue && (!firedStatus || !oneShot)) {
				return true;
			}

			return false;
		}
	}

	// Use this for initialization
	public virtual void Start () {
		_cachedCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;

		// The box collider is put in trigger mode, and click triggers move to layer 11.
		if(collider) {
			collider.isTrigger = true;
		}
		
		if(triggerType == AREA_TRIGGER_TYPE.CLICK) {
			gameObject.layer = 11;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		// Trigger events are ignored while MainController reports loading.
		if(!MainController.get.isLoading && triggerType == AREA_TRIGGER_TYPE.ENTER && other.gameObject.layer == 10) {
			Fire ();
		}
	}
	
	void OnTriggerStay(Collider other) {
		if(!MainController.get.isLoading && triggerType == AREA_TRIGGER_TYPE.STAY && other.gameObject.layer == 10) {
			Fire ();
		}
	}
	
	void OnTriggerExit(Collider other) {
		if(!MainController.get.isLoading && triggerType == AREA_TRIGGER_TYPE.EXIT && other.gameObject.layer == 10) {
			Fire ();
		}
	}
	
	/// <summary>
	/// Returns whether the click made the trigger fire.
	/// </summary>
	public virtual bool Click() {
		if(triggerType == AREA_TRIGGER_TYPE.CLICK && canFire) {
			Fire ();
			return true;
		}
			
		return false;
	}
	
	/// <summary>
	/// Makes test if we can fire, if yes, fire!
	/// </summary>
	public void Fire() {
		if(canFire) {
			DoFire();
		}
	}
	
	protected virtual void DoFire() {
		// The fired flag is set before the signal is sent.
		InfoController.get.SetVariable("trigger_" + name + "_fired");

		string signal = "s_";
		// A leading '#' makes state a variable name: state "#door" with door set to "open" sends
		// "s_open".
		if(state.StartsWith("#")) {
			if(InfoController.get.HasVariable(state.Remove(0, 1))) {
				signal += InfoController.get.GetVariable<string>(state.Remove(0, 1));
			}
			else {
				Debug.LogWarning(string.Format("{0} not found in variable table", state.Remove(0, 1)));
			}
		}
		else {
			signal += state;
		}
		
		MainController.get.SendSignal(signal);
	}

	void OnDrawGizmos() {
		// Looks the collider up directly, since _cachedCollider is filled only in Start, which
		// doesn't run for edit-mode gizmos.
		BoxCollider boxCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
		
		if(boxCollider) {
			GizmoUtilities.DrawCube(transform.TransformPoint(boxCollider.center), boxCollider.size, transform.rotation, Color.black, 0.4f);
			GizmoUtilities.DrawWireCube(transform.TransformPoint(boxCollider.center), boxCollider.size, transform.rotation, Color.black, 0.8f);
		}
	}
	
    /// <summary>
    /// Explicit IClickable member that reads and writes the component's enabled flag.
    /// </summary>
    bool IClickable.enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }
}
