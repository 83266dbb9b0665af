/*
 * Routes mouse input in the trading game. When the GUI controller allows clicks, clicks on objects
 * carrying a TradingGameCity go to the scene's TradingGameController, and hovering over an object
 * collects any CoinTriggerBox on it. Misses, cursor misses and talk attempts do nothing, and no
 * cursor is drawn on iPhone or Android. The GUI and game controllers are looked up on first use
 * and then cached.
 */
using UnityEngine;

public class TradingGameMouseController : PHMouseController
{

    TradingGameGUIController gui;
    TradingGameController controller;

    bool IsTradeCity(GameObject go)
    {
        return go.GetComponentInChildren<TradingGameCity>() != null;
    }

    #region Overrides
    protected override bool ProcessHit(RaycastHit hit, MouseController.Click click)
    {
        // A TradingGameGUIController must exist in the scene, because the next line reads from it.
        if (gui == null) gui = UnityEngine.Object.FindObjectOfType(typeof(TradingGameGUIController)) as TradingGameGUIController;

        if (gui.allowMouseClicks && IsTradeCity(hit.collider.gameObject))
        {
            TradingGameCity city = hit.collider.gameObject.GetComponentInChildren<TradingGameCity>();

            ClickCity(city);
        }


        // Returns true whether or not a city was hit.
        return true;
    }

    // do nothing on miss
    protected override void ProcessMiss(MouseController.Click click)
    {

    }

    protected override void DrawCursor(CursorInfo cursorInfo)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android)
        {
            // no-op for touch platforms
        }
        else
        {
            base.DrawCursor(cursorInfo);
        }
    }

    #region Cursor/Hover stuff
    protected override bool ProcessCursorHit(RaycastHit hit)
    {
        GameObject go = hit.collider.gameObject;
        var t = go.GetComponentInChildren<CoinTriggerBox>();

        // Hovering alone collects a coin, and Fire ignores a coin that has already been taken.
        if (t)
        {
            t.Fire();
            return true;
        }

        return true;

    }

    protected override void ProcessCursorMiss(Ray ray)
    {

    }

    protected override void AttemptToTalkTo(Puppet puppet, bool run)
    {
    }
    #endregion
    #endregion

    #region trading game specific stuff

    void ClickCity(TradingGameCity city)
    {
        // Requires an object named TradingGameController with the controller on it or on a child.
        if (controller == null) controller = GameObject.Find("TradingGameController").GetComponentInChildren<TradingGameController>();
        controller.ClickedCity(city);
    }
    #endregion
}
