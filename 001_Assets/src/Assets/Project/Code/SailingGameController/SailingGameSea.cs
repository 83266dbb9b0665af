using UnityEngine;

public class SailingGameSea : MonoBehaviour
{
	private Material seaMaterial;
	private Transform ship;
	private float yOffset;

	public float OffsetSpeed = 1f;

	// Use this for initialization
	void Start () 
	{
		// Renderer.material gives this renderer its own copy, so offset changes leave the shared
		// material untouched.
		seaMaterial = gameObject.GetComponent<MeshRenderer>().material;
		ship = GameObject.Find("ShipController").transform;
		// The starting height is kept, and only x and z follow the ship.
		yOffset = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Move sea towards the ship's position on x, z axis
		transform.position = new Vector3(ship.position.x, yOffset, ship.position.z);

		// Scroll texture with position as an input - must be positive offset since we scroll backwards.
		seaMaterial.mainTextureOffset = new Vector2(-ship.position.x * OffsetSpeed, -ship.position.z * OffsetSpeed);
	}
}
