/*
 * Loads the level named by the scene enum when any collider enters.
 */
using UnityEngine;

public class TriggerBoxTeleport : MonoBehaviour
{
	public Scene scene;

	void OnTriggerEnter(Collider other)
	{
		Application.LoadLevel(scene.ToString());
	}
}
