/*
 * Each Execute orbits the target at ThirdPerson's distance, height and fov, turning
 * degreesPerSecond around the vertical axis since startTime; at 45, two seconds in gives 90
 * degrees.
 */
using UnityEngine;
using System.Collections;

/**
 *	Circles around a caught target, looking at it.
 */
public class ThirdPersonCaughtSpin:ThirdPerson {
	public float degreesPerSecond=45;
	public ThirdPersonCaughtSpin(){}
	public ThirdPersonCaughtSpin(Transform target):base(target){}
	public override void Execute(CameraController camera) {
		if(target!=null){
			float angle=(Time.time-startTime)*degreesPerSecond;
			Vector3 focus=target.position+Vector3.up*height*0.5f;
			Vector3 position=target.position+Quaternion.AngleAxis(angle,Vector3.up)*(-target.forward*distance)+Vector3.up*height;
			camera.CutTo(position,Quaternion.LookRotation(focus-position),fov);
			}
		}
	}
