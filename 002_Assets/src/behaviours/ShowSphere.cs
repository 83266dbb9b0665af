using UnityEngine;
using System.Collections;

/**
 *	Shows an encapsulating sphere, adjusting the distance dynamically. The sphere is given by a delegate
 *	which means it can vary over time with each frame executed
 */
public class ShowSphere:CameraBehaviour {
	/**
	 *	Delegate for access to the sphere
	 */
	public delegate Sphere GetEncapsulatingSphere();
	/**
	 *	Callback to the sphere
	 */
	private GetEncapsulatingSphere getEncapsulatingSphere;
	/**
	 *	Initializes the camera with a GetEncapsulatingSphere
	 */
	public ShowSphere(GetEncapsulatingSphere getEncapsulatingSphere) {
		// The delegate is kept rather than a sphere, so the target can move or resize while the
		// behaviour runs.
		this.getEncapsulatingSphere=getEncapsulatingSphere;
		}
	public override void Execute(CameraController camera) {
		base.Execute(camera);
		//Get the sphere that encapsulates whatever thing we want to show
		if(getEncapsulatingSphere!=null){
			// The sphere fits the view at a distance of radius / |sin(fov/2)|. With radius 1 and
			// fov 60, sin 30° is 0.5, so the distance is 2. A null delegate leaves the camera
			// untouched.
			Sphere sphere=getEncapsulatingSphere();
			//Calculate distance
			float distance=sphere.radius/Mathf.Abs(Mathf.Sin(CameraController.get.fieldOfView*Mathf.Deg2Rad/2));
			//Set distance with the camera controller
			CameraController.get.distance=distance;
			//Place the center of the plane in the center of the screen
			camera.CutToSpherical(sphere.center);
			}
		}
	#region IStorable implementation
	public override Hashtable storageData {
		get {
			Hashtable ht=base.storageData;
			// A delegate cannot be stored, so only an error is logged and the base data is still
			// returned.
			Debug.LogError(string.Format("This camera behaviour doesnt support storing!"));
			return ht;
			}
		set {
			base.storageData=value;
			Debug.LogError(string.Format("This camera behaviour doesnt support storing!"));
			}
		}
	#endregion
	}
