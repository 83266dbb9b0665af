/*
 * Scene object the player can pick up. A click in range picks it up immediately. A click out of
 * range clears the player's action queue, queues a walk to an access point, then queues the pickup
 * as a callback. Picking up sets the "Inventory_" variable for this name and destroys the scene
 * object.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Wiring/Inventory Scene Item")]
public class InventorySceneItem : SceneItem {
	protected BoxCollider _cachedCollider;
	public float range = 1.5f;
	
	public new BoxCollider collider {
		get {
			if(_cachedCollider == null) {
				_cachedCollider = base.collider as BoxCollider;
			}
			return _cachedCollider;
		}
	}
	
	public bool inRange {
		get {
			// Distance is measured from the player to the nearest point on the collider's bounds,
			// not to its centre.
			return (collider.ClosestPointOnBounds(Player.get.realPosition) - Player.get.realPosition).magnitude <= range;
		}
	}
	
	/// <summary>
	/// Starts at the bounds point nearest the player and steps back `range` units along the
	/// player-to-centre direction. For a player 5 units from a surface with range 1.5, the target
	/// is about 1.5 units from the surface on the player's side.
	/// </summary>
	protected Vector3 accessPoint {
		get {
			Vector3 localOffset = transform.TransformPoint(collider.center) - Player.get.realPosition;
			Vector3 objectSurface = collider.ClosestPointOnBounds(Player.get.realPosition);
			return objectSurface - localOffset.normalized * range;
		}
	}
	
	/// <summary>
	/// Returns true when pickup happened or was queued. It returns false only when in range but
	/// `canBePickedUp` is false.
	/// </summary>
	public override bool Click() {
		if (inRange) {
			if (canBePickedUp) {
				DoClick();
				return true;
			}
		} else {
			Player.get.ClearQueue();
			Player.get.AddAction(new MoveAction(accessPoint));
			Player.get.AddAction(new CallbackAction(DoClick));
			return true;
		}
		return false;
	}
	
	protected void DoClick() {
		// Rechecked here because this may run later, after the queued walk.
		if(canBePickedUp) {
			InfoController.get.SetVariable("Inventory_" + name);
			DestroyItem();
		}
	}
}
