/*
 * Shows a modal HUD notification when initialised and completes in the same call. The header and
 * body text come from Local.STR, looked up by headerID and notificationID. storageData writes the
 * four fields to a hashtable and reads them back, and storageDataDefaults supplies the values the
 * parameterless constructor uses.
 */
using UnityEngine;
using System.Collections;

public class NotificationAction : AgentAction {

	public string headerID = string.Empty;
	public string notificationID = string.Empty;
    public bool freezeTime = false;
    public string signal = string.Empty;

	public NotificationAction() : this(string.Empty, string.Empty, false, string.Empty) {
	}
	
	public NotificationAction(string headerID, string notificationID, bool freezeTime, string signal){
		this.headerID = headerID;
		this.notificationID = notificationID;
		this.freezeTime = freezeTime;
        this.signal = signal;
	}
	
	public override void Init(Agent agent) {
		base.Init(agent);
		// headerID and notificationID are lookup keys into Local.STR, not display text; freezeTime
		// and signal are passed to the notification as they are.
		HUDController.singleton.modal.notification.Show(Local.STR[headerID], Local.STR[notificationID], freezeTime, signal);
		// isDone is set as soon as Show returns, so completion does not depend on the notification
		// being closed.
		isDone = true;
	}
	
	public override string ToString ()
	{
		return string.Format ("NotificationAction: NotificationID: {0}, FreezeTime: {1}", notificationID, freezeTime);
	}
	
	public override string storageID {
		get {
			return GetType().ToString();
		}
	}
	
	public override Hashtable storageData {
		get {
			Hashtable returnHash = base.storageData;
			returnHash["headerID"] = headerID;
			returnHash["notificationID"] = notificationID;
			returnHash["freezeTime"] = freezeTime;
			returnHash["signal"] = signal;
			return returnHash;
		}
		// A missing freezeTime entry makes the bool unboxing throw; missing string entries become
		// null.
		set {
			base.storageData = value;
			headerID = (string)value["headerID"];
			notificationID = (string)value["notificationID"];
			freezeTime = (bool)value["freezeTime"];
			signal = (string)value["signal"];
		}
	}
	
	public override Hashtable storageDataDefaults {
		get {
			Hashtable returnHash = base.storageDataDefaults;
			returnHash["headerID"] = string.Empty;
			returnHash["notificationID"] = string.Empty;
			returnHash["freezeTime"] = false;
			returnHash["signal"] = string.Empty;
			return returnHash;
		}
	}
}
