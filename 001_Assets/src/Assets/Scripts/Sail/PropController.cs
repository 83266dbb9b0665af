/*
 * Tags a scene object with its role in the sailing game and an optional linked model object, which
 * ship contacts and storm syncing read. On Awake it tints the material by role, with alpha 0 in
 * every tint. Start-type objects and any object whose name contains Border keep their material
 * colour.
 */
using UnityEngine;

public class PropController : MonoBehaviour {

    public enum Type {
        Land,
        SpeedPickup,
        Thunderstorm,
        Destination,
        TimePickup,
        Start
    }

    public object model;

    public Type type;

    void Awake() {
        if (gameObject.name.Contains("Border")) {
            return;
        }

        switch (type) {
            case Type.SpeedPickup:
                renderer.material.color = new Color(0, 1, 0, 0);
                break;

            case Type.Destination:
                renderer.material.color = new Color(1, 0, 1, 0);
                break;

            case Type.TimePickup:
                renderer.material.color = new Color(1, 0, 0, 0);
                break;

            case Type.Thunderstorm:
                renderer.material.color = new Color(1, 0.5f, 0, 0);
                break;
            case Type.Land:
                renderer.material.color = new Color(.3f, .8f, .2f, 0);
                break;
        }
    }

    void Start() {
    }


    void Update() {
    }

}
