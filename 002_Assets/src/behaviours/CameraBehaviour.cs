/*
 * Base class for camera behaviours run by a CameraController. Each DoExecute call runs Execute.
 * The first call also records the camera's position, rotation, field of view and the current time,
 * then runs Init. Subclasses override Init, Execute and Done, and can call EaseIntoPosition to
 * blend from that recorded pose toward their own target over lerpTime seconds. The IStorable
 * members turn this state into a Hashtable keyed by field name.
 */
using System.Collections;
using UnityEngine;
/**
*	Camera base behaviour
*/
public class CameraBehaviour:IStorable {
    protected bool started=false;
	public float startTime=0;
	protected float lerpTime;
	protected Vector3 startPosition=Vector3.zero;
	protected Quaternion startRotation=Quaternion.identity;
	protected float startFov=47;
	/**
	 *	Initializes this behaviour
	 */
	protected void DoInit(CameraController camera) {
	    // Setting started first means later DoExecute calls skip this step, and a behaviour
	    // restored with started true keeps its stored pose.
	    started = true;
		startPosition=camera.position;
		startRotation=camera.rotation;
		startFov=camera.fieldOfView;
		startTime=Time.time;
		Init(camera);
	    }
	
	/**
	 *	Override this to add functionality
	 */
	protected virtual void Init(CameraController camera) {
	    }
	
	/**
	 *	Executes this behaviour
	 */
    public void DoExecute(CameraController camera) {
	    //Do initialization
	    if (!started) {
	        DoInit(camera);
	    	}
	    Execute(camera);
	    }
	
	/**
	 *	Override this to add functionality
	 */
	public virtual void Execute(CameraController camera) {
	    }
		
	/**
	 *	Override this to add functionality
	 */
	public virtual void Done(CameraController camera) {
	    }
	
	/**
	 *	Eases from where the camera was when this behaviour started to the given
	 *	position, rotation and field of view over lerpTime
	 */
	protected void EaseIntoPosition(ref Vector3 position, ref Quaternion rotation, ref float fov) {
		// A zero or negative duration leaves the target values unchanged, which also avoids
		// dividing by zero below.
		if(lerpTime<=0)
			return;
		// Example: lerpTime 2 with 0.5 seconds elapsed gives a ratio of 0.25, which SmoothStep
		// turns into about 0.156; from 2 seconds on the ratio is clamped, so t stays at 1 and the
		// target is used as is.
		float t=Mathf.SmoothStep(0,1,(Time.time-startTime)/lerpTime);
		position=Vector3.Lerp(startPosition,position,t);
		rotation=Quaternion.Slerp(startRotation,rotation,t);
		fov=Mathf.Lerp(startFov,fov,t);
		}
	#region IStorable implementation
	public string storageID {
		get {
			// The runtime type name is used, so each subclass stores under its own name.
			return GetType().ToString();
			}
		}
	public virtual Hashtable storageData {
		get {
			Hashtable ht=new Hashtable();
			ht["started"]=started;
			
			ht["startPosition"]=startPosition;
			ht["startRotation"]=startRotation;
			ht["startFov"]=startFov;
			// Only elapsed time is saved, not the absolute start time.
			if(started)
				ht["timeElapsed"]=Time.time-startTime;
			ht["lerpTime"]=lerpTime;
			return ht;
			}
		set {
			started=(bool)value["started"];
			startPosition=(Vector3)value["startPosition"];
			startRotation=(Quaternion)value["startRotation"];
			startFov=(float)value["startFov"];
			// startTime is rebuilt as now minus the saved elapsed time, so a loaded behaviour
			// resumes its blend at the same point.
			if(started)
				startTime=Time.time-(float)value["timeElapsed"];
			lerpTime=(float)value["lerpTime"];
			}
		}
	public virtual Hashtable storageDataDefaults{
		get {
			Hashtable ht=new Hashtable();
			ht["started"]=false;
			ht["startPosition"]=Vector3.zero;
			ht["startRotation"]=Quaternion.identity;
			ht["startFov"]=47;
			ht["lerpTime"]=0;
			return ht;
			}
		}
	#endregion
	}
