/*
 * First action of each state made by Timeline.AddState. It takes no time and sets the running
 * position to its stored start, and its gizmo asks the owning Timeline to draw the start pose.
 */
using UnityEngine;
using System;

public class TimelineInitComponent : TimelineComponent {
	// Act
	public Vector3 position = Vector3.zero;
	public bool forcePosition = true;
	
	// Use
	public float rotation = 0.0f;
	public bool forceRotation = false;
	public bool snapToRotation = false;
	
	public TimelineInitComponent() {}
	
	public override float GetExecutionTime(ref Vector3 position) {
		position = this.position;
		
		return 0.0f;
	}
	
	public override string GetLabel(bool adv) {
		if(adv) {
			return position.ToString();
		}
		else {
			return "Setup";
		}
	}
	
	public override void DrawGizmo(ref Vector3 position) {
		position = this.position;
		Timeline timeline = GetComponent(typeof(Timeline)) as Timeline;
		
		if(timeline != null) {
			timeline.DrawPreview(position, rotation, forcePosition, forceRotation);
		}
		else {
			Debug.LogError("This TimelineInitComponent isn't attached to a timeline, this shouldn't hapen");
		}
	}
	
	/// <summary>
	/// Wraps rotation into 0 to 2π radians; for example, 7.0 becomes about 0.717.
	/// </summary>
	protected override void OnValidate() {
		base.OnValidate();
		
		// Clamp rotation to 0-360
		rotation = Mathf.Repeat(rotation, (float) (2.0f * Math.PI));
	}
}
