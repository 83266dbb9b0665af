/*
 * Records the local position and rotation at Awake and writes them back every Update, holding this
 * transform fixed relative to its parent while the parent still moves it in world space.
 */
using UnityEngine;

public class FreezeLocal : MonoBehaviour
{
	Transform cachedTransform;
	Vector3 startLocalPosition = Vector3.zero;
	Quaternion startLocalRotation = Quaternion.identity;

	void Awake ()
	{
		cachedTransform = transform;
		startLocalPosition = cachedTransform.localPosition;
		startLocalRotation = cachedTransform.localRotation;
	}

	void Update ()
	{
		cachedTransform.localPosition = startLocalPosition;
		cachedTransform.localRotation = startLocalRotation;
	}
}
