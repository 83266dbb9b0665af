/*
 * Starts an animation on the agent in Init. If blend is set it cross-fades over blendTime;
 * otherwise it plays at once. When wait is set, the action stays unfinished until the animation's
 * length has passed. That length comes from an AnimationController under the agent's puppet. With
 * no puppet or no controller the length is zero, so a waiting action finishes on its first
 * Execute. The storage properties add the five settings to the base table under their field names.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Plays or blends an animation on the agent; when it waits, it ends once the animation has played.
/// </summary>
public class AnimationAction: AgentAction {
	public string animation = string.Empty;
	public bool loop = true;
	public bool wait = false;
	public bool blend = true;
	public float blendTime = 0.2f;
	/// <summary>
	/// Time.time at which the animation is over; Init sets it.
	/// </summary>
	protected float endTime = -1f;

	public AnimationAction() :this(string.Empty, true, false, true, 0.2f) {
	}

	public AnimationAction(string animation, bool loop, bool wait, bool blend, float blendTime):base() {
		this.animation = animation;
		this.loop = loop;
		this.wait = wait;
		this.blend = blend;
		this.blendTime = blendTime;
    }

	public override void Init(Agent agent) {
	    base.Init(agent);
		if(blend) {
			agent.BlendAnimation(animation, blendTime, loop);
		}
		else {
			agent.PlayAnimation(animation, loop);
		}
		
		AnimationController controller = agent.puppet != null ? agent.puppet.GetComponentInChildren(typeof(AnimationController)) as AnimationController : null;
		// Example: Init at Time.time 10 with a 1.5 s animation gives endTime 11.5.
		endTime = Time.time + (controller != null ? controller.GetAnimationLength(animation) : 0f);
		// Without wait the action is finished at once, while the animation keeps playing.
		isDone = !wait;
	}
	
	public override void Execute(Agent agent) {
		base.Execute(agent);
		if(Time.time >= endTime) {
			isDone = true;
		}
	}
	
	public override string ToString() {
	    return string.Format("AnimationAction: animation {0}, loop {1}, wait {2}, blend {3}, blendTime {4}", animation, loop, wait, blend, blendTime);
	}
		
	#region IStorable implementation
	public override System.Collections.Hashtable storageData {
			get {
				Hashtable data = base.storageData;
				data["animation"] = animation;
				data["loop"] = loop;
				data["wait"] = wait;
				data["blend"] = blend;
				data["blendTime"] = blendTime;
				return data;
			}

			set {
				base.storageData = value;
				// A missing bool or float key, or a value boxed as another type, makes its cast
				// throw.
				animation = (string)value["animation"];
				loop = (bool)value["loop"];
				wait = (bool)value["wait"];
				blend = (bool)value["blend"];
				blendTime = (float)value["blendTime"];
			}
		}

	public override System.Collections.Hashtable storageDataDefaults {
		get {
			Hashtable data = base.storageDataDefaults;
			data["animation"] = string.Empty;
			data["loop"] = true;
			data["wait"] = false;
			data["blend"] = true;
			data["blendTime"] = 0.2f;
			return data;	
		}
	}
	#endregion
}
