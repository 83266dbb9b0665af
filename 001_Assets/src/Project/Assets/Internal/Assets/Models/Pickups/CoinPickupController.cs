using UnityEngine;

public class CoinPickupController : MonoBehaviour {
    /// <summary>
    /// The rest position is captured once, in Start. Later moves of the object are overwritten
    /// every frame.
    /// </summary>
    Vector3 origin;

	// Use this for initialization
	void Start () {
        origin = transform.position;
    }
    
    // Update is called once per frame
	void Update () {
        Vector3 worldPosToCam = Camera.main.transform.position - origin;
        // This keeps the coin one unit from its origin, toward the main camera. With the camera 10
        // units away along +z, the coin sits at origin + (0,0,1).
        transform.position = worldPosToCam.normalized + origin;
    }
}
