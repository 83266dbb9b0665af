using UnityEngine;

/// <summary>
/// Main logic class to mutate a GameState object in a controlled 
/// manner. This is the primary controller for the game events.
/// 
/// </summary>
public class GameLogic : MonoBehaviour
{

    #region Model delegation fields

    /// <summary>
    /// Controls the weather.
    /// </summary>
    WeatherLogic weatherLogic;
    ModifierLogic modifierLogic;
    EntityLogic entityLogic;

    #endregion

    /// <summary>
    /// Singleton gatekeeper
    /// </summary>
    static GameLogic _singleton;
    /// <summary>
    /// Current state of the game world
    /// </summary>
    GameState _state;

    /// <summary>
    /// Singleton reference.
    /// </summary>
    /// <value>The singleton.</value>
    public static GameLogic singleton
    {
        get
        {
            return _singleton;
        }
    }

    /// <summary>
    /// Current state of the game world.
    /// </summary>
    /// <value>The state.</value>
    public GameState state
    {
        get 
        {
            return _state;
        }
    }


    /// <summary>
    /// Initializes the game state. Initializes child object.
    /// </summary>
    void Awake()
    {
        if (_singleton != null)
        {
            Debug.LogError("Class should be treated as a singleton");
        }

        _singleton = this;

        // The state is created once here. The three child logic objects keep this same reference,
        // so StartGame resets it in place rather than replacing it.
        _state = new GameState();

        weatherLogic = new WeatherLogic(state);
		modifierLogic = new ModifierLogic(state);
        entityLogic = new EntityLogic(state);
    }


    /// <summary>
    /// Starts the game. At this stage game logic is turned off.
    /// </summary>
    public void StartGame()
    {
        _state.Reset();
        weatherLogic.Reset();

        GameEvents.gameStarted(_state);
    }

    /// <summary>
    /// Called when the intro map will close
    /// </summary>
	public void ProceedFromIntroMap()
	{
		// modifiers stays null until StartGame has reset the state, so setting this before
		// StartGame makes Update read a null list.
		state.gameIsRunning = true;
	}

    /// <summary>
    /// Called when the ship has reached its destination in the
    /// destination map. Will stop the game.
    /// </summary>
    public void ReachedDestination()
    {
        // This guard raises gameEnded only once per run, however often the destination is
        // reported.
        if (!state.gameIsRunning)
        {
            return;
        }

        state.gameIsRunning = false;
        GameEvents.gameEnded(_state);
    }

    /// <summary>
    /// Called when the player has picked up the
    /// speed pickup. Tells game state object that
    /// speed modifier needs to be added.
    /// </summary>
    public void GotSpeedPickup()
    {
        Modifier mod = Modifier.SpeedModifier();
        state.modifiers.Add(mod);

        GameEvents.modifierPickedUp(state, mod);
    }

    /// <summary>
    /// Called when the player has picked up the
    /// time pickup. Tells game state object that
    /// time speed modifier needs to be added.
    /// </summary>
	public void GotTimePickup()
	{
        Modifier mod = Modifier.TimeModifier();
        state.modifiers.Add(mod);

        GameEvents.modifierPickedUp(state, mod);
	}

    /// <summary>
    /// Remove singleton gatekeeper reference, calls
    /// same lifecycle methods on child objects.
    /// </summary>
    void OnDestroy()
    {
        _singleton = null;
        // Only EntityLogic keeps a static reference. The weather and modifier logic need no
        // teardown.
        entityLogic.Destroy();
    }

    void Start()
    {

    }

    /// <summary>
    /// Update model time and calls update on its children.
    /// If needed, throws events that view can hook into.
    /// </summary>
    void Update()
    {
        if (state.gameIsRunning)
        {
            // Game time is scaled by the time modifiers. With a factor of 0.5, elapsed grows by
            // half a second per real second.
            state.elapsed += Time.deltaTime * state.timeIncrementFactor;
	        modifierLogic.Update();
            entityLogic.Update();
        }

        // Weather keeps updating while gameIsRunning is false.
        weatherLogic.Update();
    }
}
