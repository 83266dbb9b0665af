using UnityEngine;
using System.Collections;

/// <summary>
/// Walks the agent along a nav mesh path to target. It is done within 0.08 units of target, or on
/// the next tick after an abort.
/// </summary>
public class MoveAction : AgentAction {
	
	public Vector3 target;
	public MovementType movementType;
	public bool ignorePathfinding;
	public float customSpeed;
	public string customAnimation = string.Empty;
	
	bool abort;
	
	private OffMeshLinkData currentOffMeshLink = new OffMeshLinkData();
	
	/// <summary>
	/// Are agent currently traversing a off mesh link
	/// </summary>
	/// <value><c>true</c> if traversing off mesh link; otherwise, <c>false</c>.</value>
	private bool traversingOffMeshLink;
		
	/// <summary>
	/// Time needed to traverse the current off mesh link
	/// </summary>
	private float currentTotalOffMeshLinkTraversalTime;
		
	/// <summary>
	/// When was off mesh link traversal started 
	/// </summary>
	/// <value>The traversal start time.</value>
	float traversalStartTime;
	
	bool initted = false;
	
	public MoveAction() : this(Vector3.zero) {
		
	}
	public MoveAction(Vector3 target) : this(target, MovementType.NORMAL) {
		
	}
	public MoveAction(Vector3 target, MovementType movementType) : this(target, movementType, false, 0f, string.Empty){
		
	}
	public MoveAction(Vector3 target, MovementType movementType, bool ignorePathfinding, float customSpeed, string customAnimation) {
		this.target = target;
		this.movementType = movementType;
		this.ignorePathfinding = ignorePathfinding;
		this.customSpeed = customSpeed;
		this.customAnimation = customAnimation;
	}
	
	public override void Init(Agent agent) {
		base.Init(agent);
		
		NavMeshPath path = new NavMeshPath();
		
		// Do not try calculating a new path for players, player controller in options will do that
		bool playerMove = agent is Player;
		
		// Do not try to move objects that are not enabled'
		// If player is asked to move, ingore error checks and let it do it
		if(!agent.enabled || agent.navAgent == null || !agent.navAgent.enabled || (!playerMove && agent.scene.ToString() != Application.loadedLevelName)) {
			abort = true;
		}
		
		
		if(!abort) {
			// CalculatePath will only work on an enabled NavMeshAgent	
			try {
				agent.navAgent.CalculatePath(target, path);
			} catch(System.Exception e) {
				Debug.LogWarning(e);
				abort = true;
			}
			
			// Moves target onto the last path corner so that the arrival check in Execute measures
			// against a point the agent can reach.
			if(path.corners.Length > 0) {
				target = path.corners[path.corners.Length-1];
			}
			
			// Distance covered in one frame. For example, speed 4 at deltaTime 0.02 gives 0.08.
			float speed = GetSpeed(agent) * Time.deltaTime;
			float destinationDistance = 0;
			// Sums the segment lengths. With fewer than two corners the sum stays 0, so no walk
			// animation is queued.
			if(path.corners.Length > 0) {
				for(int i = 0;i<path.corners.Length-1;i++) {
					destinationDistance += (Vector3.Distance(path.corners[i], path.corners[i+1]));
				}
			}
			
			if(destinationDistance > speed) {
				agent.AddAction(new AnimationAction(GetAnimationName(agent), true, false, true, 0.2f), true);	
			}
			
			if (path.status == NavMeshPathStatus.PathInvalid) {
				Debug.LogWarning("Path for " + agent.name + " towards " + target + " is invalid!");
				abort = true;
			}
			else {
				agent.MoveTowards(target, movementType, customSpeed, customAnimation);
			}
		}
		
		initted = true;
	}
	
