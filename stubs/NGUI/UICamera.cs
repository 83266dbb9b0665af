// Stand-in for NGUI's UICamera (the game's modified NGUI 2.x, not available here): each frame the UI camera that handles events casts the mouse into the colliders it sees, keeps the object under the mouse in hoveredObject and sends it NGUI's OnHover, OnPress and OnClick messages.
using System.Linq;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	static GameObject mHover;
	static GameObject mPressed;

	public LayerMask eventReceiverMask = -1;

	static UICamera()
	{
		Engine.OnReset(() => hoveredObject = mHover = mPressed = null);
	}

	// The enabled UI cameras, nearest the viewer (highest camera depth) first.
	static UICamera[] Active()
	{
		return FindObjectsOfType<UICamera>().Where(c => c.enabled && c.camera != null && c.camera.enabled).OrderByDescending(c => c.camera.depth).ToArray();
	}

	static GameObject Raycast(UICamera[] cameras, Vector3 screenPos)
	{
		foreach (UICamera uc in cameras)
		{
			Camera cam = uc.camera;
			Vector3 vp = cam.ScreenToViewportPoint(screenPos);
			if (vp.x < 0f || vp.x > 1f || vp.y < 0f || vp.y > 1f)
				continue;
			RaycastHit hit;
			if (Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask & uc.eventReceiverMask))
				return hit.collider.gameObject;
		}
		return null;
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		UICamera[] cameras = Active();
		if (cameras.Length == 0 || cameras[0] != this)
			return;
		hoveredObject = Raycast(cameras, Input.mousePosition);
		if (Input.GetMouseButtonDown(0))
		{
			mPressed = hoveredObject;
			Notify(mPressed, "OnPress", true);
		}
		if (Input.GetMouseButtonUp(0) && mPressed != null)
		{
			GameObject pressed = mPressed;
			mPressed = null;
			Notify(pressed, "OnPress", false);
			if (pressed == hoveredObject)
				Notify(pressed, "OnClick", null);
		}
		if (!Input.GetMouseButton(0) && hoveredObject != mHover)
		{
			Notify(mHover, "OnHover", false);
			mHover = hoveredObject;
			Notify(mHover, "OnHover", true);
		}
	}
}
