using UnityEngine;

/// <summary>
/// Represents moving the boat to a position with a bounce
/// and a roll. Helps physically represent a knock back 
/// of the ship.
/// </summary>
public class BounceBackBoat : IShipAction
{
	private float t;
	private float duration;

	private float startRotation;
	private float totalRotation;

	private float height;

	private Vector3 startPosition;
	private Vector3 target;

	private Vector3 _position;
	private float _rotationY;

    /// <summary>
    /// Initializes a new instance of the <see cref="BounceBackBoat"/> class.
    /// </summary>
    /// <param name="currentPosition">Current position.</param>
    /// <param name="currentRotationY">Current rotation y.</param>
    /// <param name="currentDirection">Current direction.</param>
	public BounceBackBoat(Vector3 currentPosition, float currentRotationY, Vector3 currentDirection)
	{
		startPosition = currentPosition;
		_rotationY = currentRotationY;

		_position = currentPosition;
		startRotation = currentRotationY;

		// Sets target, which Integrate lerps toward.
		FindViableTarget(currentPosition, currentDirection, 3f);

		totalRotation = 720f;

		duration = 1.0f;
		t = 0f;

		height = 5;
	}

    /// <summary>
    /// Position in world space.
    /// </summary>
    /// <value>The position.</value>
	public Vector3 position
	{
		get
		{
			return _position;
		}
	}

    /// <summary>
    /// Is the operation complete.
    /// </summary>
    /// <value><c>true</c> if this instance is complete; otherwise, <c>false</c>.</value>
	public bool isComplete
	{
		get
		{
			return t >= duration;
		}
	}

    /// <summary>
    /// Rotation y in degrees
    /// </summary>
    /// <value>The rotation y.</value>
	public float rotationY
	{
		get
		{
			return _rotationY;
		}
	}

    /// <summary>
    /// Performs a small euler integration step. 
    /// delta time == Time.smoothDeltaTime
    /// </summary>
	public void Integrate()
	{
		// Time advances before the check, so the frame that completes the action leaves position
		// and rotation at their previous values.
		t += Time.smoothDeltaTime;

		if (isComplete)
		{
			return;
		}

		float complete = t / duration;
		// Lerp(0, 1, x) clamps x to [0, 1]. The sine arc peaks at height 5 when complete is 0.5.
		float y = Mathf.Sin(Mathf.PI * Mathf.Lerp(0, 1, complete));
		
		_position = Vector3.Lerp(startPosition, target, complete);
		// The start and target heights are ignored, and y comes only from the arc.
		_position.y = height * y;

		// 720 degrees is two full turns over the one-second duration.
		_rotationY = startRotation + Mathf.Lerp(0, 1, complete) * totalRotation;
	}

    /// <summary>
    /// Ray traces the point where the boat should be after a collision
    /// </summary>
    /// <param name="currentPosition">Current position.</param>
    /// <param name="currentDirection">Current direction.</param>
    /// <param name="bounceDistance">Bounce distance.</param>
    private void FindViableTarget(Vector3 currentPosition, Vector3 currentDirection, float bounceDistance)
    {
        // The first guess is 3 units straight back along the direction of travel.
        target = currentPosition + (-currentDirection * bounceDistance);

        // Raycast layer masks
        int layerMask = 1 << 21;

        float rayHeight = 3f;
        Ray ray = new Ray(target + Vector3.up * rayHeight, -Vector3.up);
        float collisionRadius = 1.5f;
        // A sphere of radius 1.5 is swept down 5 units from 3 above the target, against layer 21
        // only.
        bool hit = Physics.SphereCast(ray, collisionRadius, 5, layerMask);

        // If nothing in way, then we can just use target position directly
        if (!hit)
        {
            return;
        }
        // Spiraling rays to find open field
        Vector3 origin = target;

        float spiralRadius = 0.5f;
        float spiralRadiusRange = 1f;
        int numSteps = 36;
        int counter = 0;

        while (true)
        {
            // Each step turns 10 degrees (360 / 36) and grows the radius by 1/36, so one lap runs
            // from 0.5 to 1.5 units.
            float deg = counter * (360f / numSteps);
            float addedLength = (spiralRadius + counter * (spiralRadiusRange / numSteps));
            Vector3 point = origin + Vector3.forward * addedLength - origin;
            point = Quaternion.AngleAxis(deg, Vector3.up) * point;
            target = origin + point;

            // Raycast check to see if there is a viable open position
            ray = new Ray(target + Vector3.up * rayHeight, -Vector3.up);
            hit = Physics.SphereCast(ray, collisionRadius, 5, layerMask);
            if (!hit)
            {
                break;
            }

            counter++;

            // The search stops at 1000 candidates, about 28 units out. If none is clear, target
            // stays at the last candidate.
            if (counter == 1000)
            {
                break;
            }
        }

        return;
    }
}
