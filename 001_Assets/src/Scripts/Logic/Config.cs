/*
 * Scene-wide singleton that holds tuning values for the ship, camera, modifiers and storms, plus
 * the three route maps. LoadMap activates one map and picks out its start and destination markers,
 * which other code reads through startPosition and endPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class Config : MonoBehaviour
{
    public enum Map : int {
        SeelandToJutland,
        JutlandToEngland,
        EnglandToSeeland
    }

    private static Config _singleton;
    public Config() { }

    public static Config singleton {
        get {
            return _singleton;
        }
    }

    void Awake() {
        // A second instance only logs an error and then replaces the first.
        if(_singleton != null) {
            Debug.LogError("Class should be treated as a singleton");
        }
        _singleton = this;
    }

    // World config ////////////////////////////////////////////
    public void LoadMap(Map map) {
        // An undefined Map value matches no case, leaving currentMap null so that SetActive
        // throws.
        currentMap = null;

        switch(map) {
            case Map.SeelandToJutland:
                currentMap = seelandToJutland;
            break;
        case Map.JutlandToEngland:
                currentMap = jutlandToEngland;
            break;
        case Map.EnglandToSeeland:
                currentMap = englandToSeeland;
            break;
        }
        // The map is activated before the search because GetComponentsInChildren skips inactive
        // objects by default.
        currentMap.SetActive(true);
        var objects = new List<PropController>(currentMap.GetComponentsInChildren<PropController>());

        // Find returns null when no prop has the type and the .gameObject access then throws, so
        // each map needs a Start prop and a Destination prop.
        startPosition = objects.Find(p => { return p.type == PropController.Type.Start;}).gameObject;
        endPosition = objects.Find(p => { return p.type == PropController.Type.Destination;}).gameObject;
        // Hidden after the lookup, but its transform is still read, for example by Ship.Reset for
        // the start pose.
        startPosition.SetActive(false);
    }

    void Start() {
    }

    void Update() {
    }

    // Ship config /////////////////////////////////////////////
    public float shipRotationSpeed;

    public float shipMovementSpeed;
    public float shipMovementAcceleration;
    public float shipRotationAcceleration;
    public float bounceback;

    // Camera config ///////////////////////////////////////////
    public int cameraDistance;
    public float cameraAzimuth;

    public float cameraZenith;

    // Modifer config //////////////////////////////////////////
    public float speedModiferBoost;
    public float speedModiferExpiration;

    public float timeModiferSlowdown;
    public float timeModiferExpiration;

    // Routepilot config ///////////////////////////////////////
    public GameObject startPosition;
    public GameObject endPosition;

    // Storm config ////////////////////////////////////////////
    public float minTimeBeforeChangeInWinDirection;
    public float chanceOfNewStormPrSecond;
    public float stormDistanceToShipAtSpawnMin;
    public float stormDistanceToShipAtSpawnMax;

    public float stormSpeedVarianceMin;
    public float stormSpeedVarianceMax;

    public float windSpeedMax;
    public float windSpeedMin;

    // Maps ////////////////////////////////////////////////////
    public GameObject currentMap;
    public GameObject seelandToJutland;
    public GameObject jutlandToEngland;
    public GameObject englandToSeeland;
}
