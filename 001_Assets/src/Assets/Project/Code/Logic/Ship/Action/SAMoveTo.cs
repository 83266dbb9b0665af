using UnityEngine;
using System.Collections;

/// <summary>
/// Represents moving the ship to a position.
/// </summary>
public class SAMoveTo
{
    /// <summary>
    /// Both iterators are driven by Update. One turns the object to face the target, and the other
    /// steps it forward until it is within 0.5 units.
    /// </summary>
    System.Collections.IEnumerator moveTo;
    System.Collections.IEnumerator rotateTo;

    bool _allowOverwrite;
    bool _isComplete;

    /// <summary>
    /// Initializes a new instance of the <see cref="SAMoveTo"/> class.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="targetObject">Target object.</param>
    public SAMoveTo(Vector3 target, GameObject targetObject)
    {
        _isComplete = false;
        moveTo = MoveTo(target, targetObject);
        rotateTo = RotateTo(target, targetObject);

    }

    /// <summary>
    /// Whether the instance should be overwritten
    /// by the next action to be enqueued.
    /// </summary>
    /// <value><c>true</c> if allow overwrite; otherwise, <c>false</c>.</value>
    public bool allowOverwrite
    {
        get
        {
            return _allowOverwrite;
        }
        set
        {
            _allowOverwrite = value;
        }
    }

    /// <summary>
    /// Whether the instance has complete its duty.
    /// </summary>
    /// <value><c>true</c> if this instance is complete; otherwise, <c>false</c>.</value>
    public bool isComplete
    {
        get
        {
            return _isComplete;
        }
    }

    /// <summary>
    /// Responsible for performing the rotation.
    /// </summary>
    /// <returns>The to.</returns>
    /// <param name="target">Target.</param>
    /// <param name="targetObject">Target object.</param>
    private IEnumerator RotateTo(Vector3 target, GameObject targetObject)
    {
        Vector3 to = target - targetObject.transform.position;
        // This runs on the first MoveNext only, so the facing is set once and not corrected while
        // moving.
        targetObject.transform.forward = to;

        yield return null;
    }

    /// <summary>
    /// Responsible for performing the movement.
    /// </summary>
    /// <returns>The to.</returns>
    /// <param name="target">Target.</param>
    /// <param name="targetObject">Target object.</param>
    private IEnumerator MoveTo(Vector3 target, GameObject targetObject)
    {
        float targetThreshold = 0.5f;
		while (Vector3.Distance(targetObject.transform.position, target) > targetThreshold)
		{
            // Speed is read from GameLogic's state every frame, so modifiers picked up mid-move
            // take effect at once. GameLogic.singleton must exist.
            targetObject.transform.position += targetObject.transform.forward.normalized * GameLogic.singleton.state.shipSpeedAfterModifiers() * Time.smoothDeltaTime;
			yield return null;

		}
    }

    /// <summary>
    /// Integrate the movement.
    /// </summary>
    /// <param name="actionContribution">Action contribution.</param>
	public void Update(float actionContribution)
	{
        // Compound assignment always evaluates its right side, so both iterators advance on every
        // call, rotation first.
        _isComplete |= !rotateTo.MoveNext();
        _isComplete &= !moveTo.MoveNext();
	}
}
