/*
 * AI opponent for the fighting mini-game that picks moves and actions from its distance to the
 * other fighter, its energy and a few random rolls. Life and armor start at 80. Every change to
 * life goes through a property that sends the rounded value to the fight GUI's right-side health
 * display. Known actions are kept in a dictionary that is filled during Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BjornV1 : AbsCharacter
{
    /// <summary>
    /// The GUI controller is found on the first assignment, which happens in Awake, and reused
    /// after that.
    /// </summary>
    private float life {
        get {
            return _life;
        } 
        set {
            if(gui==null){
                gui = FindObjectOfType(typeof(FightingGameGUIController)) as FightingGameGUIController;
            }
            gui.SetHealth((int) Mathf.Round (value), FightingSide.Right);
            _life = value;
        }
    }
	
    private float _life = 0f;
    private float armor = 0f;
    private Dictionary<string, FightingActionData> knownActions;
    private FightingGameGUIController gui;
	
    void Awake() {
        life = 80f;
        armor = 80f;
        // The dictionary is created before LoadMyActions runs, so any actions added there have a
        // place to go.
        knownActions = new Dictionary<string, FightingActionData>();
        LoadMyActions();
    }
    public override Dictionary<string, FightingActionData> getKnownActions() {
        return knownActions;
    }
    public override void reduceLife(float value) {
        // Adds value to life, so a negative value lowers it; the setter then updates the health
        // display.
        life += value;
    }
    public override float getLife() {
        return life;
    }
    public override void reduceArmor(float value) {
        // Armor changes the same way but does not update any display.
        armor += value;
    }
    public override float getArmor() {
        return armor;
    }
    public override string getName() {
        return Constants.PlayerNames.OlafTheSly;
    }
	
    public override string getMove() {
        // When close: Pass below 50 energy, otherwise an even roll between Pass and MoveAway. When
        // far: Pass below 50 energy, otherwise 60% Pass, 20% MoveClose and 20% MoveAway (a 40%
        // roll to move, then an even split).
        if(isCloseToOtherPlayer()) {
            float rand = Random.value;
            if(getEnergy() < 50 || rand > 0.5) {
                return Constants.Movements.Pass.Name;
            } else {
                return Constants.Movements.MoveAway.Name;
            }
        } else {
            if(getEnergy() < 50) {
                return Constants.Movements.Pass.Name;
            }
            float rand2 = Random.value;
            if(rand2 >0.6) {
                rand2 = Random.value;
                if(rand2 > 0.5) { 
                    return Constants.Movements.MoveClose.Name;
                } else {
                    return Constants.Movements.MoveAway.Name;
                }	
            } else {
                return Constants.Movements.Pass.Name;
            }
        }
    }
	
    public override string getCurrentAction ()
    {
        // When close: Rest below 15 energy, an even roll between Block and Rest below 25,
        // otherwise an even roll between Block and Quick. When far with no taunt active: Rest
        // below 15, else Taunt. The last branch is far with a taunt active: Rest below 15, Block
        // below 40, otherwise 30% Throw and 70% Block, so energy 30 always blocks.
        if(isCloseToOtherPlayer()) {
            if(getEnergy() < 15) {
                return Constants.Actions.Rest.Name;
            } else if(getEnergy() < 25) {
                float rand = Random.value;
                if(rand < 0.5) {
                    return Constants.Actions.Block.Name;
                } else {
                    return Constants.Actions.Rest.Name;
                }
            } else {
                float rand = Random.value;
                if(rand < 0.5) {
                    return Constants.Actions.Block.Name;
                } else {
                    return Constants.Actions.Quick.Name;
                }
            }
        } else if(!isCloseToOtherPlayer() && !isTauntActive()){
            if(getEnergy() < 15) {
                return Constants.Actions.Rest.Name;
            } else {
                return Constants.Actions.Taunt.Name;
            }
        } else {
            if(getEnergy() < 15) {
                return Constants.Actions.Rest.Name;
            } else if(getEnergy() < 40) {
                return Constants.Actions.Block.Name;
            } else {
                float rand = Random.value;
                if(rand > 0.7) {
                    return Constants.Actions.Throw.Name;
                } else {
                    return Constants.Actions.Block.Name;
                }
            }
        }
    }
	
    public override Queue<KeyValuePair<string, FightingActionData>> exportPlayerActions() {
        return null;
    }

    public override int getNumberOfAxes() {
        return -1;
    }

    public override void setNumberOfAxes(int value) {
	
    }

    public override void reduceNumberOfAxes(int value) {
	
    }

    public override void addKnownAction(string key, FightingActionData value) {
        // Dictionary.Add throws if the key is already present.
        knownActions.Add(key, value);
    }

    public override void removeKnownAction(string key) {
	
    }
}
