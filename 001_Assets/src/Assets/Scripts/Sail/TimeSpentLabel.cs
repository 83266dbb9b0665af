/*
 * Each frame sets its UILabel to the localized time caption followed by the sailing HUD's current
 * time.
 */
using UnityEngine;

public class TimeSpentLabel : MonoBehaviour {

    UILabel label;

    void Awake() {
        label = gameObject.GetComponent<UILabel>();
    }

    void Update() {
        label.text = Local.STR["GUI_SailingGame_Time"] + ": " + HUDController.singleton.sailingGUI.GetTime();
    }

}
