using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The main controller, which updates the agents and signals.
/// </summary>
public class MainController : MonoBehaviour, IStorable
{
	public event SignalHandler signalEvent;
	public event Callback pauseEvent;
	public event Callback unpauseEvent;
	public event BetaSignalHandler betaSignal;
	public event Callback clearEvent;
	
	private static bool _isApplicationQuitting = false;
	
	private bool levelJustLoaded;
	
	private bool _isLoading = false;
	
	public string spawnMissionName = string.Empty;
	
	private string _currentMissionName = string.Empty;
	
	public List<Agent> agents = new List<Agent>();
	
	private List<string> loadedLevels = new List<string>();
		
	private int lastCall = -1;
	
	#region Signal (Old)
	protected int signalFrame = -1;
	protected List<string> sentSignals = new List<string>();
	/// <summary>
	/// Sends a signal based on the string "signal". Only for editor use.
	/// </summary>
	public string signal = string.Empty;
	#endregion
	
	#region Instance Handling
	// Private instance of the MainController
	private static MainController instance = null;
	
	/// <summary>
	/// Gets the current, and single (static), MainController.
	/// The current implementation searches for the instance in the scene, but will instansiate an instance of the
	/// MainController resource if no instance can be found.
	/// </summary>
	/// <value>The MainController</value>
	public static MainController get
	{
		get
		{
			// Work around until the controllers can be decoupled
			if(Application.isPlaying)
			{
				// If there's currently no instance of MainController...
				if (instance == null && !isApplicationQuitting)
				{
					// ... try to locate existing MainController in the scene...
					GameObject mainController = GameObject.Find("MainController");
					if (mainController != null)
					{
						instance = mainController.GetComponent<MainController>();
					}
					
					// ...if the instance cannot be located, -instansiate this prefab...
					if (instance == null)
					{
						Debug.LogWarning("There is no MainController in the scene, instanciating one");
						instance = Instantiate(Resources.Load("Standard/InScene/MainController", typeof(MainController))) as MainController;
                        instance.Init();
					}
				}

				return instance;
			}
			else
			{
				Debug.LogError("MainController not available in edit mode");
				return null;
			}
		}
	}

	public static bool exist
	{
		get
		{
			return (instance != null);
		}
	}

	public static void QuitApplication(){
        if (Application.platform == RuntimePlatform.OSXWebPlayer
            || Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            // Web player builds cannot quit, so the page first defines a function that navigates
            // away and then calls it.
            Application.ExternalEval("function CloseQuitExit() { document.location = 'http://www.game-site.example'; }");
            Application.ExternalCall("CloseQuitExit");
        }
        else
        {
            Application.Quit();
        }
		
		if(Application.isEditor){
			Debug.Log("If this was a real build, the application had now been closed.");
		}
	}
	
	void Awake()
	{
		// Makes sure there is only one MainController
		if (instance != null && instance != this)
		{
		    Destroy(gameObject);
		    enabled = false;
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(this);

			Init();
		}
	}

	/// <summary>
	/// Called from Awake and when get spawns the prefab. OnLevelWasLoaded is invoked by hand
	/// because Unity does not send it for the scene the controller starts in.
	/// </summary>
	void Init()
	{
		// Begins to load localization textures in the background
		LocalizationController.get.Touch();
		
		// Begins to load assets in the background
		AssetController.get.Touch();
		
		// Begins to load voice-acting in the background
		VoiceController.get.Touch();
		
		// Builds mission list
		MissionController.get.GetMissionList();
		
		OnLevelWasLoaded(Application.loadedLevel);
	}
	#endregion Instance Handling

	/// <summary>
	/// Gets a value indicating whether this application is quitting.
	/// </summary>
	public static bool isApplicationQuitting
	{
		get
		{
			return _isApplicationQuitting;
		}

		private set
		{
			_isApplicationQuitting = value;
		}
	}

	void OnApplicationQuit()
	{
		isApplicationQuitting = true;
	}

	/// <summary>
	/// Returns the name of the current mission
	/// </summary>
	public string currentMissionName
	{
		get
		{
			return _currentMissionName;
		}
	}

	/// <summary>
	/// Returns an copy of the list of agents, for iteration in the scene
	/// </summary>
	public Agent[] agentsCopy
	{
		get
		{
			return agents.ToArray();
		}
	}
	
	public static bool isWebPlayer
	{
		get
		{
			return Application.platform == RuntimePlatform.OSXWebPlayer ||
				Application.platform == RuntimePlatform.WindowsWebPlayer;
		}
	}

	/// <summary>
	/// Converts the list of level names to an array, usefull for saving the infomation between scenes.
	/// </summary>
	/// <value>The loaded levels names as an array.</value>
	private string[] loadedLevelsArray
	{
		get
		{
			string[] array = new string[loadedLevels.Count];
			loadedLevels.CopyTo(array);
			return array;
		}
		set
		{
			loadedLevels = new List<string>();
			foreach (string level in value)
			{
				loadedLevels.Add(level);
			}
		}
	}
	
