/*
 * A move action for the sneaking game. Its constructors chain down to one that sets every movement
 * field. When the action finishes, it plays a sneak idle animation, halts the navigation agent
 * and, for the player, stops the movement sound.
 */
using UnityEngine;

// MoveAction based on MoveAction
public class SneakingMoveAction : MoveAction {

    public SneakingMoveAction() : this(Vector3.zero) {
    }
    
    public SneakingMoveAction(Vector3 target) : this(target, MovementType.NORMAL) {
    }
    
    /// <summary>
    /// Pathfinding stays on, the custom speed is 0 and the custom animation name is empty.
    /// </summary>
    public SneakingMoveAction(Vector3 target, MovementType movementType) : this(target, movementType, false, 0f, string.Empty) {
    }
    
    public SneakingMoveAction(Vector3 target, MovementType movementType, bool ignorePathfinding, float customSpeed, string customAnimation) {
        this.target = target;
        this.movementType = movementType;
        this.ignorePathfinding = ignorePathfinding;
        this.customSpeed = customSpeed;
        this.customAnimation = customAnimation;
    }

    /// <summary>
    /// The idle animation is queued with this action passed alongside it before the nav agent
    /// stops; the sound is stopped only when the agent is a Player.
    /// </summary>
    public override void Done(Agent agent) {
        agent.AddAction(new AnimationAction("SneakIdle", true, false, true, 0.2f), this);
        agent.navAgent.Stop();
        if (agent is Player) {
            AudioController.get.StopSound("_PlayerMoveSound");
        }
    }

    public override string ToString() {
        return string.Format("SneakingMoveAction: target {0}, movementType {1}, ignorePathfinding {2}, customSpeed {3}, customAnimation {4}", target, movementType, ignorePathfinding, customSpeed, customAnimation); 
    }
}
