using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the food timer, route activation and end-of-game messages. The static get property finds or
/// creates the single instance.
/// </summary>
public class SailingGameController : MonoBehaviour
{
    public GameObject[] SailingRoutes;

    #region Private fields
	private static SailingGameController instance = null;
	private float _timeAtGameStart;
	private float _timeSinceGameStart;
	private SailingRoute currentSailingRoute;
	private bool _gameRunning;

	[HideInInspector]
	public float foodRemaining;
	private float foodAmount = 10f;
	private float foodAmountExtra;

	Transform ship;

	public GameObject foodPickupPrefab;
	private List<GameObject> pickedUpFoodObjects = new List<GameObject>();
	#endregion

    #region Properties
    public float TimeAtGameStart
	{
		get{ return _timeAtGameStart;  }
		set{ _timeAtGameStart = value; }
	}
	public float TimeSinceGameStart
	{
		get{ return _timeSinceGameStart; }
		private set{ _timeSinceGameStart = value; }
	}
	public bool GameRunning
	{
		get { return _gameRunning; }
		set { _gameRunning = value; }
	}

	public float FoodTimeRemaining
	{
		get	{ return foodRemaining; }
	}


	/// <summary>
	/// Lazily finds the scene instance or creates one. Awake destroys any later duplicate.
	/// </summary>
	public static SailingGameController get
	{
		get
		{
            // If we do not have a current instance
            if (instance == null) {

				// Search the scene for an instance
				instance = FindObjectOfType(typeof (SailingGameController)) as SailingGameController;

				// If no instance is found in scene
				if (instance == null) {

					// Create an error for debugging purposes
					Debug.LogError (string.Format("No HammerCoinTracker found in scene. Creating one now"));

					// We must create our instance instead
					instance = new GameObject().AddComponent<SailingGameController>();
					instance.name = "SailingGameController";

					// Initialize the object that we just created
					instance.Init ();

				} else {

					// Initialize the object that we already have
					instance.Init ();
				}
			}

			// Return the instance of our class
			return instance;
		}
	}
    #endregion
    #region MonoBehaviour functions
    // Use this for initialization
    void Awake()
    {
        // If an instance is already allocated, and it's not us!
		if (instance != null && instance != this)
        {
            // Destroy our game object
			Destroy(gameObject);
        }
		else
        {
			// Set the instance to us
			instance = this;
			// Init the singleton instance
			instance.Init();
        }
    }

	void Init()
	{
	}
	
	void Start () 
	{
        // Set camera behaviour
		CameraController.get.SetBehaviour(new SailingCameraBehavior());

		ship = GameObject.Find("ShipController").transform;
		SetShipPosition();


	}

	void Update()
	{
		if (GameRunning)
		{
			TimeSinceGameStart = Time.time - _timeAtGameStart;

			// Food is counted in seconds: 10 at start, minus the time sailed, plus pickups. At 4 s
			// in with one pickup of 10, 16 remain.
			foodRemaining = foodAmount - TimeSinceGameStart + foodAmountExtra;
			if (foodRemaining <= 0f)
			{
				// EndGameFailure clears GameRunning, so this fires only once.
				EndGameFailure();
			}
		}
	}
    #endregion
    #region Controlling game and routes
    public void StartGame(SailingRoute route)
	{
		// Start timer
		TimeAtGameStart = Time.time;
		GameRunning = true;

		// SailingRoutes indices must match the enum values 0, 1 and 2. Any other route leaves idx
		// at 0 without activating a route.
		int idx = 0;
		switch (route) 
		{
            case SailingRoute.SeelandJutland:
                idx = 0;
				SailingRoutes[0].SetActive(true);
				currentSailingRoute = SailingRoute.SeelandJutland;
				break;
            case SailingRoute.JutlandEngland:
				idx = 1;
				SailingRoutes[1].SetActive(true);
				currentSailingRoute = SailingRoute.JutlandEngland;
				break;
            case SailingRoute.EnglandSeeland:
				idx = 2;
				SailingRoutes[2].SetActive(true);
				currentSailingRoute = SailingRoute.EnglandSeeland;
				break;
		}

		ReplaceFoodPickupObjects(idx);
	}

	void ReplaceFoodPickupObjects(int idx)
	{
		// Search for all Transforms with name "FoodPickup" and replace with foodpickup prefab.
		Transform[] allObjects = SailingRoutes[idx].gameObject.GetComponentsInChildren<Transform>();
		// GetComponentsInChildren skips inactive objects, so picked-up pickups are left alone here
		// and re-enabled by RestartGame.
		for (int i = 0; i < allObjects.Length; i++)
		{
			GameObject oldFoodPickup = allObjects[i].gameObject;
			if (oldFoodPickup.name == "FoodPickup")
			{
				GameObject newFoodPickup = Instantiate(foodPickupPrefab, oldFoodPickup.transform.position, oldFoodPickup.transform.rotation) as GameObject;
				// Keeps the name so a later StartGame replaces it again and the ship's name check
				// still matches.
				newFoodPickup.name = "FoodPickup";
				// A trigger makes the ship get OnTriggerEnter instead of a physical collision.
				newFoodPickup.collider.isTrigger = true;
				// Parented under the route so it is shown and hidden together with it.
				newFoodPickup.transform.parent = oldFoodPickup.transform.parent;
				Destroy(oldFoodPickup);
			}
		}
	}

