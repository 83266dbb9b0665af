/*
 * Turns left mouse input into world-space events. While the button is held, each frame raycasts
 * from the main camera and raises a sea or land event with the hit point, chosen by the hit
 * object's name. On release it raises a mouse-up event with the screen position. All input is
 * skipped while the sailing GUI disallows game input.
 */
using UnityEngine;

public class IO : MonoBehaviour {

    static IO _singleton;

    public delegate void WorldCoordinateClick(Vector3 position);

    /// <summary>
    /// The events start as empty delegates, so they can be invoked without null checks when nothing
    /// subscribed.
    /// </summary>
    public WorldCoordinateClick onSeaClicked = delegate { };
    public WorldCoordinateClick onLandClicked = delegate { };
    public WorldCoordinateClick onMouseUp = delegate { };

    public static IO singleton {
        get {
            return _singleton;
        }
    }

    void Awake() {
        if (_singleton != null) {
            Debug.LogError("Class should be treated as a singleton");
        }
        _singleton = this;
    }

    void ProcessMouseLeftDown() {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Physics.Raycast(ray, out hit, 1000);

        // A miss leaves the hit struct at its default, so its transform is null.
        if (hit.transform == null) {
            return;
        }

        var go = hit.transform.gameObject;
        switch (go.name) {
            case "Sea":
                onSeaClicked(hit.point);
                break;
            case "Land":
                onLandClicked(hit.point);
                break;
        }
    }

    void ProcessMouseLeftUp() {
        onMouseUp(Input.mousePosition);
    }

    void Update() {
        if (!SailingGameGUIControllerFacade.singleton.allowsGameInput) {
            return;
        }

        if (Input.GetMouseButton(0)) {
            ProcessMouseLeftDown();
        }

        if (Input.GetMouseButtonUp(0)) {
            ProcessMouseLeftUp();
        }
    }
}
