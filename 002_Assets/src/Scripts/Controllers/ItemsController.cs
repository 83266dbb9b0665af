using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class contains the list of inventory objects
/// Those represent gameplay items that the player can possess, it's meant for developers to add
/// new objects to the game and their icons.
/// This class is a singleton intended for editor use, and shouldn't be involed in runtime operations.
/// </summary>
public class ItemsController : MonoBehaviour {
	private static ItemsController instance = null;
	/// <summary>
	/// Loaded from Resources rather than found in the scene. Unlike InventoryController, it has no
	/// Init step.
	/// </summary>
	public static ItemsController get {
		get {
			if(instance == null) {
				instance = Resources.Load("Standard/EditMode/ItemsController", typeof ( ItemsController )) as ItemsController;
			}
			return instance;
		}
	}
	
	public InventoryObject[] inventoryItems = new InventoryObject[0];
	
	/// <summary>
	/// Returns the first entry of that type, or null.
	/// </summary>
	public InventoryObject GetInventoryObject( InventoryObjectType type ) {
		for( int i=0; i<inventoryItems.Length; i++ ) {
			if( inventoryItems[i].type == type ) {
				return inventoryItems[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first entry with that name, or null.
	/// </summary>
	public InventoryObject GetInventoryObject( string name ) {
		for( int i=0; i<inventoryItems.Length; i++ ) {
			if( inventoryItems[i].name == name ) { return inventoryItems[i]; }
		}
		
		return null;
	}
	
	/// <summary>
	/// Keeps list order and returns an empty array when no variable is set.
	/// </summary>
	public InventoryObject[] GetCurrentInventory(){
		List<InventoryObject> o = new List<InventoryObject> ();
		for( int i=0; i<inventoryItems.Length; i++ ) {
			bool has = InfoController.get.IsVariableSet( inventoryItems[i].variableName );
			
			if( has ) {
				o.Add( inventoryItems[i] );
			}
		}
		return o.ToArray();
	}
}
