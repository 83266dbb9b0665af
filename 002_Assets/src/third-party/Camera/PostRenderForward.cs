/*
 * After each render, it sends "CamerasDoneRendering" up the hierarchy, requiring a receiver.
 */
using UnityEngine;

public class PostRenderForward : MonoBehaviour {
	void OnPostRender () {
		SendMessageUpwards("CamerasDoneRendering", null, SendMessageOptions.RequireReceiver);
	}
}
