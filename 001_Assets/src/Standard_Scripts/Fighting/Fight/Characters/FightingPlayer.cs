/*
 * Represents the player's own fighter. It keeps life, armor, an axe count and an action table, and
 * exposes them through the AbsCharacter overrides. The action table is extended from the skills
 * FightSkillsController reports. Life writes are mirrored to the GUI's left-hand health bar.
 * Unlike the computer fighters, its move, action and name overrides return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class FightingPlayer : AbsCharacter
{
    private Dictionary<string, FightingActionData> knownActions;
    private FightingGameGUIController gui;
    private float _life;
    private float armor;
    private int numberOfAxes;


    /// <summary>
    /// Uses the same lazy GUI lookup as the computer fighters but targets FightingSide.Left. With
    /// no controller in the scene, SetHealth throws before _life is stored.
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
            this.gui.SetHealth(Mathf.RoundToInt(value), FightingSide.Left);
            this._life = value;
        }
    }

    void Awake()
    {
        life = 80;
        armor = 80;
        // Must exist before LoadMyActions, because the override below adds to it directly.
        this.knownActions = new Dictionary<string, FightingActionData>();
        this.LoadMyActions();
    }

    /// <summary>
    /// Runs the base loading first, then adds Charge, Heavy and Taunt only for skills the player
    /// holds. Dictionary.Add throws if the base step has already put in the same key.
    /// </summary>
    protected override void LoadMyActions()
    {
        //What the base class has
        base.LoadMyActions();
        if (FightSkillsController.get.HasFightSkill(FightSkill.Block)) {
        }

        if (FightSkillsController.get.HasFightSkill(FightSkill.Discharge)) {
        }

        if (FightSkillsController.get.HasFightSkill(FightSkill.Charge)) {
            this.knownActions.Add(Constants.Actions.Charge.Name, Constants.Actions.Charge);
        }

        if (FightSkillsController.get.HasFightSkill(FightSkill.Quick)) {
        }

        if (FightSkillsController.get.HasFightSkill(FightSkill.Heavy)) {
            this.knownActions.Add(Constants.Actions.Heavy.Name, Constants.Actions.Heavy);
        }

        if (FightSkillsController.get.HasFightSkill(FightSkill.Throw)) {
        }

        if (FightSkillsController.get.HasFightSkill(FightSkill.Rest)) {
        }

        if (FightSkillsController.get.HasFightSkill(FightSkill.Taunt)) {
            this.knownActions.Add(Constants.Actions.Taunt.Name, Constants.Actions.Taunt);
        }

        if (FightSkillsController.get.HasFightSkill(FightSkill.Spin)) {
        }
    }

    public override int getNumberOfAxes()
    {
        return this.numberOfAxes;
    }

    public override void setNumberOfAxes(int value)
    {
        this.numberOfAxes = value;
    }

    public override void reduceNumberOfAxes(int value)
    {
        // Adds value to the current count through the accessors, so using an axe means passing -1:
        // 3 axes become 2. Nothing stops the count going negative.
        int v = this.getNumberOfAxes();
        this.setNumberOfAxes(v + value);
    }

    public override Dictionary<string, FightingActionData> getKnownActions()
    {
        return this.knownActions;
    }

    public override void reduceLife(float value)
    {
        // Adds value unchanged and unclamped: life 80 with -15 becomes 65, and the left bar shows
        // 65.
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

    public override void addKnownAction(string key, FightingActionData value)
    {
        this.knownActions.Add(key, value);
    }

    public override void removeKnownAction(string key)
    {
        // Removing an absent key makes Dictionary.Remove return false and changes nothing.
        this.knownActions.Remove(key);
    }

    public override Queue<KeyValuePair<string, FightingActionData>> exportPlayerActions()
    {
        // Builds a new queue and fills it in the dictionary's enumeration order. Dequeuing from it
        // does not remove entries from knownActions.
        Queue<KeyValuePair<string, FightingActionData>> q = new Queue<KeyValuePair<string, FightingActionData>>();
        foreach (KeyValuePair<string, FightingActionData> k in this.knownActions)
        {
            q.Enqueue(k);
        }
        return q;
    }

    public override string getMove()
    {
        return null;
    }

    public override string getName()
    {
        return null;
    }

    public override string getCurrentAction()
    {
        return null;
    }
}
