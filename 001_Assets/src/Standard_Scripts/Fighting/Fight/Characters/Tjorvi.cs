/*
 * Implements a right-hand computer fighter that chooses its move and action from energy
 * thresholds, closeness to the other player and UnityEngine.Random draws, and reports
 * Constants.PlayerNames.OlafTheSly as its name. When apart it taunts while no taunt is active and
 * blocks or throws while one is. When close it mixes Block with Rest or Quick. Awake sets life
 * through the GUI-mirroring property and armor to 80, and creates the action table before
 * LoadMyActions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tjorvi : AbsCharacter
{
    private Dictionary<string, FightingActionData> knownActions;
    private FightingGameGUIController gui;
    private float _life;
    private float armor;

    /// <summary>
    /// The controller is looked up once it is first needed. Each set sends Mathf.RoundToInt of the
    /// value to the right-hand bar, then stores it. With no controller, SetHealth throws first.
    /// </summary>
    private float life
    {
        get { return this._life; }
        set
        {
            if (this.gui == null)
            {
                this.gui = FindObjectOfType(typeof(FightingGameGUIController)) as FightingGameGUIController;
            }
            this.gui.SetHealth(Mathf.RoundToInt(value), FightingSide.Right);
            this._life = value;
        }
    }

    void Awake()
    {
        life = 80;
        armor = 80;
        this.knownActions = new Dictionary<string, FightingActionData>();
        this.LoadMyActions();
    }

    public override Dictionary<string, FightingActionData> getKnownActions()
    {
        return this.knownActions;
    }

    public override void reduceLife(float value)
    {
        // Adds value as passed: 80 with -8 becomes 72. Results below zero are kept as they are.
        this.life += value;
    }

    public override float getLife()
    {
        return this.life;
    }

    public override void reduceArmor(float value)
    {
        // Follows the same add-the-argument rule as life, with no clamp and no GUI call.
        this.armor += value;
    }

    public override float getArmor()
    {
        return this.armor;
    }

    public override string getName()
    {
        return Constants.PlayerNames.OlafTheSly;
    }

    public override string getMove()
    {

        if (this.isCloseToOtherPlayer())
        {
            // The draw is taken before the energy check. Energy below 50 means Pass; from 50 up it
            // is 50% Pass and 50% MoveAway.
            float r = UnityEngine.Random.value;
            if (this.getEnergy() < 50 || r > .5)
            {
                return Constants.Movements.Pass.Name;
            }
            else
            {
                //WARNING: moving away can cause LIMBO STATE
                //where none of the characters are CLOSE
                //Possible solution: just Pass or Move back to this range
                return Constants.Movements.MoveAway.Name;
            }
        }
        else
        {
            if (this.getEnergy() < 50)
            {
                return Constants.Movements.Pass.Name;
            }
            else
            {
                // Apart with 50 or more energy: 60% Pass. A second draw divides the remaining 40%
                // into about 20% MoveClose and 20% MoveAway.
                float r = UnityEngine.Random.value;
                if (r > .6)
                {
                    r = UnityEngine.Random.value;
                    if (r > .5) return Constants.Movements.MoveClose.Name;
                    else return Constants.Movements.MoveAway.Name;
                }
                else return Constants.Movements.Pass.Name;
            }
        }

    }

    public override string getCurrentAction()
    {
        // Taunt state is not checked when close, so the final else only runs for a fighter that is
        // apart with a taunt active.
        if (this.isCloseToOtherPlayer())
        {
            if (this.getEnergy() < 15)
            {
                return Constants.Actions.Rest.Name;
            }
            else if (this.getEnergy() < 25)
            {
                // Energy 15 to under 25: Block when r is below 0.5, else Rest.
                float r = UnityEngine.Random.value;
                if (r < .5)
                {
                    return Constants.Actions.Block.Name;
                }
                else
                {
                    return Constants.Actions.Rest.Name;
                }


            }
            else
            {
                // Energy 25 or more: even odds of Block and Quick.
                float r = UnityEngine.Random.value;
                if (r < .5)
                {
                    return Constants.Actions.Block.Name;
                }
                else
                {
                    return Constants.Actions.Quick.Name;
                }
            }
        }
        else if (!this.isCloseToOtherPlayer() && !this.isTauntActive())
        {
            // Apart with no active taunt: Rest under 15 energy, otherwise Taunt.
            if (this.getEnergy() < 15)
            {
                return Constants.Actions.Rest.Name;
            }
            else
            {
                return Constants.Actions.Taunt.Name;
            }
        }
        else
        {
            // Apart with a taunt active: Rest under 15, Block from 15 to under 40, and from 40 a
            // draw gives 30% Throw and 70% Block.
            if (this.getEnergy() < 15)
            {
                return Constants.Actions.Rest.Name;
            }
            else if (this.getEnergy() < 40)
            {
                return Constants.Actions.Block.Name;
            }

            else
            {
                float r = UnityEngine.Random.value;
                if (r > .7)
                {
                    return Constants.Actions.Throw.Name;
                }
                else
                {
                    return Constants.Actions.Block.Name;
                }
            }
        }
    }

    public override Queue<KeyValuePair<string, FightingActionData>> exportPlayerActions()
    {
        // Returns null; a caller must check before enumerating.
        return null;
    }

    public override int getNumberOfAxes()
    {
        return -1;
    }

    public override void setNumberOfAxes(int value)
    {
        //Nothing
    }

    public override void reduceNumberOfAxes(int value)
    {
        //Nothing
    }

    public override void addKnownAction(string key, FightingActionData value)
    {
        // A repeated key makes Dictionary.Add throw ArgumentException.
        this.knownActions.Add(key, value);
    }

    public override void removeKnownAction(string key)
    {
        //Nothing
    }
}
