/*
 * Runs the weather each frame. On a configured interval it picks a random wind vector, and once a
 * second it may spawn a storm and drops storms out of range of the ship. On every call it drifts
 * each storm by the wind. Storms live in this class's own list, while wind is kept in the shared
 * state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WeatherLogic
{

    float lastStormUpdate;
    float lastSpawnUpdate;
    List<Storm> storms;

    GameState state;

    public WeatherLogic(GameState state)
    {
        this.state = state;
        Reset();
    }

    public void Reset()
    {
        // Starting at int.MinValue makes the first elapsed-time check pass, so a wind is chosen on
        // the first update.
        lastStormUpdate = int.MinValue;
        storms = new List<Storm>();
    }

    /// <summary>
    /// Updates the global wind direction is
    /// config.winDirectionUpdateFrequency has
    /// elapsed since last update.
    /// </summary>
    void UpdateStorms() 
    {
        if (Time.time - lastStormUpdate >= Config.singleton.minTimeBeforeChangeInWinDirection) 
        {
            lastStormUpdate = Time.time;

            // Ramdom angle with which the wind blows from
            float angle = UnityEngine.Random.Range(0, 2 * Mathf.PI);
            float scaling = 100.0f;
            // Dividing by 100 turns the configured range into per-update drift; for example, 50 to
            // 200 gives 0.5 to 2 units.
            float windSpeed = UnityEngine.Random.Range(Config.singleton.windSpeedMin / scaling, Config.singleton.windSpeedMax / scaling);
            state.windSpeed = new Vector3(Mathf.Cos(angle) * windSpeed, 0, Mathf.Sin(angle) * windSpeed);

            GameEvents.windDirectionChanged(state);
        }

		if (Time.time - lastSpawnUpdate > (1.0f))
		{
			lastSpawnUpdate = Time.time;

            bool shouldSpawn = UnityEngine.Random.Range(0f, 1f) < Config.singleton.chanceOfNewStormPrSecond;

            if (shouldSpawn) 
            {
                Storm newStorm = Storm.Spawn(state);
                storms.Add(newStorm);

                GameEvents.StormSpawned(newStorm);
            }

            // Looping over a copy lets storms be removed from the list during the pass.
            new List<Storm>(storms).ForEach(storm => {

                if (storm.IsOutOfRange(state.ship.position))
                {
                    storms.Remove(storm);
                    GameEvents.StormDestroyed(storm);
                }

            });
		}

        storms.ForEach(storm => {
            Vector3 windspeed = state.windSpeed;
            // Scaling applies each storm's own speed factor and zeroes the vertical part.
            windspeed.Scale(new Vector3(storm.speedModifier, 0, storm.speedModifier));
            storm.position += windspeed;
        });
    }

    public void Update()
    {
        UpdateStorms();
    }
}
