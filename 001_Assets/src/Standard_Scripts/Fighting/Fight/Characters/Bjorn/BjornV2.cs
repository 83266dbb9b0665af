/*
 * Defines a computer-controlled fighter that keeps its own life, armor and action table, and picks
 * a movement and an action each time it is asked. Each pick draws UnityEngine.Random values
 * against bands of its current energy. Awake seeds life and armor at 80, builds the action
 * dictionary and then runs LoadMyActions. Every write to life goes through a property that pushes
 * the rounded value to the scene's FightingGameGUIController as the right-hand health bar. The axe
 * and action-removal hooks are inert: the axe count reads as -1 and writes to it are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BjornV2 : AbsCharacter
{
    private Dictionary<string, FightingActionData> knownActions;
    private FightingGameGUIController gui;
    private float _life;
    private float armor;

    /// <summary>
    /// The setter looks up the GUI controller on first use and searches again on each set while
    /// none is found. With no controller in the scene, gui stays null and SetHealth throws before
    /// _life is stored. The bar gets Mathf.RoundToInt of the value, so 79.6 shows as 80 while _life
    /// keeps 79.6.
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
        // Assigned through the property, so the GUI bar shows 80 from the start.
        life = 80;
        armor = 80;
        // Created before LoadMyActions runs; addKnownAction writes into this dictionary and would
        // throw if it were still null.
        this.knownActions = new Dictionary<string, FightingActionData>();
        this.LoadMyActions();
    }

    public override Dictionary<string, FightingActionData> getKnownActions()
    {
        return this.knownActions;
    }

    public override void reduceLife(float value)
    {
        // Adds value as given, so a hit must be passed as a negative number: life 80 with value
        // -12 becomes 68. Nothing clamps the result, so life can drop below zero.
        this.life += value;
    }

    public override float getLife()
    {
        return this.life;
    }

    public override void reduceArmor(float value)
    {
        // Same sign rule as reduceLife, for example armor 80 with -5 becomes 75. There is no
        // clamping and no GUI update.
        this.armor += value;
    }

    public override float getArmor()
    {
        return this.armor;
    }

    public override string getName()
    {
        return Constants.PlayerNames.OlafTheSlyV2;
    }

    public override string getMove()
    {

        // The top energy band starts at 75 when close but at 70 when apart. Each random step takes
        // a fresh UnityEngine.Random.value, so a second draw only splits what the first one left
        // over.
        if (this.isCloseToOtherPlayer())
        {
            if (this.getEnergy() < 40)
            {
                return Constants.Movements.Pass.Name;
            }
            else if (this.getEnergy() < 75)
            {
                // Close with energy 40 to under 75: 10% MoveClose. A second draw splits the
                // remaining 90% into about 45% Pass and 45% MoveAway.
                float r = UnityEngine.Random.value;
                if (r > .9) return Constants.Movements.MoveClose.Name;
                r = UnityEngine.Random.value;
                if (r > .5) return Constants.Movements.Pass.Name;
                else return Constants.Movements.MoveAway.Name;
            }
            else
            {
                // Energy 75 or more uses one draw: above 0.9 is 10% MoveClose, 0.7 to 0.9 is 20%
                // Pass, and the rest is 70% MoveAway.
                float r = UnityEngine.Random.value;
                if (r > .9) return Constants.Movements.MoveClose.Name;
                if (r > .7) return Constants.Movements.Pass.Name;
                else return Constants.Movements.MoveAway.Name;
            }

        }

        if (this.getEnergy() < 40)
        {
            return Constants.Movements.Pass.Name;
        }
        else if (this.getEnergy() < 70)
        {
            // Apart with energy 40 to under 70: 50% Pass, then a second draw gives 25% MoveClose
            // and 25% MoveAway.
            float r = UnityEngine.Random.value;
            if (r > .5) return Constants.Movements.Pass.Name;
            r = UnityEngine.Random.value;
            if (r > .5) return Constants.Movements.MoveClose.Name;
            else return Constants.Movements.MoveAway.Name;
        }
        else
        {
            // Apart with energy 70 or more: 70% Pass, 15% MoveClose, 15% MoveAway.
            float r = UnityEngine.Random.value;
            if (r > .3f) return Constants.Movements.Pass.Name;
            r = UnityEngine.Random.value;
            if (r > .5) return Constants.Movements.MoveClose.Name;
            else return Constants.Movements.MoveAway.Name;
        }
    }

    public override string getCurrentAction()
    {
        // There are four cases, by closeness and taunt state, and each returns Rest below 15
        // energy. The final else is the one path left: apart while a taunt is active.
        if (this.isCloseToOtherPlayer() && !this.isTauntActive())
        {
            if (this.getEnergy() < 15)
            {
                return Constants.Actions.Rest.Name;
            }
            else if (this.getEnergy() < 30)
            {

                // Energy 15 to under 30: r above 0.9 (10%) is split by a second draw into about 5%
                // Taunt and 5% Rest. 0.7 to 0.9 gives 20% Block, and the remaining 70% gives
                // Quick.
                float r = UnityEngine.Random.value;
                if (r > .9)
                {
                    r = UnityEngine.Random.value;
                    if (r > .5) return Constants.Actions.Taunt.Name;
                    return Constants.Actions.Rest.Name;
                }
                if (r > .7) return Constants.Actions.Block.Name;
                else return Constants.Actions.Quick.Name;


            }
            else if (this.getEnergy() < 50)
            {
                // Energy 30 to under 50: 5% Taunt, 30% Block, 65% Quick.
                float r = UnityEngine.Random.value;
                if (r > .95)
                {
                    return Constants.Actions.Taunt.Name;
                }
                if (r > .65) return Constants.Actions.Block.Name;
                else return Constants.Actions.Quick.Name;

            }
            else
            {
                // Energy 50 or more: 5% Taunt and 25% Heavy. A new draw splits the remaining 70%
                // into about 35% Quick and 35% Block.
                float r = UnityEngine.Random.value;
                if (r > 0.95) return Constants.Actions.Taunt.Name;
                if (r > .7) return Constants.Actions.Heavy.Name;
                else
                {
                    r = UnityEngine.Random.value;
                    if (r > .5) return Constants.Actions.Quick.Name;
                    return Constants.Actions.Block.Name;
                }

            }
        }
        else if (!this.isCloseToOtherPlayer() && !this.isTauntActive())
        {
            if (this.getEnergy() < 15)
            {
                return Constants.Actions.Rest.Name;
            }
            else if (this.getEnergy() < 40)
            {

                // Apart with no taunt and energy 15 to under 40: 40% Taunt, then a second draw
                // gives 30% Block and 30% Rest.
                float r = UnityEngine.Random.value;
                if (r > .6)
                {
                    return Constants.Actions.Taunt.Name;
                }
                r = UnityEngine.Random.value;
                if (r > .5) return Constants.Actions.Block.Name;
                else return Constants.Actions.Rest.Name;

            }
            else
            {
                // Energy 40 or more: 2% Rest, 38% Block, 60% Taunt.
                float r = UnityEngine.Random.value;
                if (r > 0.98f) return Constants.Actions.Rest.Name;
                if (r > .6f) return Constants.Actions.Block.Name;
                else return Constants.Actions.Taunt.Name;
            }
        }
        else if (this.isCloseToOtherPlayer() && this.isTauntActive())
        {
            if (this.getEnergy() < 15)
            {
                return Constants.Actions.Rest.Name;
            }
            // Close while a taunt is active: Taunt at 15 energy or more, with no randomness.
            return Constants.Actions.Taunt.Name;
        }
        else
        {
            // Apart with a taunt active: Block from 15 to under 40 energy. From 40 up, a draw
            // gives 30% Throw and 70% Block.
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
        // Returns null rather than an empty queue; a caller that enumerates the result without a
        // null check throws.
        return null;
    }

    public override int getNumberOfAxes()
    {
        // -1 reports that this fighter has no axes; the set and reduce hooks below leave that
        // unchanged.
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
        // Dictionary.Add throws ArgumentException if the key is already present, so each action
        // name can be added only once.
        this.knownActions.Add(key, value);
    }

    /// <summary>
    /// Removal requests are ignored, so the action table can only grow after Awake.
    /// </summary>
    public override void removeKnownAction(string key)
    {
        //Nothing
    }
}
