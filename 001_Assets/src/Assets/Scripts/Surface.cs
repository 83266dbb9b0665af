/*
 * Tags a GameObject with a SurfaceType value set in the Inspector.
 */
using UnityEngine;

public class Surface : MonoBehaviour {

	public SurfaceType surfaceType;

}
