using UnityEngine;

public static class GizmoUtilities
{
}
