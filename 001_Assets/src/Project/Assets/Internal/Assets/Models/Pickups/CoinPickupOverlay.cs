using UnityEngine;

[ExecuteInEditMode]
public class CoinPickupOverlay : MonoBehaviour {
    public GameObject hookUp;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
            // Same as CoinPickupController, but anchored on hookUp and run in edit mode too. This
            // needs a main camera and hookUp assigned.
            Vector3 worldPosToCam = Camera.main.transform.position - transform.position;
            transform.position = worldPosToCam.normalized + hookUp.transform.position;
        }
    }
