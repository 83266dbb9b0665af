/*
 * Editor-side component for starting a conversation with another agent found by game object name;
 * its checks require that agent to exist and to be in the scene.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Start Conversation")]
public class StartConversationActionComponent : AgentActionComponent
{
	public string agentName = string.Empty;
	public bool run = false;
	
	public override AgentAction GetAction ()
	{
		return new StartConversationAction(agentName,run);
	}
	
	public override float GetExecutionTime (ref Vector3 position)
	{
		// Returns the cached time unchanged and leaves position where it was.
		CheckForErrors(false);
		return lastExecutionTime;
	}
	
	protected override void CheckForErrors (bool verbose)
	{
		error = false;
		
		Agent conversationAgent = null;
		Agent[] agents = (Agent[])FindObjectsOfType(typeof(Agent));
		// Scans every loaded Agent; if several share the name, the last one found wins.
		foreach(Agent a in agents)
			if (a.gameObject.name == agentName)
				conversationAgent = a;
		
		if (conversationAgent == null)
		{
			error = true;
			if (verbose)
				Debug.LogWarning(string.Format("No conversationAgent named {0} found",agentName));
			return;
		}
		
		if (!conversationAgent.inScene)
		{
			error = true;
			if (verbose)
				Debug.LogWarning(string.Format("{0} isn't in this scene (is in {1})",agentName,conversationAgent.scene.ToString()));
			return;
		}
	}
	
	public override string GetLabel (bool adv)
	{
		return "Talk To" + (adv ? " " + agentName : string.Empty);
	}
}
