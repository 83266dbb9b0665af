using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Camera/Area/Camera Area")]
public class CameraArea:MonoBehaviour{
	public enum PreviewMode{
		NONE,FLOAT,POSITION
		}
	/**
	 *	Information aboute neighbored areas
	 */
	[System.Serializable]
	public class Neighbor{
		/**
		 *	Neighbor
		 */
		public CameraArea area;
		/**
		 *	Interpolation duration which occurs when switching between the areas in
		 *	seconds, defaults to two
		 */
		public float lerpTime=2;
		}
	/**
	 *	Neighborhood tells us what areas are adjacent to this area and handles switching
	 *	between the areas
	 */
	public Neighbor[] neighbors=new Neighbor[0];
	/**
	 *	Camera 1 handle holds position, rotation and fov for the first camera
	 */
	public CameraAreaHandle camera1;
	/**
	 *	Camera two holds position, rotation and fov for the second camera
	 */
	public CameraAreaHandle camera2;
	/**
	 *	Last area the player entered
	 */
	public static CameraArea lastAreaEntered=null;
	/**
	 *	Collection of currently entered areas
	 */
	public static List<CameraArea> enteredAreas=new List<CameraArea>();
	//Cached Collider
	private Collider cachedCollider;
	/**
	 *	Returns the Collider in editor mode as otherwise cachedCollider wont work as we 
	 *  need to adjust the BoxCollider while working on our level
	 */
	public new Collider collider{
		get{
			// In the editor the live collider is returned so a resized BoxCollider takes effect at
			// once; elsewhere the cached one is used, which stays null until Start has run.
			if(Application.isEditor)return base.collider;
			return cachedCollider;
			}
		}
	/// <summary>
	/// Shared by all areas and compared with Time.frameCount to detect a second entry within one
	/// frame; -1 never equals a frame count.
	/// </summary>
	private static float lastFrameEntered=-1;
	//Preview variable for float-curve
	public PreviewMode previewMode=PreviewMode.NONE;
	public float previewFloat=0;
	public Vector3 previewPosition=Vector3.zero;
	/**
	 *	Initializes this camera area
	 */
	void Start(){
		//Cache the box collider
		cachedCollider=base.collider;
		// Layer 2 is Unity's built-in Ignore Raycast layer, so the volume is set as a trigger that
		// raycasts pass through.
		if(collider){
			//Be sure there's actually a collider before doing stuff with it
			//Make sure it's a trigger
			collider.isTrigger=true;
			//Put it in the correct collision layer
			gameObject.layer=2;
			//Remove all null CameraAreas as they're destroyed
			enteredAreas.RemoveAll(
				delegate(CameraArea ca) {
					// Unity's overloaded == treats destroyed objects as null; the static list
					// outlives the areas, so stale entries have to be dropped here.
					return ca==null;
					}
				);
			}else{
			//If for some ungodly reason we found no collider inform the developer that shits going wrong
			Debug.LogWarning(string.Format(
				"No collider found on {0}, all areas should have a collider attached",
				gameObject.name
				));
			}
		}
	/**
	 *	Is called when the player enters the area, which means the character controller touched the trigger
	 *	volume. We verify that it was the character controller, even though we explicitly assign layer 10 only
	 *	to it. It occurred that other collider triggered us even they're on no layer. Apparently all objects
	 *	that aren't assigned a layer manually are assigned to layer zero automatically.
	 */
	void OnTriggerEnter(Collider other) {
		// Layer 10 is the player layer. Triggers during loading are ignored, and Contains keeps an
		// area from being listed twice.
		if(!MainController.get.isLoading&&other.gameObject.layer==10&&!enteredAreas.Contains(this)){
			// lastFrameEntered still holds the previous entry's frame here. A match means two
			// entries in this frame, so one sort is queued and IsInvoking stops a second one.
			if(lastFrameEntered==Time.frameCount&&!IsInvoking("SortAreaList"))
				Invoke("SortAreaList",0);
			//Called when player enters the volume
			SwitchTo();
			// SwitchTo reads lastAreaEntered to find the neighbor's lerp time, so it must run
			// before this line overwrites it.
			lastAreaEntered=this;
			lastFrameEntered=Time.frameCount;
			//Add us to the entered areas (this list is globally shared by all instances of this class) if not already existing
			enteredAreas.Add(this);
			}
		}
	/**
	 *	Should the player enter more than one area in a single frame we'll lose track
	 *	of which camera area we're in because we use the order they're entered to track,
	 *	that's why we need to sort the entered areas by volume and automatically switch
	 *	to the area that's smallest -> That one would have been the one hit last without
	 *	our sorting 
	 */
	private void SortAreaList(){
		// Sorting ascending and then reversing puts the smallest area last. For example, volumes
		// 8, 27 and 1 sort to 1, 8, 27, reverse to 27, 8, 1, and the area of volume 1 is chosen.
		enteredAreas.Sort(new CameraAreaSizeComparer());
		enteredAreas.Reverse();
		lastAreaEntered=enteredAreas[enteredAreas.Count-1];
		lastAreaEntered.SwitchTo();
		}
	/**
	 *	Compares all CameraAreas by their size to sort out where we need to switch
	 *	to. The list is sorted ascending and reversed afterwards, so the smallest
	 *	area ends up as the last element.
	 */
	public class CameraAreaSizeComparer:IComparer<CameraArea> {
	    public int Compare(CameraArea x, CameraArea y) {
	        // An area without a collider counts as volume 0, so it sorts as the smallest and ends
	        // up last.
	        float volumeX=x.collider?Utilities.Volume(x.collider.bounds.size):0;
	        float volumeY=y.collider?Utilities.Volume(y.collider.bounds.size):0;
	        // Equal volumes return 0, and List.Sort is not stable, so the order of equal areas is
	        // not fixed.
	        if(volumeX<volumeY)return -1;
	        if(volumeX>volumeY)return 1;
	        return 0;
	    	}
		}
	/**
	 *	On leaving the area we need to check if we're still inside another adjacent
	 *	camera area which means we need to switch to it
	 */
	void OnTriggerExit(Collider other) {
		//If no character controller or other trigger return
		if(!MainController.get.isLoading&&other.gameObject.layer==10){
			//Check if we've been in this area
			DoOnTriggerExit();
			}
		}

