/// <summary>
/// An agent that only plays its part in cutscenes: it cannot be talked to.
/// </summary>
public class CutsceneAgent : Agent {
}
