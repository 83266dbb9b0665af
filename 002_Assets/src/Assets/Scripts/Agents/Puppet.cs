using UnityEngine;

/// <summary>
/// Marks the model of an agent, so that a click on it finds its agent.
/// </summary>
public class Puppet : MonoBehaviour {
	public Agent agent;
}
