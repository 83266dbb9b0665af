/*
 * Makes a toe bone a small trigger that, on touching a Surface, tells its GamePlayer the surface
 * type and plays a footstep.
 */
using UnityEngine;

public class AgentFoot : MonoBehaviour
{
	private GamePlayer _footOwner;
	public GamePlayer footOwner { get { return _footOwner; } set { _footOwner = value; } }
	
	void Start()
	{
		BoxCollider collider = null;
		if(gameObject.GetComponent<BoxCollider>() == null)
		{
			collider = gameObject.AddComponent<BoxCollider>();
		}
		else
		{
			collider = gameObject.GetComponent<BoxCollider>();
		}
		
		collider.isTrigger = true;
		// The trigger cube is 0.04 wide and offset 0.02 down the bone's local y axis, or 0.02 up
		// on Right_Toe.
		collider.size = Vector3.one * .04f;
		collider.center = new Vector3(0,-.02f,0);
		
		if(gameObject.name == "Right_Toe")
		{
			collider.center = new Vector3(0,.02f,0);
		}
	}
	
	private float lastTime = 0f;
	
	void OnTriggerEnter(Collider other)
	{
		Surface s = other.gameObject.GetComponent<Surface>();
		// Each foot ignores touches within 0.5 s of its last accepted step, and footOwner must
		// already be set.
		if(s != null && Time.time > lastTime + .5f)
		{
			footOwner.currentSurface = s.surfaceType;
			footOwner.FootStep();
			lastTime = Time.time;
		}
	}
}
