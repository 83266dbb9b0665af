/*
 * Keeps the mission templates and spawns one of them, by name, as the running mission. The static
 * get accessor loads the controller from Resources on first use and calls Init whenever the static
 * refresh flag is set. SpawnMission copies the first template whose name matches, keeps the copy
 * across scene loads, and calls its Init; currentMission then returns that copy.
 */
using UnityEngine;
using System.Collections.Generic;

// controls what mission is currently running

public class MissionController : MonoBehaviour
{
    /// <summary>
    /// Set by first access and by AddNewMission; while it is true, every get call runs Init.
    /// </summary>
    static public bool refresh = false;
    Mission _currentMission = null;
    public Mission currentMission
    {
        get{return _currentMission;}
    }
    
    #region Core
    static MissionController instance = null;
	static public MissionController get
	{
		get
		{
			if(instance == null)
			{
				// The returned component belongs to the loaded asset itself, not to an
				// instantiated copy.
				instance = Resources.Load("Standard/EditMode/MissionController",typeof(MissionController)) as MissionController;
                MissionController.refresh = true;
			}
			
            if(refresh) instance.Init();
            
            return instance;
		}
	}

    void Init ()
    {
    }
    #endregion
    
	public Mission[] missions = new Mission[0]; // list of all missions
    
    /// <summary>
    /// Null slots are skipped; the result is true if any template has this name.
    /// </summary>
    public bool MissionExist (string missionName)
    {
        foreach(Mission mis in missions)
        {
            if(mis)
            {
                if(mis.missionName == missionName) return true;
            }
        }
        return false;
    }
    
    public Mission GetMissionTemplate (string missionName)
    {
        foreach(Mission mis in missions)
        {
            if(mis && mis.missionName == missionName)
            {
                return mis;
            }
        }
        Debug.LogWarning(string.Format("No mission named {0} found in mission controller",missionName));
        return null;
    }
    
    public void SpawnMission (string missionName)
    {
        if(MissionExist(missionName))
        {
            // Each call makes a new copy and replaces _currentMission; the earlier copy is not
            // destroyed here.
            _currentMission = Instantiate(GetMissionTemplate(missionName)) as Mission;
            DontDestroyOnLoad(_currentMission);
            _currentMission.Init();
        } else {
            Debug.LogWarning(string.Format("No mission with name {0} found",missionName));
        }
    }
	
	public List<Mission> GetMissionList ()
	{
		// A new list, so adding to or removing from it leaves the missions array unchanged.
		return new List<Mission>(missions);
	}
    
    public string[] GetMissionNames ()
    {
        string[] names = new string[missions.Length];
        for(int i = 0; i < missions.Length; i++)
        {
            // Null slots give an empty name, so indices stay aligned with the missions array.
            names[i] = missions[i] ? missions[i].missionName : string.Empty;
        }
        return names;
    }

    #region Editor functions
    [ContextMenu("Add New Mission")]
    void AddNewMission ()
	{
		gameObject.AddComponent(typeof(Mission));
		refresh = true;
	}
	#endregion
}
