using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State of the game. Designed to be as atomic as possible.
/// State should mostly be mutated by the logic classes, this
/// is to decouple the state and its mutation.
/// Represents the physical reality of the game world at a moment
/// in time.
/// Should be mostly mutable, since the state is chaning during the course
/// of the game
/// </summary>
public class GameState
{
    public Ship ship;
    public float start;
    public float elapsed;

	public Vector3 windSpeed;
	public bool gameIsRunning;
	public List<Modifier> modifiers;

	/// <summary>
	/// Initializes a new instance of the <see cref="GameState"/> class.
	/// </summary>
    public GameState()
    {
        // modifiers is left null here, and Reset must run before anything reads it.
        ship = new Ship();
    }

    /// <summary>
    /// Reset all state variables to initial values.
    /// </summary>
    public void Reset()
    {
        elapsed = 0f;
		gameIsRunning = false;
		modifiers = new List<Modifier>();
		// The same Ship instance is reset, so references to state.ship held elsewhere stay valid.
		ship.Reset();
    }

    /// <summary>
    /// Determines whether the game state has a modifier of a given type.
    /// </summary>
    /// <returns><c>true</c> if this instance has modifier of the specified type; otherwise, <c>false</c>.</returns>
    /// <param name="type">Type.</param>
	public bool HasModifierOfType(Modifier.Type type)
	{
		return modifiers.Exists(m => m.type == type);

	}

    /// <summary>
    /// How fast time should pass.
    /// </summary>
    /// <value>The time increment factor.</value>
	public float timeIncrementFactor
	{
		get
		{
            float res = 1.0f;
			// Time modifiers stack multiplicatively. With a slowdown of 0.5, two of them give 0.25
			// and none gives 1.
			float modifierEffect = Config.singleton.timeModiferSlowdown;

            modifiers.FindAll(m => m.type == Modifier.Type.Time).ForEach(m =>
            {
                res *= modifierEffect;
            });

			return res;
		}
	}

    /// <summary>
    /// Calculates the ship speed after current modifiers.
    /// </summary>
    /// <returns>The ship speed after modifers.</returns>
    public float shipSpeedAfterModifiers()
    {
        // Speed modifiers stack linearly on the base speed. Base 10 with boost 0.5 and two stacks
        // gives 10 + 2 * 5 = 20.
        float boostPerStack = Config.singleton.speedModiferBoost * Config.singleton.shipMovementSpeed;
        float baseSpeed= Config.singleton.shipMovementSpeed;

        int numStacks = modifiers.FindAll(m => m.type == Modifier.Type.Speed).Count;
        baseSpeed += numStacks * boostPerStack;

        return baseSpeed;
    }
}
