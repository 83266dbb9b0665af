/*
 * Keeps a prop object on a named locator of an agent's skeleton by copying the locator's world
 * position and rotation every LateUpdate. Init attaches it and, unless visible is set, turns off
 * every child renderer; ChangeLocator switches to another locator and attaches again.
 */
using UnityEngine;

[AddComponentMenu("Agents/Agent Prop")]
public class AgentProp : MonoBehaviour 
{
	public bool							visible = false;
	public	string						locator = "R_Hand_Loc";
	
	private Transform 					attachmentPoint;
	private Transform					_cachedTransform;
	
	//Instead of using transform.[..] a lot, use cachedTransform.[..]
	public Transform cachedTransform
	{
		get
		{
			if (!_cachedTransform) { _cachedTransform = transform; }
			return _cachedTransform;
		}
	}
	
	public void Init (Component agent)
	{
		Attach (agent);
		
		if (visible == false)
		{
			//Hide all renderers
			Renderer renderer;
			Component[] renderers = GetComponentsInChildren (typeof(Renderer));
			for (int i = 0; i < renderers.Length; i++) { renderer = renderers[i] as Renderer; renderer.enabled = false; }
		}
	}
	
	private void Attach (Component agent)
	{
		// Requires an AnimationController somewhere under the agent; the locator is looked up with
		// Transform.Find relative to that controller's transform.
		Transform boneSystem = (agent.GetComponentInChildren (typeof(AnimationController)) as AnimationController).transform;
		attachmentPoint = boneSystem.Find (locator);
		if (!attachmentPoint) 
		{ 
			Debug.LogError (string.Format ("Unable to find locator \"{0}\" on agent \"{1}\" for prop \"{2}\", disabeling prop", locator, boneSystem.parent.name, this.name)); 
			enabled = false; //Disable the prop's script so the LateUpdate isn't called
			return;
		} 
	}
	
	private void LateUpdate () 
	{
		// Null when Attach never ran or the locator was not found, so in that case the prop stays
		// where it is.
		if (attachmentPoint != null)
		{
			cachedTransform.position = attachmentPoint.position;
			cachedTransform.rotation = attachmentPoint.rotation;
		}
	}
	
	public void ChangeLocator (string locator, Component agent)
	{
		this.locator = locator;
		Attach (agent);
	}
}