	/**
	 *	Checks whether we're still inside another camera area
	 */
	void DoOnTriggerExit(){
		// Control passes only when the current area is left and others remain. It goes to the area
		// at the end of the list. When the list empties, the camera keeps its last behaviour.
		if(enteredAreas.Contains(this)){
			//Remove us from the list of entered areas as we've left
			enteredAreas.Remove(this);
			//If we're also the last entered area
			if(lastAreaEntered==this&&enteredAreas.Count>0){
				//Get the last entered area
				CameraArea ca=enteredAreas[enteredAreas.Count-1];
				//Switch to this area
				ca.SwitchTo();
				//Set it as last area entered
				lastAreaEntered=ca;
				}
		}else{
			// Leaving an area that is not listed only logs a warning; the state is left untouched.
			Debug.LogWarning(string.Format(
				"The player left an area ({0}) he didn't enter, this shouldn't be possible",name			
				));	
		}
	}
	
	/**
	*	Checks if the player is inside the volume of all entered areas, as otherwise
	*	they shouldn't be added to the list. If we're no longer inside one that's
	*	because the player has moved across the seam of two areas and the OnTriggerExit
	*	occurs not until the player's whole collider leaves the area which results in
	*	the player still being inside two areas. To counter that we check how close we
	*	are to other areas in case of a seam enter, so we can avoid that situation.
	*/
	public static void CheckPlayerPosition(Vector3 position){
		//Check other active camera areas to see if the player is still in one
		foreach(CameraArea a in enteredAreas){
			// Destroyed areas still in the list are skipped.
			if(a!=null){
				// The exit is deferred with Invoke because DoOnTriggerExit removes from
				// enteredAreas, and changing the list during this foreach would throw.
				if(!a.collider.bounds.Contains(position)){
					//If he's not call this function later
					a.Invoke("DoOnTriggerExit",0);
					}
				}
			}
		}
	/**
	 *	Gives the switching behaviour to the camera controller which will then switch
	 *	the camera respectively
	 */
	public void SwitchTo() {
		//Lerp time to the next area
		float lerpTime=0;
		//Find the area we're coming from in our neighbors list to set the appropriate duration
		foreach(Neighbor neighbor in neighbors){
			// Empty neighbor slots and unassigned areas are skipped.
			if(neighbor!=null&&neighbor.area!=null) {
				// If the previous area is not a neighbor, lerpTime stays 0 and the camera cuts at
				// once. If it is listed twice, the last entry wins.
				if(neighbor.area==CameraArea.lastAreaEntered){
					lerpTime=neighbor.lerpTime;
					}
				}
			}
		// The offsets shift the line the player is projected onto. They do not move the camera
		// poses.
		CameraController.get.SetBehaviour(
			new InterpolatePosition(
			camera1,camera1.offset,
			camera2,camera2.offset,
			lerpTime
			)
		);
		}
	/**
	 *	Preview the camera settings as we change our variables in the editor
	 */
	void OnValidate(){
		//Only do this in the editor
		if(Application.isEditor){
			//Make it a trigger
			collider.isTrigger=true;
			//Put it into the correct layer
			gameObject.layer=2;
			//Clamp preview to 0-1
			previewFloat=Mathf.Clamp01(previewFloat);
			}
		}
	/**
	 *	Creates handles for the cameras
	 */
	[ContextMenu("Create camera handles")]
	void CreateHandles(){
		// Only missing handles are created. Each starts at the current camera pose and is parented
		// to this area.
		if(camera1==null){
			GameObject cameraHandle1=new GameObject("Camera 1");
			cameraHandle1.transform.parent=transform;
			camera1=cameraHandle1.AddComponent(typeof(CameraAreaHandle)) as CameraAreaHandle;
			// Init runs after parenting and sets world-space values, so the handle keeps the
			// camera's world pose.
			camera1.Init(CameraController.current.transform.position, CameraController.current.transform.rotation, this);
		}else{
			Debug.Log("Handle for camera 1 already exist");
			}
		// Same as for camera 1, so an existing second handle is never replaced.
		if(camera2==null){
			GameObject cameraHandle2=new GameObject("Camera 2");
			cameraHandle2.transform.parent=transform;
			camera2=cameraHandle2.AddComponent(typeof(CameraAreaHandle)) as CameraAreaHandle;
			camera2.Init(CameraController.current.transform.position, CameraController.current.transform.rotation, this);
		}else{
			Debug.Log("Handle for camera 2 already exist");
			}
		}
	/**
	 *	Do debug shit
	 */
	[ContextMenu("Debug")]
	void DoDebug(){
		// Logs this area, the current area and every entered area, with each entry linked to its
		// object.
		Debug.Log(name);
		Debug.Log(lastAreaEntered!=null?lastAreaEntered.name:"No last area");
		foreach(CameraArea ca in enteredAreas){
			Debug.Log(ca.name,ca);
			}
		}
	}
