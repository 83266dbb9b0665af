using UnityEngine;
using System.Collections;

public class SailingGameShipController : MonoBehaviour
{
    public GameObject[] DisableIfObjectIsActiveList;

	public AudioClip[] SailingClip;
	public AudioClip BackgroundSoundClip;
	public AudioClip HitLandClip;
	public AudioClip PickedUpFoodClip;

	#region Private fields
	private ParticleSystem wakeParticleSystem;

	private float currentSpeed = 0.00f;
	private float maxSpeed = 0.1f;
	private float acceleration = 0.01f;
	private float drag = 0.02f;
	private float rotationSpeed = 90f; // degrees/sec 
	private bool bouncing = false;

	private bool menuOpen = false;

	private CapsuleCollider shipCollider;
	Transform shipModelMirrored;
	Transform shipModel;

	private Vector3 targetMovePosition = Vector3.zero;
    #endregion

    // Use this for initialization
    void Start()
    {
		wakeParticleSystem = transform.FindChild("WakeFoam").gameObject.GetComponent<ParticleSystem>();
		shipCollider = gameObject.GetComponentInChildren<CapsuleCollider>();

		shipModel = transform.FindChild("ShipModel");
		shipModelMirrored = transform.FindChild("ShipModelMirrored");

		//Play Boat Background and Sailing Sounds
		AudioController.get.PlaySound("BGSound", BackgroundSoundClip, AudioController.Loop(true));

		if (GodsController.get.HasGod(God.Njord))
		{
			// The bonuses stack. With both gods, maxSpeed is 0.19 and acceleration is 0.0145.
			maxSpeed += 0.06f;
			acceleration += 0.003f;
		}
		if (GodsController.get.HasGod(God.Thor))
		{
			maxSpeed += 0.03f;
			acceleration += 0.0015f;
		}
    }

	void Update()
	{
		// Recomputed each frame. Any active object in the list counts as an open menu.
		menuOpen = false;
		foreach	(GameObject go in DisableIfObjectIsActiveList)
		{
			if (go.activeInHierarchy == true)
			{
				menuOpen = true;
				// Shifting the start time by the paused time freezes the food timer.
				SailingGameController.get.TimeAtGameStart += Time.deltaTime; // Keep TimeAtGameStart up-to-date when game is paused
				break;
			}
		}

		if (!menuOpen && SailingGameController.get.GameRunning && !bouncing)
		{
			// If the left mouse button is down
			if (Input.GetKey(KeyCode.Mouse0))
			{
				if (!AudioController.get.IsPlaying("SailSound"))
				{
					int idx = Random.Range(0, SailingClip.Length);
					AudioController.get.PlaySound("SailSound", SailingClip[idx]);	
				}

				// Does Raycast
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit rayHit;
				int layerMask = 1 << 21;
				// Only layer 21 is hit. If the click misses it, the ship keeps the previous
				// target.
				if (Physics.Raycast(ray, out rayHit, 1000f, layerMask))
				{
					targetMovePosition = new Vector3(rayHit.point.x, 0f, rayHit.point.z);
				}

				//Determines whether target is in front of ship or behind the ship, distance between current position and targetmove position will get bigger when facing backwards.
				//(value is always calculated so it will change between positives and negatives)
				float viewVectorValue = Vector3.Dot(transform.forward, targetMovePosition - transform.position);
				if (viewVectorValue > 0) //target is positive, ship accelarates because target is in front
				{
					// Acceleration scales with the target's distance along the heading. A target
					// 10 units straight ahead accelerates ten times harder than one at 1 unit.
					currentSpeed += acceleration * viewVectorValue * Time.deltaTime;
				}
				else //target is negative, ship stops because target is behind current position
				{
					currentSpeed -= drag * Time.deltaTime;
				}
				// While the button is held, speed never drops below 0.005, so the ship keeps
				// moving while steering. Once released, speed can reach zero.
				currentSpeed = Mathf.Clamp(currentSpeed, 0.005f, maxSpeed);

				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetMovePosition - transform.position), rotationSpeed * Time.deltaTime);

			}
			else
			{
				currentSpeed -= drag * Time.deltaTime;
				currentSpeed = Mathf.Clamp(currentSpeed, 0f, maxSpeed);
			}
			
