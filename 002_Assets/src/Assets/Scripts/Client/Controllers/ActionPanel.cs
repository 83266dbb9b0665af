/*
 * Builds one fight-action panel. Init clones a button under the panel, wires its press to a
 * callback, and picks either the base action data or a skill-gated upgrade from Constants.Actions.
 * It then applies a god-selection damage tweak and writes damage, energy cost and speed into child
 * labels. On an upgrade, SetActionLevel re-collects the indicator sprites by child name and
 * switches on the matching level marks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ActionPanel : MonoBehaviour
{
    public UISprite level2Indicator;
    /// <summary>
    /// Recreated as a two-slot array on every LoadIndicators call; a slot stays null when no child
    /// sprite named "Level3_1" or "Level3_2" is found.
    /// </summary>
    public UISprite[] level3Indicators;

    public void Init(GameObject btnPrototype, Action clickCallback, FightingActionData a)
    {
        GameObject btn = Instantiate(btnPrototype) as GameObject;
        btn.transform.parent = transform;
        btn.transform.localPosition = new Vector3(0, 27.1582f, 0);
        // Reset after parenting, because assigning transform.parent keeps the clone's world scale
        // rather than its local scale.
        btn.transform.localScale = Vector3.one;
        btn.GetComponent<UIImageButton>().onPress = () =>
        {
            clickCallback();
        };

        // Be ready to modify damage
        float damage = a.Damage, cost = a.Cost, speed = a.Init;

        // Set stats if action is updated
        FightingActionData updatedAction = null;
        int level = 1;
        // The checks match on the action's Name string and all run in order, so a later match
        // overwrites an earlier one.
        if ((a.Name == "Quick") && FightSkillsController.get.HasFightSkill(FightSkill.Light2))
        {
            updatedAction = Constants.Actions.Quick2;
            level = 2;
        }
        if ((a.Name == "Heavy") && FightSkillsController.get.HasFightSkill(FightSkill.Heavy2))
        {
            updatedAction = Constants.Actions.Heavy2;
            level = 2;
        }
        if ((a.Name == "Throw") && FightSkillsController.get.HasFightSkill(FightSkill.Throw2))
        {
            updatedAction = Constants.Actions.Throw2;
            level = 2;
        }
        if ((a.Name == "Block") && FightSkillsController.get.HasFightSkill(FightSkill.Block2))
        {
            updatedAction = Constants.Actions.Block2;
            level = 2;
        }
        // This comes after the Block2 check, so holding both skills ends on Block3: the cost shown
        // becomes -10 rather than -12, and both level-3 marks are enabled.
        if ((a.Name == "Block") && FightSkillsController.get.HasFightSkill(FightSkill.Block3))
        {
            updatedAction = Constants.Actions.Block3;
            level = 3;
        }
        if ((a.Name == "Charge") && FightSkillsController.get.HasFightSkill(FightSkill.Charge2))
        {
            updatedAction = Constants.Actions.Charge2;
            level = 2;
        }


        if (updatedAction != null)
        {
            damage = updatedAction.Damage;
            cost = updatedAction.Cost;
            speed = updatedAction.Init;
            SetActionLevel(level);
        }

        if(InfoController.get.IsVariableSet("God_Tyr_Selected"))
        {
            // Add +1 to quick and +3 to heavy
            if (a.Name == "Quick") damage--;
            // Damage values are negative, so subtracting makes a hit larger: a base Quick shows
            // -16 and becomes -17, and an upgraded Heavy2 goes from -45 to -48.
            if (a.Name == "Heavy") damage -= 3;
        }

        // Each label path must exist under this panel; FindChild returns null otherwise, and the
        // GetComponent call on it fails.
        transform.FindChild("Labels/Damage").GetComponent<UILabel>().text = "" + damage;
        transform.FindChild("Labels/Energy").GetComponent<UILabel>().text = "" + cost;
        transform.FindChild("Labels/Speed").GetComponent<UILabel>().text = "" + speed;
    }

    public void SetColor(Color c)
    {
        List<UILabel> labels = new List<UILabel>(GetComponentsInChildren<UILabel>());
        labels.ForEach((UILabel label) =>
        {
            label.color = c;
        });
    }

    public void Enable()
    {
        UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        UIImageButton[] buttons = gameObject.GetComponentsInChildren<UIImageButton>();

        foreach (UISprite sprite in sprites)
        {
            sprite.alpha = 1;
        }
        foreach (UILabel label in labels)
        {
            label.alpha = 1;
        }
        foreach (UIImageButton button in buttons)
        {
            button.isEnabled = true;
        }
    }

    /// <summary>
    /// Dims every descendant sprite and label to 40% opacity and turns off every descendant button;
    /// Enable restores opacity to 1 and turns the buttons back on.
    /// </summary>
    public void Disable()
    {
        UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        UIImageButton[] buttons = gameObject.GetComponentsInChildren<UIImageButton>();

        foreach(UISprite sprite in sprites)
        {
            sprite.alpha = 0.4f;
        }
        foreach (UILabel label in labels)
        {
            label.alpha = 0.4f;
        }
        foreach (UIImageButton button in buttons)
        {
            button.isEnabled = false;
        }
    }

    void LoadIndicators()
    {
        level3Indicators = new UISprite[2];
        foreach (UISprite sp in gameObject.GetComponentsInChildren<UISprite>())
        {
            if (sp.gameObject.name == "Level2")
            {
                level2Indicator = sp;
            }
            else if (sp.gameObject.name == "Level3_1")
            {
                level3Indicators[0] = sp;
            }
            else if (sp.gameObject.name == "Level3_2")
            {
                level3Indicators[1] = sp;
            }
        }
    }

    /// <summary>
    /// Only switches indicators on and never hides them, and levels other than 2 and 3 change
    /// nothing. For level 3, neither mark is enabled unless both were found.
    /// </summary>
    public void SetActionLevel(int level)
    {
        LoadIndicators();
        // Change indicator for level
        if (level == 2 && level2Indicator != null)
        {
            level2Indicator.enabled = true;
        }
        else if(level == 3 && level3Indicators[0] != null && level3Indicators[1] != null)
        {
            level3Indicators[0].enabled = true;
            level3Indicators[1].enabled = true;
        }
    }
}
