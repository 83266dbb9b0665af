/*
 * On start, sends the first NavMeshAgent on this object or below toward a fixed world point.
 */
using UnityEngine;

public class NavMeshTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
        var n = gameObject.GetComponentInChildren<NavMeshAgent>();
        n.destination = new Vector3(20f, 20f, 20f);
	}
}
