/*
 * Editor-side component for sending a signal or activating a state; WaitForSignalActionComponent
 * reads its signal and activateState when timing waits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Agents/Actions/Send Signal")]
public class SendSignalActionComponent : AgentActionComponent
{
	public bool activateState;
	public string signal = string.Empty;

	public override AgentAction GetAction ()
	{
		return new SendSignalAction(signal,activateState);
	}

	public override string GetLabel (bool adv)
	{
		// Example: activateState off without adv gives "Send Signal".
		return (activateState ? "Activate " : "Send ") + (adv ? "\"" + signal + "\"" : (activateState ? "State" : "Signal"));
	}

	protected override void OnValidate ()
	{
		base.OnValidate ();
		
		// Strips every leading "s_", so "s_s_Door" becomes "Door".
		while(signal.StartsWith("s_"))
			signal = signal.Remove(0,2);
	}
}
