/*
 * Inspector component holding fog, ambient light, halo, flare and skybox settings. Each GetAction
 * call builds a FogAction from them, and the advanced label ends in "on" or "off".
 */
using UnityEngine;

[AddComponentMenu("Agents/Actions/Manipulate Game/Fog")]
public class FogActionComponent : AgentActionComponent
{
	public bool fog;
	public Color fogColor = Color.white;
	public FogMode fogMode = FogMode.Linear;
	public float fogDensity = 0.01f;
	public Color ambientLight = Color.grey;
	public float haloStrength = 0.5f;
	public float flareStrength = 0.5f;
	public Material skybox;

	public override AgentAction GetAction ()
	{
		return new FogAction(fog,fogColor,fogMode,fogDensity,ambientLight,haloStrength,flareStrength,skybox);
	}

	public override string GetLabel (bool adv)
	{
		return "Fog " + (adv ? (fog ? "on" : "off") : string.Empty);
	}
}
