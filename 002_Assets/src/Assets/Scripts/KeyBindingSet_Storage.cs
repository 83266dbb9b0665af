/*
 * Empty class declaration with no fields or methods.
 */
using UnityEngine;

public class KeyBindingSet_Storage {



}
