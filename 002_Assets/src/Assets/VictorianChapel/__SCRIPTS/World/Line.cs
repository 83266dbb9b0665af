using UnityEngine;

public static class Line
{
}