    /// <summary>
    /// Called when player reaches destination island
    /// </summary>
	public void EndGame()
	{
		// Show congrats message - Different messages are shown depending on which game this sailing game is.
		if (!InfoController.get.IsVariableSet("FirstSailingGameDone"))
		{
			// The first unset progress flag picks the message. SetShipPosition uses the same order
			// to pick the route.
			HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Outro_1"], SailingGameModalController.ButtonConfig.RetryProceed);
		}
		else if (!InfoController.get.IsVariableSet("SecondSailingGameDone"))
		{
			HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Outro_2"], SailingGameModalController.ButtonConfig.RetryProceed);
		}
		else
		{
			HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Outro_3"], SailingGameModalController.ButtonConfig.RetryProceed);
		}
		
		//Last stat var added  is used to display score in Score screen
		int score = 30; // Start score is 30
		// The score is 30 plus the leftover food rounded up, so 12.3 seconds left gives 43.
		int foodScore = (int) Mathf.Ceil(FoodTimeRemaining); 
		score += foodScore;
		InfoController.get.ModifyVariable("Stat_Score", score); // The Score LINK statboard will pick up on this var since it is named with "Stat_" as a prefix
		
		GameRunning = false;
	}

    /// <summary>
    /// Shows failure message and stops game
    /// </summary>
	public void EndGameFailure()
	{
		if (!InfoController.get.IsVariableSet("FirstSailingGameDone"))
		{
			HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Failure_1"], SailingGameModalController.ButtonConfig.Failure);
		}
		else if (!InfoController.get.IsVariableSet("SecondSailingGameDone"))
		{
			HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Failure_2"], SailingGameModalController.ButtonConfig.Failure);
		}
		else
		{
			HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Failure_3"], SailingGameModalController.ButtonConfig.Failure);
		}
		
		GameRunning = false;
	}

    /// <summary>
    /// Called when player replays the sailing game. Also called
    /// when player moves forward in the LINK quest if this game is succesfully completed.
    /// </summary>
	public void RestartGame()
	{
		StartGame(currentSailingRoute);
		// StartGame sets GameRunning, and it is cleared right away, so the restarted run waits
		// stopped with the timer reset.
		GameRunning = false;
		SetShipPosition();
		TimeSinceGameStart = 0;

		foodAmountExtra = 0f;
		// Enable food pickup objects
		foreach (GameObject foodItem in pickedUpFoodObjects)
		{
			foodItem.SetActive(true);
		}
		// Cleared after re-enabling so the next run tracks only its own pickups.
		pickedUpFoodObjects = new List<GameObject>();
	}

    /// <summary>
    /// Places ship according to routes.
    /// </summary>
	private void SetShipPosition()
	{
        // FirstSailingGameDone signifies the route from Seeland to Jutland, making second route JutlandEngland.
		if (!InfoController.get.IsVariableSet("FirstSailingGameDone"))
		{
			// Each route needs a child named "Start". The route comes from the progress flags, not
			// from currentSailingRoute.
			ship.position = SailingRoutes[0].transform.FindChild("Start").position;
			ship.rotation = SailingRoutes[0].transform.FindChild("Start").rotation;
		}
        // SecondSailingGameDone signifies the route from Jutland to England, making third route EnglandSeeland.
		else if (!InfoController.get.IsVariableSet("SecondSailingGameDone"))
		{
			ship.position = SailingRoutes[1].transform.FindChild("Start").position;
			ship.rotation = SailingRoutes[1].transform.FindChild("Start").rotation;
		}
		else
		{
			ship.position = SailingRoutes[2].transform.FindChild("Start").position;
			ship.rotation = SailingRoutes[2].transform.FindChild("Start").rotation;
		}
	}

    /// <summary>
    /// Called when player walks onto a food item.
    /// </summary>
    /// <param name="pickupItem">Pickup item.</param>
    /// <param name="amount">Amounnt of food gained.</param>
	public void PickUpFood(GameObject pickupItem, float amount)
	{
        // Add picked up object since it becomes re-enabled after replaying
        // the sailing level.
		pickedUpFoodObjects.Add(pickupItem);
		pickupItem.SetActive(false);
		// Extra food extends the time remaining one for one.
		foodAmountExtra += amount;
	}
    #endregion

    #region Helper classes and enums
    public enum SailingRoute
	{
		SeelandJutland = 0,
		JutlandEngland = 1,
		EnglandSeeland = 2
	}
    #endregion


}
