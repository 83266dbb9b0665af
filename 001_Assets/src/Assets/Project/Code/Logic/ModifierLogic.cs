/*
 * Counts down every modifier in the shared game state each frame, dropping expired ones and
 * raising an event for each one so views can react.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModifierLogic
{
    GameState state;
    public ModifierLogic(GameState state)
    {
        this.state = state;
        Reset();
    }

    public void Reset()
    {

    }

	public void Update()
	{
        // Walking backwards means removing an element never shifts an index still to be visited.
        for (int i = state.modifiers.Count - 1 ; i >= 0; i--)
        {
            Modifier mod = state.modifiers[i];
            mod.expiration = Mathf.Max(0, mod.expiration - Time.deltaTime);
            
            if (mod.Expired())
            {
                state.modifiers.Remove(mod);
				GameEvents.modifierExpired(state, mod);
            }
            else
            {
				GameEvents.modifierExpirationChanged(state, mod);
            }
        }
	}
}
