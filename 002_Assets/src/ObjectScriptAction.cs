/*
 * Turns on or off every MonoBehaviour on GameObjects with objectTag and on their children. Init
 * calls ApplyEffect at once and completes. Done then registers this action with InfoController
 * under a scene key, along with a predicate that matches entries of the same type and tag.
 * ApplyEffect is public and separate from Init, so the same switch can run without going through
 * Init. Only type is stored here; everything else passes through the base storage.
 */
using UnityEngine;
using System.Collections;

public class ObjectScriptAction : ManipulateObjectAction {

    public enum ActionType {
        ENABLE,
        DISABLE
    }

    public ActionType type;

    public ObjectScriptAction() : this(ActionType.ENABLE, string.Empty, Scene.None) {
    }

    public ObjectScriptAction(ActionType type, string objectTag, Scene scene) : base(objectTag, scene) {
        this.type = type;
    }

    public override void Init(Agent agent) {
        base.Init(agent);
        ApplyEffect();
        isDone = true;
    }

    public override void ApplyEffect () {
        // The tag search runs before the scene check, so it happens even when the scene does not
        // match.
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(objectTag);
        // Scene.None applies the effect in any level; otherwise it runs only when the named scene
        // is the loaded level.
        if (scene == Scene.None || scene.ToString() == Application.loadedLevelName) {
            foreach (GameObject gameObject in gameObjects) {
                switch (type) {
                    case ActionType.ENABLE:
                        // GetComponentsInChildren includes the object's own components as well as
                        // those of its children.
                        foreach (MonoBehaviour script in gameObject.GetComponentsInChildren(typeof(MonoBehaviour))) {
                            script.enabled = true;
                        }
                        break;
                    case ActionType.DISABLE:
                        foreach (MonoBehaviour script in gameObject.GetComponentsInChildren(typeof(MonoBehaviour))) {
                            script.enabled = false;
                        }
                        break;
                    default:
                        Debug.LogWarning(string.Format("ActionType type {0} not handled", type));
                        break;
                }
            }
        }
    }

    public override void Done(Agent agent) {
        base.Done(agent);
        // For example, with scene None and "Village" loaded, the key is "Village"; with a named
        // scene, the key is that scene's name whatever is loaded.
        string key = scene == Scene.None ? Application.loadedLevelName : scene.ToString();
        InfoController.get.RegisterEffect<ObjectScriptAction>(this, key, delegate(InfoController.TypeDataPair tdp) {
            // Matches only entries of exactly this runtime type whose stored objectTag is a string
            // equal to this one; the ContainsKey and is-string checks keep entries without a
            // string objectTag from matching.
            if(tdp.type == this.GetType() && tdp.data.ContainsKey("objectTag") && tdp.data["objectTag"] is string && (string)tdp.data["objectTag"] == this.objectTag) {
                return true;
            }
            return false;
        });
    }

    public override string ToString () {
        return string.Format ("ObjectScriptAction: type {0}, objectTag {1}", type, objectTag);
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
            return returnHash;
        }
        // Unboxing to ActionType throws if the "type" entry is missing.
        set {
            base.storageData = value;
            type = (ActionType)value["type"];
        }
    }

    public override Hashtable storageDataDefaults {
        get {
            Hashtable returnHash = base.storageDataDefaults;
            returnHash["type"] = ActionType.ENABLE;
            return returnHash;
        }
    }
}
