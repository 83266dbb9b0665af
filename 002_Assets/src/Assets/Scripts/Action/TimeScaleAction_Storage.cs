/*
 * Declares an empty class with no fields, methods or behavior.
 */
using UnityEngine;
using JsonFx.Json;

public class TimeScaleAction_Storage {
}
