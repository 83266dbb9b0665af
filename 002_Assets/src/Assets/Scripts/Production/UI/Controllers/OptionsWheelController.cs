/*
 * Animates an options wheel. Hovering rocks it 35 degrees about z, and RotateWheel turns it 80
 * degrees either way or back to the angle captured in Awake. Pressing it toggles the HUD options
 * panel. Both animations share one tween field, so an unfinished tween blocks new hover rocks,
 * while RotateWheel aborts it.
 */
using UnityEngine;

public class OptionsWheelController : MonoBehaviour {

    public enum Direction
    {
        ClockWise,
        CounterClockwise,
        ToDefault
    }

	TweenState tween;
	bool _prevHoverEvent = false;
	Vector3 defaultRotation;

	void Awake()
	{
		defaultRotation = this.transform.localRotation.eulerAngles;
	}

	void OnHover(bool isOver) {
		// The new hover state is stored before the busy check, so a hover skipped while a tween
		// runs still counts as seen.
		if ( isOver == _prevHoverEvent ) {
			return;
		}
		_prevHoverEvent = isOver;
		if(tween != null && tween.Complete() == false) {
			return;
		} 
		if(isOver == false) {
			return;
		}
		Vector3 startRot = this.transform.localRotation.eulerAngles;
		tween = Tweening.Tween(this, 
						   0.4f, 
						   Tweening.Type.CubicEaseInOut, 
						   delegate(TweenState t){
						       this.transform.localRotation = Quaternion.Euler( startRot + new Vector3(0,0,t.FromTo(0, 35)));
						   }, 
						   new TweenConfig() { repeat = 1, yoyo = true });
	}
	public void RotateWheel(Direction direction, float duration)
	{
		if(tween != null)
			tween.Abort();
        // eulerAngles gives z in the 0 to 360 range, so from 350 ClockWise targets 430, which
        // Euler treats as 70.
        var start = this.transform.localRotation.eulerAngles.z;
		float target = 0;
        switch(direction)
        {
            case Direction.ClockWise:
				target = start+80;
                break;
            case Direction.CounterClockwise:
				target = start - 80;
                break;
            case Direction.ToDefault:
				target = defaultRotation.z;
                break;
        }

		Vector3 startRotation = this.transform.localRotation.eulerAngles;
		tween = Tweening.Tween(this, 
						   duration, 
						   Tweening.Type.Linear, 
						   delegate(TweenState t){
								this.transform.localRotation = Quaternion.Euler(startRotation.x, startRotation.y,t.FromTo(start, target));
							}, null);

    }

    void OnPress(bool isDown)
    {
        if(isDown)
        {
	       HUDController.singleton.optionsPanel.Toggle();
        }
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
