/*
 * Implements a right-hand computer fighter that picks each move and action from bands of its
 * energy and UnityEngine.Random draws. Its action choice looks only at closeness, never at taunt
 * state; Heavy is chosen when close and Charge when apart. Awake sets life through the
 * GUI-updating property and armor to 80, and builds the action table before LoadMyActions. The
 * axe, export and removal hooks do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GermanWarrior : AbsCharacter
{
    private Dictionary<string, FightingActionData> knownActions;
    private FightingGameGUIController gui;
    private float _life;
    private float armor;

    /// <summary>
    /// The setter sends the rounded value to the right-hand GUI bar, finding the controller on
    /// first use. If none exists, SetHealth throws and _life keeps its old value.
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
        // Adds value as given, so damage arrives negative: 80 plus -20 is 60, with no floor at
        // zero.
        this.life += value;
    }

    public override float getLife()
    {
        return this.life;
    }

    public override void reduceArmor(float value)
    {
        this.armor += value;
    }

    public override float getArmor()
    {
        return this.armor;
    }

    public override string getName()
    {
        return Constants.PlayerNames.GermanWarrior;
    }

    public override string getMove()
    {
        if (this.isCloseToOtherPlayer())
        {
            // The draw is taken before the energy test, so a value is used up even when energy
            // below 50 forces Pass. From 50 up: 20% MoveClose, 80% Pass.
            float r = UnityEngine.Random.value;

            if (this.getEnergy() < 50)
            {
                return Constants.Movements.Pass.Name;
            }
            else if (r > 0.8)
            {
                return Constants.Movements.MoveClose.Name;
            }
            return Constants.Movements.Pass.Name;
        }

        // Move close when you are not close
        if (this.getEnergy() <= 40)
        {
            return Constants.Movements.Pass.Name;
        }
        // Reached only with energy above 40; exactly 40 still passes because of the <= test. Here
        // 40% Pass and 60% MoveClose.
        float n = UnityEngine.Random.value;
        if (n > 0.6)
        {
            return Constants.Movements.Pass.Name;
        }

        return Constants.Movements.MoveClose.Name;
    }

    public override string getCurrentAction()
    {
        // The Rest cutoff is <= 15 when close but < 15 when apart. At exactly 15 energy, a close
        // fighter rests while a distant one goes on to the next band.
        if (this.isCloseToOtherPlayer())
        {
            if (this.getEnergy() <= 15)
            {
                return Constants.Actions.Rest.Name;
            }
            else if (this.getEnergy() < 25)
            {
                // Energy above 15 to under 25 uses one draw: 10% Quick, 20% Rest, 70% Block.
                float r = UnityEngine.Random.value;
                if (r > 0.9)
                {
                    return Constants.Actions.Quick.Name;
                }
                if (r > 0.7)
                {
                    return Constants.Actions.Rest.Name;
                }
                else
                {
                    return Constants.Actions.Block.Name;
                }

            }
            else if (this.getEnergy() < 50)
            {
                // Energy 25 to under 50: 70% Block, then a second draw gives 15% Quick and 15%
                // Rest.
                float r = UnityEngine.Random.value;
                if (r > 0.3)
                {
                    return Constants.Actions.Block.Name;
                }
                r = UnityEngine.Random.value;
                if (r > 0.5)
                {
                    return Constants.Actions.Quick.Name;
                }
                else
                {
                    return Constants.Actions.Rest.Name;
                }
            }
            else
            {
                // Energy 50 or more: 5% Quick, 25% Block, 70% Heavy.
                float r = UnityEngine.Random.value;
                if (r > 0.95)
                {
                    return Constants.Actions.Quick.Name;
                }
                if (r > 0.7)
                {
                    return Constants.Actions.Block.Name;
                }
                return Constants.Actions.Heavy.Name;
            }
        }
        else
        {
            // Not close
            if (this.getEnergy() < 15)
            {
                return Constants.Actions.Rest.Name;
            }
            else if (this.getEnergy() < 55)
            {
                // Apart with energy 15 to under 55: 35% Rest, 65% Block.
                float r = UnityEngine.Random.value;
                if (r > 0.65)
                {
                    return Constants.Actions.Rest.Name;
                }
                else
                {
                    return Constants.Actions.Block.Name;
                }
            }
            else
            {
                // Apart with energy 55 or more: 40% Block, 60% Charge.
                float r = UnityEngine.Random.value;
                if (r > 0.6)
                {
                    return Constants.Actions.Block.Name;
                }
                else
                {
                    return Constants.Actions.Charge.Name;
                }
            }

        }
    }

    public override Queue<KeyValuePair<string, FightingActionData>> exportPlayerActions()
    {
        // Returns null; enumerating the result without a null check throws.
        return null;
    }

    public override int getNumberOfAxes()
    {
        // -1 marks a fighter without axes; the set and reduce calls below leave it unchanged.
        return -1; // You don't HAVE Axes!
    }

    public override void setNumberOfAxes(int value)
    {
        // Doesn't work
    }

    public override void reduceNumberOfAxes(int value)
    {
        // Doesn't work
    }

    public override void addKnownAction(string key, FightingActionData value)
    {
        // A duplicate key makes Dictionary.Add throw ArgumentException.
        this.knownActions.Add(key, value);
    }

    public override void removeKnownAction(string key)
    {
        // Doesn't work
    }
}
