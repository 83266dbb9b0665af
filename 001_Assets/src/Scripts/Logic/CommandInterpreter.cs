/*
 * Static entry points that forward game commands to the GameLogic and EntityLogic singletons
 * without adding logic of their own. Each call needs the matching singleton to already exist.
 */
using UnityEngine;

public class CommandInterpreter {
    public CommandInterpreter() {}

    public static void RestartGame() {
        // Restarting uses the same GameLogic.StartGame call that SailingMiniGameController makes
        // after loading a map; no map is reloaded here.
        GameLogic.singleton.StartGame();
    }

    public static void GotSpeedPickup() {
        GameLogic.singleton.GotSpeedPickup();
    }

    public static void GotTimePickup() {
        GameLogic.singleton.GotTimePickup();
    }

    public static void ReachedDestination() {
        GameLogic.singleton.ReachedDestination();
    }

    public static void ProceedFromIntroMap() {
        GameLogic.singleton.ProceedFromIntroMap();
    }

    public static void ShipForceToPosition(Vector3 position, float rotationY) {
        EntityLogic.singleton.ShipForceToPosition(position, rotationY);
    }

    public static void ShipSteerTowards(Vector3 target) {
        EntityLogic.singleton.ShipSteerTowards(target);
    }

    public static void ShipStop() {
        EntityLogic.singleton.ShipStop();
    }

    public static void ShipEncounteredStorm(Storm storm) {
        EntityLogic.singleton.ShipEncounteredStorm(storm);
    }

    public static void ShipEscapedStorm(Storm storm) {
        EntityLogic.singleton.ShipEscapedStorm(storm);
    }
}
