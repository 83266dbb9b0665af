using UnityEngine;

/// <summary>
/// Holds no state and does nothing each frame; attaching it has no effect.
/// </summary>
public class ShipDisplacement : MonoBehaviour {
    public ShipDisplacement() {}

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {}
}
