/*
 * Plays an effect once, when the action is initialised; the only effect so far is START_ANIMATION,
 * which plays an animation on every GameObject carrying targetTag. NONE does nothing, and any
 * other value only logs a warning. Init does all the work, and Execute sets isDone on its first
 * call, so the effect is not repeated.
 */
using UnityEngine;

public class MiscAction : AgentAction {

    public enum Type {
        NONE,
        START_ANIMATION
    }

    public string targetTag = string.Empty;
    public string string1 = string.Empty;
    public Type type;

    public MiscAction() : this(Type.NONE, string.Empty, string.Empty) {
    }

    public MiscAction(Type type, string targetTag, string string1) {
        this.type = type;
        this.targetTag = targetTag;
        this.string1 = string1;
    }

    public override void Init(Agent agent) {
        base.Init(agent);
        
        // Starting from an empty array means an empty targetTag skips the tag search, and the loop
        // below then runs zero times.
        GameObject[] gameObjects = new GameObject[0];
        if (targetTag != string.Empty) {
            gameObjects = GameObject.FindGameObjectsWithTag(targetTag);
        }
        
        switch (type) {
            case Type.NONE:
                break;
            case Type.START_ANIMATION:
                // Play the animation on the gameObject.
                foreach (GameObject go in gameObjects) {
                    Animation anim = go.GetComponent<Animation>();
                    if (anim) {
                        // string1 names the clip to play; when it is empty, Animation.Play() with
                        // no name plays the component's default clip.
                        if (string1 != string.Empty) {
                            anim.Play(string1);
                        }
                        else {
                            anim.Play();
                        }
                    }
                    else {
                        // Tagged objects without an Animation component are logged and skipped, so
                        // the other objects still play.
                        Debug.LogWarning(string.Format("GameObject ({0}) didn't have an animation component", go.name));
                    }
                }
                break;
            default:
                Debug.LogWarning(string.Format("type ({0}) not implemented", type.ToString()));
                break;
        }
    }

    public override void Execute(Agent agent) {
        base.Execute(agent);
        // The action completes on the first Execute without waiting for the animation to finish.
        isDone = true;
    }

    public override void Done(Agent agent) {
        base.Done(agent);
    }

    public override string ToString () {
        return string.Format ("MiscAction: Type: {0}, Tag: {1}", type.ToString(), targetTag);
    }
}
