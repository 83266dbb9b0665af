/*
 * Camera behaviour that holds the camera at one fixed position, rotation and fov by cutting to it
 * on every Execute. Storage adds those three values to the base record.
 */
using UnityEngine;
using System.Collections;

/**
 *	Presents a single angle
 */
public class ShowAngle:CameraBehaviour,IStorable {
	/// <summary>
	/// This chain passes fov 0, which replaces the field initializer's 47 even though
	/// storageDataDefaults lists 47.
	/// </summary>
	public ShowAngle():this(Vector3.zero,Quaternion.identity,0){}
	private Vector3 position=Vector3.zero;
	private Quaternion rotation=Quaternion.identity;
	private float fov=47;
	
	public ShowAngle(Vector3 position,Quaternion rotation,float fov){
		this.position=position;
		this.rotation=rotation;
		this.fov=fov;
	}
	public override void Execute(CameraController camera) {
		base.Execute(camera);
		// No easing is applied; the pose DoInit records is not read here.
		CameraController.get.CutTo(position,rotation,fov);
		}
	
	#region IStorable implementation
	public override Hashtable storageData {
		get {
			Hashtable ht=base.storageData;
			ht["position"]=position;
			ht["rotation"]=rotation;
			ht["fov"]=fov;
			return ht;
			}
		set {
			base.storageData=value;
			position=(Vector3)value["position"];
			rotation=(Quaternion)value["rotation"];
			fov=(float)value["fov"];
			}
		}
	public override Hashtable storageDataDefaults{
		get {
			Hashtable ht=base.storageDataDefaults;
			ht["position"]=Vector3.zero;
			ht["rotation"]=Quaternion.identity;
			ht["fov"]=47;
			return ht;
			}
		}
	#endregion
	}
