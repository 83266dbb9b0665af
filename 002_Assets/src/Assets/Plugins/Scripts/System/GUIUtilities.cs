using UnityEngine;

public static class GUIUtilities
{
}