	/// <summary>
	/// Called when the level was loaded.
	/// </summary>
	/// <param name="level">The level that was loaded.</param>
	void OnLevelWasLoaded(int level)
	{
		// In editor mode OnLevelLoaded is called for any playmode changes, 
		// we don't want then to trigger anything
		if (instance == this && lastCall != Time.frameCount)
		{
			// Hack: Always spawn test mission in menu
			if(Application.loadedLevelName == "Menu")
			{
				spawnMissionName = "Vikings";
			}
			
			if (spawnMissionName != string.Empty)
			{
				MissionController.get.SpawnMission(spawnMissionName);

                // Note: we used to set the spawn mission to empty string immediately, but actually it seems
                // that one frame later, spawnmissionName becomes the loaded missions name. Thus this line always
                // ended up with the mission name as the spawn mission name.
				_currentMissionName = spawnMissionName;
				spawnMissionName = string.Empty;
			}

			levelJustLoaded = true;
			lastCall = Time.frameCount;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (levelJustLoaded)
		{
			
			levelJustLoaded = false;
			
			// Sent from the first Update after a load. For example, level "Menu" gives
			// "s__MenuLoad", and "s__MenuFirstLoad" the first time only. loadedLevels is saved and
			// restored, so FirstLoad is not repeated after loading a save.
			SendSignal("s__" + Application.loadedLevelName + "Load"); //This is added to allow load/save after scenewment is finished

			// If its the first time the level is loaded, send out a signal
			if (!loadedLevels.Contains(Application.loadedLevelName))
			{
				SendSignal("s__" + Application.loadedLevelName + "FirstLoad");
				loadedLevels.Add(Application.loadedLevelName);
			}
		}
		
		//This is used in agentsD.Execute of cutscenes.
		CameraController.get.cutscene = false;

		ExecuteAgents();
		UpdatePuppets();
		
		if (MouseController.exist)
		{
			MouseController.get.DoUpdate();
		}
	}
	
	public void PauseGame()
	{
		Time.timeScale = 0;
		if (pauseEvent != null)
		{
			pauseEvent();
		}
	}

	public void UnpauseGame()
	{
		Time.timeScale = 1;
		if (unpauseEvent != null)
		{
			unpauseEvent();
		}
	}

	/// <summary>
	/// Sends a signal to all agents listing for that particular signal.
	/// </summary>
	/// <param name="signal">The signal being sent.</param>
	public void SendSignal(string signal)
	{
		if (signal != string.Empty)
		{
			InfoController info = InfoController.get;
			
			// In a beta demo a "DemoStop" signal is swallowed: betaSignal fires instead, and the
			// signal is neither registered nor broadcast.
			if (info.GetVariable("IsRunningBetaVersion", false) 
				&& signal.Contains("DemoStop") 
				&& info.IsVariableSet("Demo")
				&& betaSignal != null)
			{
				betaSignal();
				return;
			}
			else
			{
				RegisterSignal(signal);
				
				if (signalEvent != null)
				{
					signalEvent(signal);
				}
			}
		}
	}
	
	public bool SignalSentThisFrame(string signal)
	{
		return sentSignals.Contains(signal);
	}
	
	protected void RegisterSignal(string signal)
	{
		// The list is cleared at the first signal of a new frame.
		if (signalFrame != Time.frameCount)
		{
			signalFrame = Time.frameCount;
			sentSignals.Clear();
		}
		
		sentSignals.Add(signal);
	}

	private void ExecuteAgents()
	{
		bool executed;

		// Execute the agents untill no agents were executed for a frame
		do
		{
			// Passes repeat until no agent reports work, so chains of signals settle within one
			// frame. An agent whose Execute keeps returning true keeps this loop from ending. The
			// copy lets agents be added or removed during Execute.
			executed = false;
			foreach (Agent agent in agentsCopy)
			{
				executed |= agent.Execute();
			}
		} while (executed);
	}
	
	private void UpdatePuppets()
	{
		// Iterates the live list, so agents must not be added or removed from UpdatePuppet.
		foreach (Agent agent in agents)
		{
			agent.UpdatePuppet();
		}
	}

	public void ClearScene()
	{
		GameObject steamManager = GameObject.Find("SteamManager");
		GameObject[] dontDestroyObjects =
		{
			gameObject,
			GUIController.get.gameObject,
			CameraController.get.gameObject,
			AudioController.get.gameObject,
			LevelLoader.get.gameObject,
			steamManager
		};

		Object[] gameObjects = FindObjectsOfType(typeof(GameObject));
		foreach (GameObject sceneObject in gameObjects)
		{
			if (Utilities.isDescendentOf(sceneObject, dontDestroyObjects)) continue;
			
			// Make sure that all coroutines, in the objects to be destroyed, end
			Component[] scripts = sceneObject.GetComponents(typeof(MonoBehaviour));
			foreach (MonoBehaviour script in scripts)
			{
				script.StopAllCoroutines();
			}
			Destroy(sceneObject);
		}

		// Only signal listeners are dropped. Pause, unpause, beta and clear subscribers stay.
		signalEvent = null;
		loadedLevels = new List<string>();
		_currentMissionName = string.Empty;

		InfoController.get.Clear();
		
		GUIController.get.Clear();
		
		CameraController.get.Clear();
		
		// Do not clear ingame gui in credits, so it can animate weels down
		if(Application.loadedLevelName != "Credits")
		{
			IngameGUI.get.Clear();
		}
		
		if (clearEvent != null)
		{
			clearEvent();
		}
	}
	
	#region Editor Tools
	[ContextMenu("SendSignal")]
	void DoSend()
	{
		if(Application.isPlaying)
		{
			SendSignal(signal);
		}
	}
	#endregion Editor Tools
	
	#region Storage
	public bool isLoading
	{
		get
		{
			return _isLoading;
		}
		private set
		{
			_isLoading = value;
		}
	}
	
	public string storageID
	{
		// Ensures that the MainController is the only instance of itself
		get
		{
			// The type name serves as a fixed ID, so there is one save entry for this controller.
			return this.GetType().ToString();
		}
	}

	public Hashtable storageData 
	{
		get
		{
			Hashtable data = new Hashtable();
			
			data["loadedLevelName"] = Application.loadedLevelName;
			// The running mission is saved under spawnMissionName, so a load spawns it again
			// through OnLevelWasLoaded.
			data["spawnMissionName"] = currentMissionName;

			data["loadedLevels"] = loadedLevelsArray;
			
			//Needed for restart
			data["agents.Count"] = agents.Count;
				
			for (int i = 0; i < agents.Count; i++)
			{
				data["agents[" + i + "].storageID"] = agents[i].storageID;
				data["agents[" + i + "].data"] = agents[i].storageData;
			}
					
			data["cameraController"] = CameraController.get.storageData;
			
			// Fixes loaded variables
			data["infoController"] = InfoController.get.storageData;
			
			return data;
		}
		
		set
		{
			// isLoading stays true until LoadTheRest finishes, one frame after the agents and
			// camera are restored.
			isLoading = true;
			
			ClearScene();
			
			// Must be set before LevelLoader.Load so the mission is spawned when the level
			// arrives.
			spawnMissionName = (string)value["spawnMissionName"];
			loadedLevelsArray = (string[])value["loadedLevels"];

			LevelLoader.get.Load((string)value["loadedLevelName"]);
			
			// Waits until everything is loaded before loading the rest of the save
			StartCoroutine("LoadTheRest", value);
		}
	}

	public Hashtable storageDataDefaults 
	{
		get
		{
			Hashtable data = new Hashtable();
			
			data["spawnMissionName"] = string.Empty;
			data["variables"] = new Hashtable();
			data["loadedLevels"] = new string[0];
			data["agents.Count"] = 0;
					
			// This getter has side effects: reading it resets InfoController and CameraController
			// to their defaults.
			InfoController.get.storageData = InfoController.get.storageDataDefaults;
			CameraController.get.storageData = CameraController.get.storageDataDefaults;
					
			return data;
		}
	}
	
	IEnumerator LoadTheRest(Hashtable value)
	{
		// Waits for level to be loaded
		while (LevelLoader.get.isLoading)
		{
			yield return 0;
		}

		InfoController.get.storageData = (Hashtable)value["infoController"];
		int agentsCount = (int)value["agents.Count"];

		Dictionary<string, Hashtable> agentsToLoad = new Dictionary<string, Hashtable>();
		for (int i = 0; i < agentsCount; i++)
		{
			// Agents are matched by storageID, not by index. A duplicate ID throws from
			// Dictionary.Add.
			agentsToLoad.Add((string)value["agents[" + i + "].storageID"], (Hashtable)value["agents[" + i + "].data"]);
		}

		foreach (Agent agent in agents)
		{
			// Find the right data corresponding to this agent
			if (agentsToLoad.ContainsKey(agent.storageID))
			{
				agent.storageData = agentsToLoad[agent.storageID];
				agentsToLoad.Remove(agent.storageID);
			}
			else
			{
				Debug.LogWarning(string.Format("Could not match agent to savedata. ID: {0}", agent.storageID));
			}
		}
		
		if (agentsToLoad.Count > 0)
		{
			Debug.LogWarning(string.Format("{0} loaded agents were matched to an exsisting agent", agentsToLoad.Count));
			
			foreach (KeyValuePair<string, Hashtable> kvp in agentsToLoad)
			{
				Debug.LogWarning(string.Format("storageID: {0}", kvp.Key));
			}
		}
		
		CameraController.get.storageData = (Hashtable)value["cameraController"];
		
		yield return 0;
		
		// Finished loading
		isLoading = false;
	}
	#endregion Storage
}

/// <summary>
/// This class is merely used to keep all the Storage implementations in one place
/// We don't want to split the methods out to an external script, because the storageData functions
/// never would become frame independent if that moved to core. We should strive to keep things that should
/// stay synchronous, and be executed at a very early phase in a single method, and not spread in Update functions
/// throughout the code. As Unity provides no granular control over frame-based updates, we therefore need to make one
/// fat method, as at this phase in development making an Update hierarchy isn't feasible.
/// </summary>
public class GameController_Storage {}
