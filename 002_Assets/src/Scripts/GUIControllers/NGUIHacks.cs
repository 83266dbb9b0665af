/*
 * Static helpers that switch NGUI buttons between enabled and disabled, along with their visual
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIHacks : object
{
    public NGUIHacks()
    {
    }

    /// <summary>
    /// Every isEnabled is set before any color refresh. UpdateColor(val, false) then refreshes
    /// without forcing an instant change.
    /// </summary>
    public static void SetEnabledStateOnMultipleUIButtonsOnSameGameObject(List<UIButton> btns, bool val)
    {
        //the order of these operations is important, do not switch.

        btns.ForEach(delegate(UIButton btn) {
            btn.isEnabled = val;
            });

        btns.ForEach(delegate(UIButton btn)
        {
            btn.UpdateColor(val, false);
        });
    }

    /// <summary>
    /// Disabling the collider stops clicks, and UpdateColor with true applies the color at once.
    /// Only buttons found under the panel are touched, and the panel itself is switched last.
    /// </summary>
    public static void SetEnabledStateOnPanelAndButtons(UIPanel panel, bool state)
    {
        UIButton[] btns = panel.GetComponentsInChildren<UIButton>();
        foreach (var btn in btns)
        {
            btn.enabled = state;
            btn.collider.enabled = state;
            btn.UpdateColor(state, true);
        }

        panel.enabled = state;
    }
}
