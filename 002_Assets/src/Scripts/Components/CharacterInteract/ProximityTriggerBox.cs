using UnityEngine;

[AddComponentMenu("Wiring/Proximity Trigger Box")]
/// <summary>
/// A trigger box that fires it's efect only if the player is close enough or if clicked it will walk to close enough and then fire
/// </summary>
public class ProximityTriggerBox : TriggerBox {
    /// <summary>
    /// Radius to fire effect
    /// </summary>
    public float range = 1.5f;

    /// <summary>
    /// Makes this trigger box clickable only instead of area
    /// </summary>
    public void OnValidate() {
        // Runs on every inspector edit, so the trigger type is always forced back to CLICK.
        triggerType = AREA_TRIGGER_TYPE.CLICK;
    }

    /// <summary>
    /// Is the player within the proximity radus
    /// </summary>
    /// <value><c>true</c> if in range; otherwise, <c>false</c>.</value>
    public bool inRange {
        get {
            // Measured to the nearest point on the collider bounds, not to the centre. A large box
            // is in range when the player is near its edge.
            return (collider.ClosestPointOnBounds(Player.get.realPosition) - Player.get.realPosition).magnitude <= range;
        }
    }

    /// <summary>
    /// Gets the access point (best point where player should stand to fire this effect)
    /// </summary>
    /// <value>The access point.</value>
    protected Vector3 accessPoint {
        get {
            Vector3 dir = transform.TransformPoint(collider.center) - Player.get.realPosition;
            Vector3 closest = collider.ClosestPointOnBounds(Player.get.realPosition);
            // Steps back from the nearest bounds point by range, along the line from the player to
            // the collider centre. The result is roughly range units from the box, on the player's
            // side.
            return closest - dir.normalized * range;
        }
    }

    /// <summary>
    /// Clicks on this instance of proximity trigger box.
    /// </summary>
    /// <returns><c>true</c> if fire, <c>false</c> otherwise.</returns>
    public override bool Click () {
        if (canFire) {
            if (inRange) {
                Fire();
                return true;
            } else {
                // Clears earlier queued actions so the move runs next and Fire follows it. Fire
                // then runs without checking canFire or range again.
                Player.get.ClearQueue();
                Player.get.AddAction(new MoveAction(accessPoint));
				Player.get.AddAction(new CallbackAction(new Callback(Fire)));
                return true;
            }
        }
        return false;
    }
}
