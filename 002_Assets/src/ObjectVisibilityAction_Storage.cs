using UnityEngine;

/// <summary>
/// Declares no members, so it carries no state of its own.
/// </summary>
public class ObjectVisibilityAction_Storage {

}
