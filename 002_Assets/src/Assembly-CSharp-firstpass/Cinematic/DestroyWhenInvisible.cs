/*
 * Destroys its GameObject once its renderer is no longer seen by any camera.
 */
using UnityEngine;

public class DestroyWhenInvisible : MonoBehaviour
{
	void OnBecameInvisible ()
	{
		Destroy (gameObject);
	}
}
