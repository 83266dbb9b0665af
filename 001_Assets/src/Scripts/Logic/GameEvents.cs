/// <summary>
/// Static event hub. Each delegate starts as an empty lambda, so it can be invoked with no null
/// check even when nothing has subscribed. Listeners attach with +=, as Ship's constructor does for
/// modifier and wind events.
/// </summary>
public class GameEvents {
    public delegate void GameStateEvent(GameState state);
    public static GameStateEvent gameStarted = (GameState state) => {};
    public static GameStateEvent gameEnded = (GameState state) => {};

    public delegate void ModifierEvent(GameState state, Modifier modifier);
    public static ModifierEvent modifierPickedUp = (GameState state, Modifier modifier) => {};
    public static ModifierEvent modifierExpired = (GameState state, Modifier modifier) => {};
    public static ModifierEvent modifierExpirationChanged = (GameState state, Modifier modifier) => {};

    public delegate void StormEvent(Storm storm);
    public static StormEvent StormSpawned = (Storm storm) => {};
    public static StormEvent StormDestroyed = (Storm storm) => {};

    public static GameStateEvent windDirectionChanged = (GameState state) => { };
}
