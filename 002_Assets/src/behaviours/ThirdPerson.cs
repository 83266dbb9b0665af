/*
 * Each Execute cuts the camera behind the target along its facing, raised by height, aimed at half
 * that height above it.
 */
using UnityEngine;
using System.Collections;

/**
 *	Follows a target from behind and above, looking at it.
 */
public class ThirdPerson:CameraBehaviour {
	protected Transform target;
	public float distance=4;
	public float height=2;
	public float fov=47;
	public ThirdPerson():this(Player.get.puppet){}
	public ThirdPerson(Transform target) {
		this.target=target;
		}
	public override void Execute(CameraController camera) {
		base.Execute(camera);
		if(target!=null){
			Vector3 focus=target.position+Vector3.up*height*0.5f;
			// With the defaults, this is 4 units behind and 2 up, looking at a point 1 above the
			// target.
			Vector3 position=target.position-target.forward*distance+Vector3.up*height;
			camera.CutTo(position,Quaternion.LookRotation(focus-position),fov);
			}
		}
	}
