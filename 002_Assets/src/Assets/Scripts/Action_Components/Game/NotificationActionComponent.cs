/*
 * Editor-side component holding the header and notification IDs, the time-freeze flag and a
 * signal, all passed unchanged into a NotificationAction.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Manipulate Game/Notification")]
public class NotificationActionComponent : AgentActionComponent
{
	public string headerID = string.Empty;
	public string notificationID = string.Empty;
	
	public bool freezeTime = false;
	
	public string signal = string.Empty;
	
	public override AgentAction GetAction ()
	{
		return new NotificationAction(headerID,notificationID,freezeTime,signal);
	}
	
	public override string GetLabel (bool adv)
	{
		return adv ? "Show notification:" + notificationID : "Notification";
	}
}
