/*
 * Inspector component naming a level and a list of background texture strings. Each GetAction call
 * builds a LoadLevelAction from them, and the advanced label adds the level.
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Manipulate Game/Load Level")]
public class LoadLevelActionComponent : AgentActionComponent
{
	public string level = string.Empty;
	public string[] backgroundTextures = new string[0];
	
	public override AgentAction GetAction ()
	{
		return new LoadLevelAction(level,backgroundTextures);
	}
	
	public override string GetLabel (bool adv)
	{
		return "Load Level" + (adv ? " " + level : string.Empty);
	}
}
