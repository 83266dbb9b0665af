using UnityEngine;

/**
 *	Camera area handle is the object that can be moved around during design to alter
 *	the position of the camera within a camera area
 */
[ExecuteInEditMode]
[AddComponentMenu("Camera/Area/Camera Area Handle")]
public class CameraAreaHandle:MonoBehaviour {
	/**
	 *	Access to the camera area this handle belongs to
	 */
	public CameraArea area;
	/**
	 *	Fov assigned to this handle
	 */
	public float fov=47;
	/**
	 *	Offset from our original position
	 */
	public Vector3 offset=Vector3.zero;
	/**
	 *	Should the mesh be locked to their stored rotation and position or 
	 *	should they automatically update if we change their transform
	 *	properties
	 */
	public bool locked=true;
	/// <summary>
	/// The stored pose is a public field, so it is serialized even though it is hidden from the
	/// inspector.
	/// </summary>
	[HideInInspector]
	public Vector3 position=Vector3.zero;
	[HideInInspector]
	public Quaternion rotation=Quaternion.identity;
	/**
	 *	When we add the handle to our area we set some initial values
	 */
	public void Init(Vector3 position, Quaternion rotation, CameraArea area){
		this.area=area;
		// Setting both the transform and the stored value stops a locked handle from snapping back
		// in Update.
		this.position=transform.position=position;
		this.rotation=transform.rotation=rotation;
		}
	/**
	 *	We don't need to do anything if we're running outside the editor, so we disable
	 *	the script
	 */
	void Awake(){
		// Update only serves editing, so the component is switched off in builds.
		if(!Application.isEditor){
			enabled=false;
			}
		}
	/**
	 *	Fix the position and rotation
	 */
	void Update(){
		// With ExecuteInEditMode this runs while editing. A locked handle is pinned to its stored
		// pose; an unlocked one saves wherever it is dragged.
		if(locked){
			transform.position=position;
			transform.rotation=rotation;
		}else{
			position=transform.position;
			rotation=transform.rotation;
			}
		}
	/**
	 * Snap handle to view
	 */
	[ContextMenu("Snap handle to view")]
	protected void SnapToView(){
		// The stored pose is updated too, so a locked handle does not revert on the next Update.
		transform.position=position=CameraController.sceneCamera.transform.position;
		transform.rotation=rotation=CameraController.sceneCamera.transform.rotation;
		}
	}
