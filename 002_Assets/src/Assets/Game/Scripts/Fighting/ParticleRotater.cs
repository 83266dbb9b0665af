/*
 * Spins this object about the y axis while its particle child is shown. Start destroys all
 * existing children and adds one hidden copy of the controller's angryParticles as its only
 * tracked child. enableStars and disableStars show or hide that child and start or stop the spin
 * together.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleRotater : MonoBehaviour {
	
	List<GameObject> children;
	bool isActive = false;
	
	void Start () {	
		isActive = false;
		children = new List<GameObject>();
		// GetComponentsInChildren includes this object's own Transform, so the check keeps the
		// object itself from being destroyed.
		foreach(Transform t in gameObject.GetComponentsInChildren<Transform>()) {
			if(t.gameObject != gameObject) {
				Destroy(t.gameObject);
			}
		}
				
		// Needs a scene object named "Controller" that carries a FightingController.
		FightingController fc = GameObject.Find ("Controller").GetComponent<FightingController>();		
		GameObject angryFlares = Instantiate(fc.angryParticles, gameObject.transform.position, Quaternion.identity) as GameObject;
		angryFlares.transform.parent = transform;
		angryFlares.transform.localPosition = new Vector3(angryFlares.transform.localPosition.x, .1f, angryFlares.transform.localPosition.z);
		angryFlares.SetActive(false);
		children.Add(angryFlares);
	}
	
	void Update() {
		if(isActive) {
			// Turns 400 degrees per second whatever the frame rate. At 60 fps that is about 6.7
			// degrees per frame.
			float angle =  transform.eulerAngles.y + 400*Time.deltaTime;
			transform.eulerAngles = new Vector3(0f, angle, 0);
		}
	}
	
	public void disableStars() {
		foreach(GameObject g in children) {
			g.SetActive(false);
		}
		isActive = false;
	}
	
	public void enableStars() {
		foreach(GameObject g in children) {
			g.SetActive(true);
		}
		isActive = true;
		
	}
}
