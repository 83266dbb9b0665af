/*
 * Singleton that is loaded from a Resources asset on first access and initialised once, which
 * clears the current selection.
 */
using UnityEngine;
using System.Xml.Serialization;

public class InventoryController : ItemController<InventoryItem> {
	private static InventoryController instance = null;
	public static InventoryController get {
		get {
			if(instance == null) {
				instance = Resources.Load("Standard/EditMode/InventoryController", typeof ( InventoryController )) as InventoryController;
				instance.Init();
			}
			return instance;
		}
	}
	
	protected override void Init () {
		base.Init ();
	}
}
