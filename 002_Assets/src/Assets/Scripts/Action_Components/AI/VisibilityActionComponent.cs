/*
 * Editor-side component that builds a VisibilityAction to show or hide the agent or one of its
 * template's props. Its estimated time is always zero and it doesn't move the agent.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Visibility")]
public class VisibilityActionComponent : AgentActionComponent
{
	public VisibilityType type;
	
	public string propName = string.Empty;
	
	public override AgentAction GetAction ()
	{
		return new VisibilityAction(type,propName);
	}
	
	public override float GetExecutionTime (ref Vector3 position)
	{
		CheckForErrors(false);
		
		return 0.0f;
	}
	
	public override string GetLabel (bool adv)
	{
		string label = string.Empty;
		if (adv)
		{
			label = type.ToString();
			
			// Only the prop types append the name, e.g. "SHOW_PROP Lamp".
			if (type == VisibilityType.SHOW_PROP || type == VisibilityType.HIDE_PROP)
				label += " " + propName;
		}
		else
		{
			label = "Visibility";
		}
		
		return label;
	}
	
	protected override void CheckForErrors(bool verbose)
	{
		error = false;
		
		switch(type)
		{
		case VisibilityType.SHOW:
		case VisibilityType.HIDE:
			// A non-empty prop name is an error for the whole-agent types.
			if (propName != string.Empty)
			{
				error = true;
				if (verbose)
					Debug.LogWarning(string.Format("A prop name [{0}] is entered but the type selected doesn't use a prop.",propName));
			}
			break;
		case VisibilityType.SHOW_PROP:
		case VisibilityType.HIDE_PROP:
			if (!agent.template.HasProp(propName))
			{
				error = true;
				if (verbose)
					Debug.LogWarning(string.Format("Agent's template doesn't contain a prop name {0}",propName));
			}
			break;
		default:
			// An unhandled type only logs; error stays false.
			Debug.LogWarning(string.Format("VisibilityType type {0} not handled",type),agent);
			break;
		}
	}
}
