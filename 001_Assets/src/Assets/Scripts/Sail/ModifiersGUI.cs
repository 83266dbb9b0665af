/*
 * Keeps the sailing HUD's modifier labels in step with the game state. Event handlers rebuild one
 * line per active speed or time modifier and a matching remaining-time line. Refresh, called every
 * frame by the GUI facade, copies those cached strings into the two labels.
 */
using UnityEngine;
using System;

public class ModifiersGUI {

    UILabel label;
    UILabel expirationLabel;
    string modifierText;
    string timeText;

    public ModifiersGUI(UILabel label, UILabel expirationLabel) {
        this.label = label;
        this.expirationLabel = expirationLabel;
    }

    public void RefreshModifiers(GameState state, Modifier modifier) {
        modifierText = state.HasModifierOfType(Modifier.Type.Speed) ?   "SpeedModifier active !\n" : string.Empty;
        modifierText += state.HasModifierOfType(Modifier.Type.Time) ?    "TimeModifier active !\n"  : string.Empty;
        ModifierExpirationChanged(state, modifier);
    }

    public void ModifierExpirationChanged(GameState state, Modifier modifier) {
        float speedExpirationTime = 0;
        float timeExpirationTime = 0;

        // The expirations of every modifier of a type are summed, so stacked pickups show their
        // combined time.
        state.modifiers.FindAll(m => m.type == Modifier.Type.Speed).ForEach(delegate(Modifier match) {
            speedExpirationTime += match.expiration;
        });

        state.modifiers.FindAll(m => m.type == Modifier.Type.Time).ForEach(delegate(Modifier match) {
            timeExpirationTime += match.expiration;
        });

        // One is added before truncating: speed modifiers expiring in 2.4 and 3.1 give 5.5 + 1 =
        // 6.5, shown as 6 seconds.
        timeText = state.HasModifierOfType(Modifier.Type.Speed) ?   (int)(1 + speedExpirationTime) + " seconds\n"    : string.Empty;
        timeText += state.HasModifierOfType(Modifier.Type.Time) ?   (int)(1 + timeExpirationTime)  + " seconds!\n"   : string.Empty;
    }

    public void Refresh() {
        if (label.text != modifierText) {
            label.text = modifierText;
        }
        if (expirationLabel.text != timeText) {
            expirationLabel.text = timeText;
        }
    }

}
