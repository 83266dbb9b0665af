/*
 * Declares an empty class with no fields or methods of its own.
 */
using UnityEngine;

public class CameraController_Storage {

}
