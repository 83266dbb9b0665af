/*
 * Mirrors storm models as scene objects. Spawn and destroy events create or remove an instance of
 * the prototype, kept in a dictionary keyed by model. Every frame each instance is moved to its
 * model's position, and a new game destroys all existing instances. The latest wind speed from the
 * wind event is also stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class StormController : MonoBehaviour {

    static StormController _singleton;

    public GameObject stormPrototype;

    public Dictionary<Storm, GameObject> storms;

    public Vector3 windSpeed;

    public static StormController singleton {
        get {
            return _singleton;
        }
    }

    void Awake() {
        if (_singleton != null) {
            Debug.LogError("Class should be treated as a singleton");
        }
        _singleton = this;

        GameEvents.gameStarted += GameStarted;

        GameEvents.StormSpawned += StormSpawned;
        GameEvents.StormDestroyed += StormDestroyed;
        GameEvents.windDirectionChanged += delegate(GameState state) {
            windSpeed = state.windSpeed;
        };

        storms = new Dictionary<Storm, GameObject>();
    }

    void GameStarted(GameState state) {
        // Remove all storms
        foreach (var storm in storms.Keys) {
            var go = storms[storm];
            Destroy(go);
        }

        storms = new Dictionary<Storm, GameObject>();
    }

    void StormSpawned(Storm storm) {
        var instance = Instantiate(stormPrototype) as GameObject;

        // Associate the model with the gameobject
        storms.Add(storm, instance);

        // Associate the gameobject with the model
        instance.GetComponent<PropController>().model = storm;
    }

    void StormDestroyed(Storm storm) {
        // An unknown storm makes the indexer throw KeyNotFoundException; the Add in StormSpawned
        // likewise throws if the same storm is spawned twice.
        var instance = storms[storm];
        storms.Remove(storm);
        Destroy(instance);
    }

    void Update() {
        foreach (Storm storm in storms.Keys) {
            storms[storm].transform.position = storm.position;
        }
    }

}
