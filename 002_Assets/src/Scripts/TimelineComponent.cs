using UnityEngine;

/// <summary>
/// A step of an agent's timeline: one component of a TimelineState, on the agent's GameObject.
/// Its execution time and checks are cached until a timeline changes (SetAllDirty).
/// </summary>
public abstract class TimelineComponent : MonoBehaviour {
	private static int version = 0;
	private int cleanVersion = -1;
	
	[HideInInspector] public string state = string.Empty;
	[HideInInspector] public bool error = false;
	
	/// <summary>
	/// Whether a timeline changed since this component last worked out its time and errors.
	/// </summary>
	public bool isDirty {
		get { return cleanVersion != version; }
		set { cleanVersion = value ? -1 : version; }
	}
	
	/// <summary>
	/// Every timeline component must work out its time and errors again.
	/// </summary>
	public static void SetAllDirty() {
		version++;
	}
	
	/// <summary>
	/// How long the step takes; moves the position along to where the agent is after it.
	/// </summary>
	public abstract float GetExecutionTime(ref Vector3 position);
	
	public virtual string GetLabel(bool adv) {
		return GetType().Name;
	}
	
	public virtual void DrawGizmo(ref Vector3 position) {
		GetExecutionTime(ref position);
	}
	
	protected virtual void CheckForErrors(bool verbose = false) {
		error = false;
	}
	
	protected virtual void OnValidate() {
		SetAllDirty();
	}
	
	/// <summary>
	/// Called when the step is taken out of its state.
	/// </summary>
	public virtual void OnDeleted() {
		SetAllDirty();
	}
}