	public override void Execute(Agent agent) {
		
		// The tick that runs Init returns before any arrival or link handling.
		if(!initted) {
			Init(agent);
			return;
		}
		
		base.Execute(agent);
	
		// take care of off mesh links if there are any
		// Off-mesh-link jumps are disabled in the villages
		if(Application.loadedLevelName != "Village" && Application.loadedLevelName != "Village_ChiefsHut" && !abort) {
			NavMeshAgent nma = agent.navAgent;
			if(nma.isOnOffMeshLink) {
				// start of traversal of link
				if ( !traversingOffMeshLink ) {
					currentOffMeshLink = nma.currentOffMeshLinkData;
					float dst = Vector3.Distance( currentOffMeshLink.startPos, currentOffMeshLink.endPos );
					// Time to cross the link at the agent's speed. For example, a 3-unit link at
					// speed 6 takes 0.5 s.
					currentTotalOffMeshLinkTraversalTime = dst / nma.speed;
					traversalStartTime = Time.time;
					traversingOffMeshLink = true; 
				}
				float currentTraversalTime = Time.time-traversalStartTime;
				float normalizedTime = currentTraversalTime / currentTotalOffMeshLinkTraversalTime;
				Vector3 newPos = Vector3.Lerp( currentOffMeshLink.startPos, currentOffMeshLink.endPos, (currentTraversalTime/currentTotalOffMeshLinkTraversalTime));
				// Adds a jump arc: 0 at both ends, peaking at 0.5 units when normalizedTime is
				// 0.5.
				newPos.y += 0.5f * Mathf.Sin(Mathf.PI * normalizedTime);
				agent.LookAt(currentOffMeshLink.endPos);
				nma.gameObject.transform.position = newPos;
				
				// off mesh link traversal complete
				if (normalizedTime >= 1f) {
					traversingOffMeshLink = true;
					nma.CompleteOffMeshLink ();
					nma.Resume();
				}
				// Returns while on the link so the arrival check never runs mid-jump.
				return;
			} else {
				// no longer on link
				traversingOffMeshLink = false;
			}
		}
		
		float distance = 0f;
		if(agent.navAgent != null) {
			distance = Vector3.Distance(agent.navAgent.gameObject.transform.position, target); 
		}
		
		// 0.08 is the arrival tolerance. An aborted move ends here too, whatever the distance.
		if(distance <= 0.08f || abort)
		{
			isDone = true;
		}
	}

    public override void Done(Agent agent) {
        base.Done(agent);
		// update agent animation
        if(!abort) {
			agent.BlendAnimation("Idle", 0.2f, true);
			agent.navAgent.Stop();
			if(agent is Player) {
				AudioController.get.StopSound ("_PlayerMoveSound");
			}
		}
    }
	
	public override string ToString ()
	{
		return string.Format ("MoveAction: target {0}, movementType {1}, ignorePathfinding {2}, customSpeed {3}, customAnimation {4}", target, movementType, ignorePathfinding, customSpeed, customAnimation);
	}
	
	float GetSpeed(Agent agent) {
		// CUSTOM uses customSpeed. Every other type reads the template's speed table.
		return movementType == MovementType.CUSTOM ? customSpeed : agent.template.movement.speed[movementType];
	}
	
	string GetAnimationName(Agent agent) {
		switch(movementType) {
			case MovementType.NORMAL:
			case MovementType.FAST:
				return agent.template.movement.animation[movementType];
			case MovementType.CUSTOM:
				return customAnimation;
			// Unhandled types log an error and fall back to the NORMAL animation.
			default:
				Debug.LogError(string.Format("MovementType {0} not handled", movementType));
				return agent.template.movement.animation[MovementType.NORMAL];
		}
	}

	public override string storageID {
		get {
			return GetType().ToString();
		}
	}
	
	public override Hashtable storageData {
		get {
			// Keys written here must match the keys read back in the setter.
			Hashtable returnHash = base.storageData;
			returnHash["target"] = target;
			returnHash["movementType"] = movementType;
			returnHash["ignorePathfinding"] = ignorePathfinding;
			returnHash["customSpeed"] = customSpeed;
			returnHash["customAnimation"] = customAnimation;
			return returnHash;
		}
		set {
			// Each key must be present with the exact boxed type. A missing value-type entry makes
			// its cast throw.
			base.storageData = value;
			target = (Vector3)value["target"];
			movementType = (MovementType)value["movementType"];
			ignorePathfinding = (bool)value["ignorePathfinding"];
			customSpeed = (float)value["customSpeed"];
			customAnimation = (string)value["customAnimation"];
		}
	}
	
	public override Hashtable storageDataDefaults {
		get {
			Hashtable returnHash = base.storageDataDefaults;
			returnHash["target"] = Vector3.zero;
			returnHash["speedType"] = MovementType.NORMAL;
			returnHash["ignorePathfinding"] = false;
			returnHash["customSpeed"] = 0f;
			returnHash["customAnimation"] = string.Empty;
			return returnHash;
		}
	}
}
