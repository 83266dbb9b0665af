/*
 * Inventory entry whose count is a float variable named by `variableName`, rounded to the nearest
 * integer.
 */
using UnityEngine;

[System.Serializable]
public class InventoryObject {
	public InventoryObjectType type;
	public Texture2D icon;
	public string name = "";
	public string variableName = "";
	
	public int count {
		get {
			return Mathf.RoundToInt (InfoController.get.GetVariable<float> (variableName));
		}
	}
}
