using UnityEngine;

/// <summary>
/// The agent the player controls. There is one at a time; it goes with the player from level to
/// level and is in whichever level is loaded.
/// </summary>
public class Player : Agent {
	public static Player instance = null;
	
	public static Player get {
		get { return instance; }
	}
	
	public override bool inScene {
		get { return true; }
	}
	
	protected virtual void Awake() {
		instance = this;
		Init();
	}
	
	/// <summary>
	/// Makes this agent the player of the loaded level and keeps it across level loads.
	/// </summary>
	public void Init() {
		if(System.Enum.IsDefined(typeof(Scene), Application.loadedLevelName)) {
			scene = (Scene)System.Enum.Parse(typeof(Scene), Application.loadedLevelName);
		}
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Walks to a point.
	/// </summary>
	public virtual void MoveTo(Vector3 point) {
		ClearQueue();
		AddAction(new MoveAction(point, MovementType.NORMAL));
	}
	
	/// <summary>
	/// Walks (or runs) to the agent of that name and talks to it.
	/// </summary>
	public void TalkTo(string agentName, bool run) {
		ClearQueue();
		AddAction(new StartConversationAction(agentName, run));
	}
}
