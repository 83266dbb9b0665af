/*
 * Camera behaviour that, while a player exists, passes the player's position to the controller's
 * CutToSpherical on each Execute and sets the field of view to a fixed value. That fov is also
 * added to the stored Hashtable.
 */
using UnityEngine;
using System.Collections;

/**
 *	Lets the camera track freely around the player while keeping the distance
 *	it currently has.
 */
public class FreeTracking:CameraBehaviour,IStorable {
	public FreeTracking():this(47){}
	private float fov=47;
	public FreeTracking(float fov) {
		// The parameterless constructor chains here with 47, matching the value in
		// storageDataDefaults.
		this.fov=fov;
		}
	public override void Execute(CameraController camera) {
		base.Execute(camera);
		if(Player.get!=null){
			camera.CutToSpherical(Player.get.position);
			camera.fieldOfView=fov;
			}
		}
	#region IStorable implementation
	public override Hashtable storageData {
		get {
			Hashtable ht=base.storageData;
			ht["fov"]=fov;
			return ht;
			}
		set {
			base.storageData=value;
			fov=(float)value["fov"];
			}
		}
	public override Hashtable storageDataDefaults{
		get {
			Hashtable ht=base.storageDataDefaults;
			ht["fov"]=47;
			return ht;
			}
		}
	#endregion
	}