			// currentSpeed is the distance moved each frame.
			rigidbody.MovePosition(rigidbody.position + transform.forward * currentSpeed);
		}

		// Check if wake foam should be on or off, for effects.
		if (currentSpeed > 0.01f)
		{
			wakeParticleSystem.Play();
		}
		else
		{
			wakeParticleSystem.Stop();
		}

	}


	void OnTriggerEnter(Collider other)
	{
		// Triggers are ignored during a bounce, so neither the end point nor food can be taken
		// mid-bounce.
		if (!bouncing)
		{
			if (other.name == "End")
			{
				SailingGameController.get.EndGame();
				currentSpeed = 0f;
			}
			else if ((other.gameObject.name.Contains("FoodPickup")))
			{
				SailingGameController.get.PickUpFood(other.gameObject, 10f);
				AudioController.get.PlaySound(PickedUpFoodClip);
			}
		}	
	}
	
	void OnCollisionEnter(Collision other)
	{
		// Layer 22 is land. A bounce in progress ignores further collisions.
		if (!bouncing && other.gameObject.layer == 22) // Land
		{
			// StartCoroutine runs DoBounceBack up to its first yield, so bouncing is already true
			// when this returns.
			StartCoroutine(DoBounceBack(0.5f, FindBouncebackPosition(transform.position, transform.forward, 3f)));

			currentSpeed = 0f;

			AudioController.get.PlaySound(HitLandClip);
		}
	}

	IEnumerator DoBounceBack(float duration, Vector3 position)
	{
		// boats starting position
		Vector3 startPos = transform.position;
		float bounceHeight = 1.0f;

		float timeAtStart = Time.time;
		float completionAmount = 0f;
		//"localposition"
		float startY = shipModel.transform.localPosition.y;
		float y = 0f;

		bouncing = true;

		while (true)
		{
			// While a menu is open, the start time is pushed forward, so the bounce resumes where
			// it paused.
			if (!menuOpen)
			{
				completionAmount = (Time.time - timeAtStart) / duration;
				y = Mathf.Sin (Mathf.PI * completionAmount);
				shipModel.transform.localPosition = new Vector3(0f, startY + (bounceHeight * y), 0f);
				// The mirrored model moves opposite in y, which keeps it a reflection of the ship
				// model.
				shipModelMirrored.transform.localPosition = new Vector3(0f, -startY - (bounceHeight * y), 0f);

				// lerps from current to position over duration seconds
				rigidbody.position = startPos + (position - startPos) * completionAmount;

				// exit method at end of duration
				if (completionAmount >= 1f)
				{
					break;
				}
				
				yield return 0;
			}
			else
			{
				timeAtStart += Time.deltaTime;
				yield return 0;
			}
		}

		shipModel.transform.localPosition = new Vector3(0, startY, 0);
		shipModelMirrored.transform.localPosition = new Vector3(0, -startY, 0);

		bouncing = false;
	}

    // Ray traces the point where the boat should be after a collision
	Vector3 FindBouncebackPosition(Vector3 currentPosition, Vector3 currentDirection, float bounceDistance)
	{
		Vector3 targetPosition = currentPosition + (-currentDirection * bounceDistance);

		// Raycast layer masks
		int layerMask = 1 << 22;
		RaycastHit hit;
		// The capsule lies along the heading, 1.2 × (half height − radius) to each side of the
		// target, so height 4 and radius 0.5 give 1.8. It is cast 5 units down from 2 above,
		// against land only.
		Vector3 startpoint = targetPosition + Vector3.up * 2f + (currentDirection * (shipCollider.height / 2f * 1.2f - shipCollider.radius * 1.2f));
		Vector3 endpoint = targetPosition + Vector3.up * 2f + (-currentDirection * (shipCollider.height / 2f * 1.2f - shipCollider.radius * 1.2f));

		// If nothing in way, then we can just use target position directly
		if (!Physics.CapsuleCast(startpoint, endpoint, shipCollider.radius, Vector3.down, out hit, 5f, layerMask))
		{
			return targetPosition;
		}

		// Spiraling rays to find open field
		Vector3 origin = targetPosition;

		float spiralRadius = 0.5f;
		float spiralRadiusRange = 1f;
		int numSteps = 36;
		int counter = 0;

		while (true)
		{
			float deg = counter * (360f / numSteps);
			float addedLength = (spiralRadius + counter * (spiralRadiusRange / numSteps));
			Vector3 point = origin + Vector3.forward * addedLength - origin;
			point = Quaternion.AngleAxis(deg, Vector3.up) * point;
			targetPosition = origin + point;

			// Raycast check to see if there is a viable open position
			startpoint = targetPosition + Vector3.up * 2f + (currentDirection * (shipCollider.height / 2f * 1.2f - shipCollider.radius * 1.2f));
			endpoint = targetPosition + Vector3.up * 2f + (-currentDirection * (shipCollider.height / 2f * 1.2f - shipCollider.radius * 1.2f));
			if (!Physics.CapsuleCast(startpoint, endpoint, shipCollider.radius, Vector3.down, out hit, 5f, layerMask))
			{
				return targetPosition;
			}

			counter ++;

			if (counter == 1000)
			{
				break;
			}
		}

		// Returned when none of the 1000 spiral candidates is clear.
		return Vector3.zero;	
	}

}
