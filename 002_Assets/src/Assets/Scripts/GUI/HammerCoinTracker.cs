/*
 * Counts the coins and hammers placed in each loaded scene and keeps the results in the
 * InfoController variable "CountedScenes", a dictionary keyed by scene name. A single tracker
 * persists across scene loads: get finds or creates it lazily, and Awake keeps the first instance
 * and destroys later duplicates. On each level load it reads the stored dictionary and, for any
 * scene not yet counted other than "Menu", counts the children of "Coins <scene>" and "Hammers
 * <scene>" and writes the entry back. The total getters re-read the variable and sum over all
 * scenes, and Clear empties it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HammerCoinTracker : MonoBehaviour
{
    // Singleton
    private static HammerCoinTracker instance = null;
    private Dictionary<string, SceneCollectablesData> dataList = new Dictionary<string, SceneCollectablesData>();

    public static HammerCoinTracker get
    {
        get
        {
            if (instance == null)
            {
                // An existing tracker found in the scene is reused and still marked to persist.
                instance = FindObjectOfType(typeof(HammerCoinTracker)) as HammerCoinTracker;
                if (instance == null)
                {
                    Debug.LogWarning(string.Format("No HammerCoinTracker found in scene. Creating one now"));
                    instance = new GameObject().AddComponent<HammerCoinTracker>();
                    instance.name = "HammerCoinTracker";
                    instance.Init();
                }
                else
                {
                    instance.Init();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // A tracker that arrives with a newly loaded scene destroys its own GameObject, so only
        // the first one survives.
        if(instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            instance.Init();
        }
    }

    void Init()
    {
        // Passing the component keeps its whole GameObject alive across scene loads.
        DontDestroyOnLoad(instance);
    }

    void OnLevelWasLoaded()
    {
        // The dictionary is reloaded from InfoController each time, so counts stored elsewhere,
        // such as by a loaded game, replace the local copy.
        dataList = InfoController.get.GetVariable<Dictionary<string, SceneCollectablesData>>("CountedScenes", new Dictionary<string, SceneCollectablesData>());

        // Each scene is counted only once; later visits keep the first recorded counts.
        if(!dataList.ContainsKey(Application.loadedLevelName) && Application.loadedLevelName != "Menu")
        {
            GameObject coins = GameObject.Find("Coins "+Application.loadedLevelName);
            GameObject hammers = GameObject.Find("Hammers "+Application.loadedLevelName);

            int hammersCount = 0;
            int coinsCount = 0;

            if(coins != null)
            {
                // childCount counts only direct children, so a Coins object holding 12 child coins
                // gives 12.
                coinsCount = coins.transform.childCount;
            }
            else
            {
                Debug.LogWarning(string.Format("HammerCoinTracker could not find 'Coins {0}'. Is this by design?", Application.loadedLevelName));
            }
            
            
            if(hammers != null)
            {
                hammersCount = hammers.transform.childCount;
            }
            else
            {
                Debug.LogWarning(string.Format("HammerCoinTracker could not find 'Hammers {0}'. Is this by design?", Application.loadedLevelName));
            }

            // The collected count always starts at 0 when a scene is first recorded.
            dataList.Add(Application.loadedLevelName, new SceneCollectablesData(coinsCount, 0, hammersCount));
            InfoController.get.SetVariable("CountedScenes", dataList);
        }
    }

    public int GetTotalNumberCoins()
    {
        int total = 0;

        dataList = InfoController.get.GetVariable<Dictionary<string, SceneCollectablesData>>("CountedScenes", new Dictionary<string, SceneCollectablesData>());

        foreach (var data in dataList)
        {
            total += data.Value.CoinsInScene;
        }

        return total;
    }
    
    public int GetTotalNumberHammers()
    {
        int total = 0;

        dataList = InfoController.get.GetVariable<Dictionary<string, SceneCollectablesData>>("CountedScenes", new Dictionary<string, SceneCollectablesData>());

        foreach (var data in dataList)
        {
            total += data.Value.HammersInScene;
        }

        return total;
    }

    public void Clear()
    {
        dataList = new Dictionary<string, SceneCollectablesData>();
        InfoController.get.SetVariable("CountedScenes", dataList);
    }
    
    public void CountCurrentScene()
    {
        // Reruns the level-load count, which records the current scene only if it is not already
        // in the dictionary.
        OnLevelWasLoaded();
    }
}

/// <summary>
/// Holds the counts for one scene in storable form; storageData maps each field to a Hashtable
/// entry of the same name and back.
/// </summary>
public struct SceneCollectablesData : IStorable
{
    public int CoinsInScene;
    public int CoinsCollectedInScene;
    public int HammersInScene;

    public SceneCollectablesData(int coins, int coinsCollected, int hammers)
    {
        this.CoinsInScene = coins;
        this.CoinsCollectedInScene = coinsCollected;
        this.HammersInScene = hammers;
    }

    public string storageID
    {
        get
        {
            // The runtime type name serves as the storage ID, so every instance shares the same
            // ID.
            return GetType().ToString();
        }
    }

    public Hashtable storageData
    {
        get
        {
            Hashtable h = new Hashtable();
            h["CoinsInScene"] = CoinsInScene;
            h["CoinsCollectedInScene"] = CoinsCollectedInScene;
            h["HammersInScene"] = HammersInScene;
            return h;
        }
        set
        {
            // The setter casts each entry to int, so the table must contain all three keys holding
            // boxed int values.
            CoinsInScene = (int)value["CoinsInScene"];
            CoinsCollectedInScene = (int)value["CoinsCollectedInScene"];
            HammersInScene = (int)value["HammersInScene"];
        }
    }

    public Hashtable storageDataDefaults
    {
        get 
        {
            Hashtable table = new Hashtable();
            table["CoinsInScene"] = 0;
            table["CoinsCollectedInScene"] = 0;
            table["HammersInScene"] = 0;
            return table;
        }
    }
}
