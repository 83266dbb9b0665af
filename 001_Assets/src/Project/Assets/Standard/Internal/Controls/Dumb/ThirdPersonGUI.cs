/*
 * Draws on-screen buttons in a strip along the bottom of the screen. The left cluster moves the
 * CharacterController relative to the object's facing. The right cluster raises or lowers
 * ThirdPersonCamera.height and turns the character through ThirdPersonController. RepeatButton
 * returns true on every OnGUI pass while it is held, so each action repeats for as long as its
 * button is pressed.
 */
using UnityEngine;

public class ThirdPersonGUI : MonoBehaviour {
    CharacterController controller;
    ThirdPersonController tpc;
    ThirdPersonCamera tpCam;
    float size;
    Rect area;
    float border = 20;

    void Start () {
        controller = GetComponent<CharacterController>();
        tpc = GetComponent<ThirdPersonController>();
        tpCam = GetComponent<ThirdPersonCamera>();
        // Sizes are taken from the screen once, in Start: a 720-pixel-high screen gives 72-pixel
        // buttons and a 144-pixel strip starting at y 576, 20 pixels in from each side.
        size = Screen.height/10f;
        area = new Rect(border, Screen.height - size*2, Screen.width - border*2, size*2);
    }

    void OnGUI () {
	    GUILayout.BeginArea(area);
	    GUILayout.BeginHorizontal();
	    GUILayout.BeginVertical();

	    GUILayout.BeginHorizontal();
	    GUILayout.FlexibleSpace();
	    if (GUILayout.RepeatButton("up",GUILayout.Width(size),GUILayout.Height(size))) {
		// Scaled by Time.deltaTime, so holding the button moves at walkSpeed units per second.
		controller.Move(transform.forward * Time.deltaTime * tpc.walkSpeed);
	    }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if (GUILayout.RepeatButton("l", GUILayout.Width(size), GUILayout.Height(size))) {
                controller.Move(transform.rotation * Vector3.left * Time.deltaTime * tpc.walkSpeed);
            }

            if (GUILayout.RepeatButton("b", GUILayout.Width(size), GUILayout.Height(size))) {
                controller.Move(-transform.forward * Time.deltaTime * tpc.walkSpeed);
		    }

            if (GUILayout.RepeatButton("r", GUILayout.Width(size), GUILayout.Height(size))) {
                controller.Move(transform.rotation * Vector3.right * Time.deltaTime * tpc.walkSpeed);
            }
            GUILayout.FlexibleSpace();
		    GUILayout.EndHorizontal();
		    GUILayout.EndVertical();

		    GUILayout.FlexibleSpace();

		    GUILayout.BeginVertical();

		    GUILayout.BeginHorizontal();
		    GUILayout.FlexibleSpace();
            if (GUILayout.RepeatButton("up", GUILayout.Width(size), GUILayout.Height(size))) {
                // Height changes by 3 units per second while held and is clamped to the range 0 to
                // 8.
                tpCam.height = Mathf.Min(8, tpCam.height + 3 * Time.deltaTime);
            }
		    GUILayout.FlexibleSpace();
		    GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();

            if (GUILayout.RepeatButton("left", GUILayout.Width(size), GUILayout.Height(size))) {
                // The turn angle is walkSpeed degrees per OnGUI pass and is not scaled by time;
                // walkSpeed 4 asks to face 4 degrees to the left of the current forward.
                tpc.TurnTowards(Quaternion.AngleAxis(-1 * tpc.walkSpeed, Vector3.up) * transform.forward);
		    }
		    if (GUILayout.RepeatButton("down", GUILayout.Width(size), GUILayout.Height(size))) {
                tpCam.height = Mathf.Max(0, tpCam.height - 3 * Time.deltaTime);
		    }
            if (GUILayout.RepeatButton("right", GUILayout.Width(size), GUILayout.Height(size))) {
                tpc.TurnTowards(Quaternion.AngleAxis(1 * tpc.walkSpeed, Vector3.up) * transform.forward);
		    }
            GUILayout.FlexibleSpace();
		    GUILayout.EndHorizontal();
		    GUILayout.EndVertical();
		    GUILayout.EndHorizontal();
		    GUILayout.EndArea();
	    }
}
