/// <summary>
/// Whether an interaction only looks at an object or also lets it be picked up.
/// </summary>
public enum InteractionType
{
    LookOnly = 0,
    LookAndPickup = 1,
}
