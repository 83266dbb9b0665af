/*
 * Camera behaviour that places the camera between two designer-set handles according to where the
 * player stands. The constructor copies each handle's position, rotation and fov, plus an offset.
 * Each Execute passes the player's position and the two offset points to
 * Utilities.PointLinePosition and clamps the result to 0..1. It uses that value to blend position,
 * rotation and fov, eases the result in through the base class, then calls CutTo. Storage adds
 * both handles' values to the base record.
 */
using System.Collections;
using UnityEngine;
/**
 *	Interpolates the camera between two positions dependent on the players
 *	location inside a volume
 */
public class InterpolatePosition:CameraBehaviour,IStorable {
	protected Vector3 position1=Vector3.zero;
	protected Vector3 position2=Vector3.zero;
	protected Quaternion rotation1=Quaternion.identity;
	protected Quaternion rotation2=Quaternion.identity;
	protected float fov1=47;
	protected float fov2=47;
	protected Vector3 offset1=Vector3.zero;
	protected Vector3 offset2=Vector3.zero;
	/// <summary>
	/// Leaves every field at its default; the storageData setter can fill them in afterwards.
	/// </summary>
	public InterpolatePosition(){}
	/**
	 *	Initializes the interpolation between the two provided camera handles
	 */ 
	public InterpolatePosition(CameraAreaHandle camera1, CameraAreaHandle camera2):this(camera1,Vector3.zero,camera2,Vector3.zero){}
	public InterpolatePosition(CameraAreaHandle camera1, CameraAreaHandle camera2,float lerpTime):this(camera1,Vector3.zero,camera2,Vector3.zero,lerpTime){}
	/// <summary>
	/// Constructors without a duration pass zero, so EaseIntoPosition returns at once and there is
	/// no blend.
	/// </summary>
	public InterpolatePosition(CameraAreaHandle camera1, Vector3 offset1, CameraAreaHandle camera2, Vector3 offset2):this(camera1,offset1,camera2,offset2,0){}
	/**
	 *	Initializes the interpolation with the provided positions & rotations and the
	 *	lerp duration
	 */
	public InterpolatePosition(
		CameraAreaHandle camera1, Vector3 offset1, 
		CameraAreaHandle camera2, Vector3 offset2, 
		float lerpTime
		) {
		// If either handle is null, every field keeps its default: zero positions, identity
		// rotations, fov 47 and lerpTime 0.
		if(camera1!=null&&camera2!=null){
			// Positions and rotations are struct copies taken now, so moving a handle later does
			// not change this instance.
			this.position1=camera1.transform.position;
			this.rotation1=camera1.transform.rotation;
			fov1=camera1.fov;
			this.offset1=offset1;
			this.position2=camera2.transform.position;
			this.rotation2=camera2.transform.rotation;
			fov2=camera2.fov;
			this.offset2=offset2;
			// This duration controls how long EaseIntoPosition blends from the camera's pose at
			// first execution.
			this.lerpTime=lerpTime;
		}
		}	
	/**
	 *	Determines the location of the player inside this camera area
	 */
	public override void Execute(CameraController camera) {
		base.Execute(camera);
		//Execute the interpolation which provides a value 0<pos<1
		if (Player.get!=null){
			// The offsets move only the reference points used to measure the player, not the
			// camera positions blended below. Clamping keeps the camera between the handles when
			// the player is beyond either end. Example: a value of 0.25 with fov1 40 and fov2 60
			// gives fov 45, with the position a quarter of the way from handle 1 to handle 2.
			float pos=Mathf.Clamp01(Utilities.PointLinePosition(Player.get.position,position1+offset1,position2+offset2));
			//Position
			Vector3 position=new Vector3(
				Mathf.Lerp(position1.x,position2.x,pos),
				Mathf.Lerp(position1.y,position2.y,pos),
				Mathf.Lerp(position1.z,position2.z,pos)
				);
			//Rotation
			Quaternion rotation=Quaternion.Lerp(rotation1,rotation2,pos);
			//Field of view
			float fov=Mathf.Lerp(fov1,fov2,pos);
			//Calculate ease in
			EaseIntoPosition(ref position,ref rotation,ref fov);
			//Move camera
			CameraController.get.CutTo(position,rotation,fov);
			}
		}
	#region IStorable implementation
	public override Hashtable storageData {
		get {
			Hashtable ht=base.storageData;
			ht["position1"]=position1;
			ht["position2"]=position2;
			ht["rotation1"]=rotation1;
			ht["rotation2"]=rotation2;
			ht["fov1"]=fov1;
			ht["fov2"]=fov2;
			ht["offset1"]=offset1;
			ht["offset2"]=offset2;
			return ht;
			}
		set {
			// The base setter runs first, so the shared timing fields are restored before this
			// class's keys. Each key read here must be present with the matching type for the
			// casts to succeed.
			base.storageData=value;
			position1=(Vector3)value["position1"];
			position2=(Vector3)value["position2"];
			rotation1=(Quaternion)value["rotation1"];
			rotation2=(Quaternion)value["rotation2"];
			fov1=(float)value["fov1"];
			fov2=(float)value["fov2"];
			offset1=(Vector3)value["offset1"];
			offset2=(Vector3)value["offset2"];
			}
		}
	public override Hashtable storageDataDefaults{
		get {
			Hashtable ht=base.storageDataDefaults;
			ht["position1"]=Vector3.zero;
			ht["position2"]=Vector3.zero;
			ht["rotation1"]=Quaternion.identity;
			ht["rotation2"]=Quaternion.identity;
			ht["fov1"]=47;
			ht["fov2"]=47;
			ht["offset1"]=Vector3.zero;
			ht["offset2"]=Vector3.zero;
			return ht;
			}
		}
	#endregion
	}
