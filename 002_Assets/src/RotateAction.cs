/*
 * Turns the agent once, when initialised, and completes in the same call. The mode comes from
 * type: SET_ROTATION faces the heading given by rotation, LOOK_AT_POINT faces point, and
 * LOOK_AT_OBJECT faces an object found by objectTag. Each mode reads only its own field.
 * storageData saves and restores all four fields.
 */
using UnityEngine;
using System.Collections;

public class RotateAction : AgentAction {

    public RotationType type;
    public float rotation;
    public Vector3 point = Vector3.zero;
    public string objectTag = string.Empty;

    public RotateAction() : this(RotationType.SET_ROTATION, 0f, Vector3.zero, string.Empty) {

    }

    public RotateAction(RotationType type, float rotation, Vector3 point, string objectTag) {
        this.type = type;
        this.rotation = rotation;
        this.point = point;
        this.objectTag = objectTag;
    }

    public override void Init(Agent agent) {
        base.Init(agent);
        switch (type) {
            case RotationType.SET_ROTATION:
                // The vector from Utilities.RadToVector3(rotation) is added to the agent's
                // position, so LookAt receives a point in that direction rather than an absolute
                // target.
                agent.LookAt(agent.position + Utilities.RadToVector3(rotation));
                break;
            case RotationType.LOOK_AT_POINT:
                agent.LookAt(point);
                break;
            case RotationType.LOOK_AT_OBJECT:
                // FindWithTag returns a single object; if several share the tag, the code does not
                // control which one is faced.
                GameObject gameObject = GameObject.FindWithTag(objectTag);
                if (gameObject != null) {
                    agent.LookAt(gameObject.transform.position);
                }
                else if (Application.isEditor) {
                    Debug.LogWarning(string.Format("Rotate couldn't find and object with tag {0}", objectTag), agent);
                }
                break;
            default:
                Debug.LogWarning(string.Format("Rotation type {0} not handled", type), agent);
                break;
        }

        // The action completes whether or not a rotation happened.
        isDone = true;
    }

    public override string ToString () {
        return string.Format ("RotateAction: type {0}, rotation {1}, point {2}, tag {3}", type, rotation, point, objectTag);
    }

    public override string storageID {
        get {
            return GetType().ToString();
        }
    }

    public override Hashtable storageData {
        get {
            Hashtable returnHash = base.storageData;
            returnHash["type"] = type;
            returnHash["rotation"] = rotation;
            returnHash["point"] = point;
            returnHash["objectTag"] = objectTag;
            return returnHash;
        }
        // A missing type, rotation or point entry makes its unboxing throw; a missing objectTag
        // becomes null.
        set {
            base.storageData = value;
            type = (RotationType)value["type"];
            rotation = (float)value["rotation"];
            point = (Vector3)value["point"];
            objectTag = (string)value["objectTag"];
        }
    }

    public override Hashtable storageDataDefaults {
        get {
            Hashtable returnHash = base.storageDataDefaults;
            returnHash["type"] = RotationType.SET_ROTATION;
            returnHash["rotation"] = 0f;
            returnHash["point"] = Vector3.zero;
            returnHash["objectTag"] = string.Empty;
            return returnHash;
        }
    }
}
