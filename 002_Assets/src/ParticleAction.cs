/*
 * Sets the emission state of every ParticleSystem on GameObjects with objectTag and on their
 * children, and starts each of them. EMIT is the only mode. Init applies the effect and completes
 * at once. Done registers the action with InfoController under a scene key only when saveEffect is
 * true. type, bValue and saveEffect are added to storage; other fields pass through the base.
 */
using UnityEngine;
using System.Collections;

public class ParticleAction : ManipulateObjectAction {

    public enum ActionType {
        EMIT
    }

    public ActionType type;
    public bool bValue;
    public bool saveEffect = true;

    public ParticleAction() : this(ActionType.EMIT, string.Empty, Scene.None, false, true) {
    }

    public ParticleAction(ActionType type, string objectTag, Scene scene, bool bValue, bool saveEffect) : base(objectTag, scene) {
        this.type = type;
        this.bValue = bValue;
        this.saveEffect = saveEffect;
    }

    public override void Init(Agent agent) {
        base.Init(agent);
        ApplyEffect();
        isDone = true;
    }

    public override void ApplyEffect () {
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(objectTag);
        // Scene.None applies the effect in any level; otherwise it runs only when the named scene
        // is the loaded level.
        if (scene == Scene.None || scene.ToString() == Application.loadedLevelName) {
            foreach (GameObject gameObject in gameObjects) {
                
                switch (type) {
                    case ActionType.EMIT:
                        foreach (ParticleSystem particle in gameObject.GetComponentsInChildren(typeof(ParticleSystem))) {
                            // bValue turns emission on or off, and Play is called either way; with
                            // bValue false, the system is started with emission disabled.
                            particle.enableEmission = bValue;
                            particle.Play ();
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
        // With saveEffect false, the effect is still applied in Init but is not registered, so
        // nothing is stored for this scene.
        if (saveEffect) {
            // For example, with scene None and "Village" loaded, the key is "Village".
            string key = scene == Scene.None ? Application.loadedLevelName : scene.ToString();
            InfoController.get.RegisterEffect<ParticleAction>(this, key, delegate(InfoController.TypeDataPair tdp) {
                // Matches only entries of exactly this runtime type whose stored objectTag is a
                // string equal to this one.
                if(tdp.type == this.GetType() && tdp.data.ContainsKey("objectTag") && tdp.data["objectTag"] is string && (string)tdp.data["objectTag"] == this.objectTag) {
                    return true;
                }
                return false;
            });
        }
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
            returnHash["bValue"] = bValue;
            returnHash["saveEffect"] = saveEffect;
            return returnHash;
        }
        // Each unboxing throws if its entry is missing, so stored data must hold all three keys.
        set {
            base.storageData = value;
            type = (ActionType)value["type"];
            bValue = (bool) value["bValue"];
            saveEffect = (bool) value["saveEffect"];
        }
    }

    public override Hashtable storageDataDefaults {
        get {
            Hashtable returnHash = base.storageDataDefaults;
            returnHash["type"] = ActionType.EMIT;
            returnHash["bValue"] = false;
            returnHash["saveEffect"] = true;
            return returnHash;
        }
    }
}
