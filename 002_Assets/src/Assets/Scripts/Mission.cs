using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Mission : MonoBehaviour
{
	[System.Serializable]
	public class ScenePrefabCollection
	{
		public Scene scene;
		public string escapeSignal = string.Empty;
		public GameObject[] prefabs = new GameObject[0];
	}
	
	public class OrderComparer : IComparer<Mission>
	{
	    public int Compare(Mission x, Mission y)
	    {
	        if(x == null) return -1;
			if(y == null) return 1;
			// Clamp keeps the result to -1, 0 or 1. A null x always sorts first, even when y is
			// also null.
			return Mathf.Clamp(x.order - y.order, -1, 1);
	    }
	}
	
	public string missionName = string.Empty;
	public int order = 0;
	public GameObject[] globalPrefabs = new GameObject[0];
	public ScenePrefabCollection[] scenePrefabs = new ScenePrefabCollection[0];
	public Scene startScene;
	
	private bool registered = false;
	
	// calls on the same frame means a new level was loaded and should be controlled
	private int lastCall = -1;
	
	/// <summary>
	/// This function must be called manully since no scene with the MissionController will be loaded
	/// </summary>
	public void Init()
	{
		//------------ Spawn global objects
		foreach(GameObject go in globalPrefabs)
		{
			if(go)
			{
				GameObject spawn = Instantiate(go) as GameObject;
				// Global objects are parented to the mission and kept across scene loads.
				spawn.transform.parent = transform;
				
				DontDestroyOnLoad(spawn);
			}
		}
		//-------------
		
		// Since the mission is initialized after the level is loaded, send levelwaswloaded manually
		OnLevelWasLoaded(Application.loadedLevel);
		
		// tell the MissionController that the mission successfully spawned with all it needs
		OnMissionSpawn();
	}
	
	//-------------------------------------------------
	// Observer pattern registration
	//-------------------------------------------------
	protected virtual void OnEnable()
    {
        // The registered flag stops a second subscription. If no MainController exists when this
        // is enabled, Signal stays unhooked until the next enable.
        if(MainController.exist && !registered)
        {
            MainController.get.signalEvent += Signal;
            registered = true;
        }
    }
    
    protected virtual void OnDisable()
    {
        if(MainController.exist)
        {
            MainController.get.signalEvent -= Signal;
            registered = false;
        }
    }
    
    //------------------------------------------------
    // Signalevent handler
    //------------------------------------------------
    public virtual void Signal (string signal)
	{
        if(signal == "_ShowDebrief")
            Debug.Log("GOTO DEBRIEF");
	}
	
	//-------------------------------------------------
	// Handles spawning of level prefabs
	//-------------------------------------------------
	private void OnLevelWasLoaded (int level)
	{
		// if loading the same level again (within the same frame)
		if(lastCall != Time.frameCount) // check if called in the same frame
		{
			ScenePrefabCollection spc = GetCurrentScenePrefabCollection();
			foreach(GameObject p in spc.prefabs)
			{
				if(p)
				{
					Instantiate(p);
				}
			}
			
			Invoke("DoApplyStoredObjectStates",0); // prefabs arent instantiated until next frame
			
			// The frame is recorded only after spawning, so the check above compares against the
			// last handled load.
			lastCall = Time.frameCount;
			LevelWasLoaded();
		}
	}
	
	// Will apply stored object states from the savegame, invoked to make sure prefabs are instantiated before apply the states
	private void DoApplyStoredObjectStates()
	{
		InfoController.get.ApplyStoredObjectStates();
	}
	
	// store virtual version of OnLevelWasLoaded for subclasses to inherit, using observer pattern
	protected virtual void LevelWasLoaded()
	{
		
	}
	
	// when mission initiate properly
	protected virtual void OnMissionSpawn()
	{
		
	}
	
	//-------------------------------------------------
	// Clear up prefablist when parameters are changed
	//-------------------------------------------------
	private void OnValidate()
	{
		// Makes the controller re-run Init on its next access after an inspector edit.
		MissionController.refresh = true;
		
		Utilities.TrimArray(ref globalPrefabs);
	}
	
	//-------------------------------------------------
	// Get all objects to spawn in a certain scene	
	//-------------------------------------------------
	public ScenePrefabCollection GetCurrentScenePrefabCollection ()
	{
		return GetPrefabCollection(Application.loadedLevelName);
	}
	
	public ScenePrefabCollection GetPrefabCollection (string scene)
	{
		foreach(ScenePrefabCollection spc in scenePrefabs)
		{
			// Compares the scene value's name with the loaded level name. If nothing matches, an
			// empty collection is returned, so callers can loop without a null check.
			if(scene == spc.scene.ToString())
			{
				return spc;
			}
		}
		
		return new ScenePrefabCollection();
	}
}
