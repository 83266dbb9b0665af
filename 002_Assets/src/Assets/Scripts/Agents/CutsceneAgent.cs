/// <summary>
/// An agent that only plays its part in cutscenes: it cannot be talked to.
/// </summary>
public class CutsceneAgent : Agent {
	/// <summary>
	/// Runs its actions; while it has actions to run, a cutscene is playing.
	/// </summary>
	public override bool Execute() {
		if(actionQueue.Count > 0)
			CameraController.get.cutscene = true;
		return base.Execute();
	}
}
