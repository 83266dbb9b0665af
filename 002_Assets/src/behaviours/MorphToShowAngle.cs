/*
 * Camera behaviour that moves the camera from its pose at construction to a fixed position,
 * rotation and fov over a set number of seconds. The constructor records the controller's pose and
 * marks the behaviour as started, so DoInit never replaces that record. Each Execute maps elapsed
 * time through the EASE_IN_OUT response curve and cuts the camera to the blended pose.
 */
using UnityEngine;
using System.Collections;

public class MorphToShowAngle:CameraBehaviour,IStorable {
	private float start;
	private Vector3 position=Vector3.zero;
	private Quaternion rotation=Quaternion.identity;
	private float fov=47;
	private float time=1;
		
	
	public MorphToShowAngle(Vector3 position,Quaternion rotation,float fov,float time){
		this.position=position;
		this.rotation=rotation;
		this.fov=fov;
		this.time=time;
		startPosition=CameraController.get.position;
		startRotation=CameraController.get.rotation;
		startFov=CameraController.main.fieldOfView;
		// Because started is already true, the base DoInit, and with it Init, does not run for
		// this instance.
		started=true;
		// Execute measures elapsed time from this private start field, not from the base
		// startTime.
		start=Time.time;
		}
	
	protected override void Init(CameraController camera){
		Debug.Log(startPosition);
		base.Init(camera);
		}
	
	/// <summary>
	/// A local float named position shadows the field here, so the target vector is read as
	/// this.position.
	/// </summary>
	public override void Execute(CameraController camera){
		base.Execute(camera);
		//How long has it been?
		float elapsed=Time.time-start;
		//Calculate the interpolated position value
		float position=elapsed/time;
		//Clamp it to one
		if(position>=1)position=1;
		// Example: time 2 with 1 second elapsed gives 0.5 before the curve lookup. From 2 seconds
		// on, the input stays at 1, so the camera rests on the target pose.
		position=ResponseCurves.get[ResponseCurve.ID.EASE_IN_OUT][position];
		//Position
		Vector3 pos=new Vector3(
			Mathf.Lerp(startPosition.x,this.position.x,position),
			Mathf.Lerp(startPosition.y,this.position.y,position),
			Mathf.Lerp(startPosition.z,this.position.z,position)
			);
		//Rotation
		Quaternion rot=Quaternion.Slerp(startRotation,rotation,position);
		//Field of view
		float fov=Mathf.Lerp(startFov,this.fov,position);
		//Move camera
		CameraController.get.CutTo(pos,rot,fov);
		}
	#region IStorable implementation
	public override Hashtable storageData {
		get {
			Hashtable ht=base.storageData;
			ht["position"]=position;
			ht["rotation"]=rotation;
			ht["fov"]=fov;
			ht["time"]=time;
			return ht;
			}
		set {
			base.storageData=value;
			position=(Vector3)value["position"];
			rotation=(Quaternion)value["rotation"];
			fov=(float)value["fov"];
			time=(float)value["time"];
			}
		}
	public override Hashtable storageDataDefaults{
		get {
			Hashtable ht=base.storageDataDefaults;
			ht["position"]=Vector3.zero;
			ht["rotation"]=Quaternion.identity;
			ht["fov"]=47;
			ht["time"]=1f;
			return ht;
			}
		}
	#endregion
	}
