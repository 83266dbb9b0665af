using UnityEngine;

/// <summary>
/// A character the player can look at, talk to and, when it does not belong to its time, expose
/// with a chrono attempt.
/// </summary>
public class GameConversationAgent : Agent
{
	/// <summary>
	/// This is the inspection entry shown when the player looks at this character.
	/// </summary>
	public InspectionID inspectionID;
	/// <summary>
	/// A chrono attempt on this character succeeds only when this is set.
	/// </summary>
	public bool isAnachronistic;
}
