using UnityEngine;

/// <summary>
/// Class responsible for updating game entities. 
/// Designed as a singleton.
/// Should ONLY operate on a direct reference to the state object.
/// Should ONLY mutate the state object.
/// </summary>
public class EntityLogic
{
    static EntityLogic _singleton;

    #region Private instance variables
    GameState state;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityLogic"/> class.
    /// </summary>
    /// <param name="state">State.</param>
    public EntityLogic(GameState state)
    {
        // A second construction only logs; the newest instance still replaces the static
        // reference.
        if (_singleton != null)
        {
            Debug.LogError("Class should be treates as a singleton");
        }

        _singleton = this;
        this.state = state;
    }

    /// <summary>
    /// Gets the singleton instance of the singleton.
    /// </summary>
    /// <value>The singleton.</value>
    public static EntityLogic singleton
    {
        get
        {
            return _singleton;
        }
    }

	/// <summary>
	/// These methods only forward to state.ship; no rule is applied here.
	/// </summary>
	public void ShipForceToPosition(Vector3 position, float rotationY)
	{
		state.ship.ForceToPosition(position, rotationY);
	}

	public void ShipSteerTowards(Vector3 position)
	{
		state.ship.SteerTowards(position);
	}

	public void ShipStop()
	{
		state.ship.Stop(true);
	}

	public void ShipEncounteredStorm(Storm storm)
	{
		state.ship.EncounteredStorm(storm);
	}

	public void ShipEscapedStorm(Storm storm)
	{
		state.ship.EscapedStorm(storm);
	}

    /// <summary>
    /// Update this instance. Called once per frame.
    /// </summary>
    public void Update()
    {
        state.ship.Update();
    }

    /// <summary>
    /// Destroy its singleton reference.
    /// </summary>
    public void Destroy()
    {
        // Cleared so that a later EntityLogic can be built without the singleton error being
        // logged.
        _singleton = null;
    }
}
