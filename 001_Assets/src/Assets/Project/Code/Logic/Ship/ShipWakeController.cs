using UnityEngine;
public class ShipWakeController : MonoBehaviour
{
	private ParticleSystem wakeParticles;
	private bool wakeActive;

	void Start ()
	{
		//get particle system
		wakeParticles = GetComponent<ParticleSystem>();
		//disable particles
		ShipStopped();
	}

	public void ShipStopped()
	{
		wakeParticles.Stop();
		wakeActive = false;
	}

	public void ShipStarted()
	{
		//restart particles
		if(!wakeActive)
        {
            // The flag keeps Play from being called again while the wake already runs. ShipStopped
            // always calls Stop.
            wakeParticles.Play();
            wakeActive = true;
        }
	}

	void Update ()
	{
		//just here to make the enable/disable checkboxes appear in editor
	}
}
