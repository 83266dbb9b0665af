/*
 * Keeps the camera at a fixed offset above and behind the ship, finding the ship by name once and
 * then reusing its transform.
 */
using UnityEngine;

public class SailingCameraBehavior : CameraBehaviour
{
	Transform ship;
	Vector3 relativePosition = new Vector3(0.0f, 18.0f, -10.4f);

	protected override void Init (CameraController camera)
	{

	}
	
	public override void Execute (CameraController camera)
	{
		if(ship == null) 
		{
			ship = GameObject.Find("ShipController").transform;
		}
		camera.position = ship.position + relativePosition;

	}

	public override void Done (CameraController camera)
	{
		Debug.Log("POPPED!");
	}
}
