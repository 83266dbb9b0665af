/*
 * Inventory item using the "Inventory" prefix. Its id is the code name, its preview falls back to
 * the small image, and its description comes from the string table.
 */
using UnityEngine;

using Dialogue;
[System.Serializable]
public class InventoryItem : BaseItem, IPreviewable {
	protected override string classifierID { get { return "Inventory"; } }
	
	public Texture2D _largeImage;
	
	public string id { get { return codeName; } }
	
	public Texture2D previewImage {
		get { return _largeImage != null ? _largeImage : image; } 
		set { _largeImage = value; }
	}
	
	/// <summary>
	/// Looks up code name plus "_Description", e.g. "Inventory_Key_Description".
	/// </summary>
	public string description { get { return Local.STR[codeName + "_Description"]; } }
}
