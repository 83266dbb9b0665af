/*
 * Singleton that starts the sailing mini game in Start and chooses the route from progress flags.
 * Without "FirstSailingGameDone" it loads SeelandToJutland; without "SecondSailingGameDone" it
 * loads JutlandToEngland; otherwise it loads EnglandToSeeland.
 */
using UnityEngine;

public class SailingMiniGameController : MonoBehaviour
{
    private static SailingMiniGameController _singleton;

    public SailingMiniGameController() { }

    public static SailingMiniGameController singleton {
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
	
    public void Quit() {
        Debug.LogError("TODO: implement quit functionality");
    }

    // Use this for initialization
    void Start () {
        // Load a map
        if (!InfoController.get.IsVariableSet("FirstSailingGameDone")) {
            StartGame(Config.Map.SeelandToJutland);
        } else if (!InfoController.get.IsVariableSet("SecondSailingGameDone")) {
            StartGame(Config.Map.JutlandToEngland);
        } else {
            StartGame(Config.Map.EnglandToSeeland);
        }
    }

    public void StartGame(Config.Map map) {
        // The map is loaded first so that Config's start and destination markers are set before
        // the game logic starts.
        Config.singleton.LoadMap(map);
        GameLogic.singleton.StartGame();
    }
	
    // Update is called once per frame
	void Update () {}
}
