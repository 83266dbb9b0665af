/*
 * Collects the color of every child material that has a _Color property at Start, tints all of
 * them when the mouse enters, and restores the saved colors when it leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighlightOnMouseOver : MonoBehaviour
{
	public Color highlightColor = new Color(1f,1f,1f,1f);
	public Vector3 modifier = new Vector3(2f,2f,2f);

	private Dictionary<Material, Color> materials = new Dictionary<Material, Color>();

	void Start()
	{
		Renderer renderer;
		foreach(Component component in GetComponentsInChildren(typeof(Renderer), true))
		{
			renderer = (Renderer) component;
			foreach(Material material in renderer.materials)
			{
				if(material && material.HasProperty("_Color"))
				{
					materials.Add(material, material.color);
				}
			}
		}
	}

	void OnMouseEnter()
	{
		foreach(Material material in materials.Keys)
		{
			// Each channel of highlightColor is scaled by the matching component of modifier, so
			// the default of 2 doubles the color; alpha is kept unscaled.
			material.color =	new Color(	highlightColor.r * modifier.x, 
											highlightColor.g * modifier.y, 
											highlightColor.b * modifier.z, 
											highlightColor.a);
		}
	}

	void OnMouseExit()
	{
		foreach(KeyValuePair<Material, Color> pair in materials)
		{
			pair.Key.color = pair.Value;
		}
	}
}
