/*
 * Draws one button pinned to the bottom-right of the screen, which loads the Lindisfarne level
 * through the level loader when pressed.
 */
using UnityEngine;

public class ReturnToLindisfarne : MonoBehaviour
{
	void OnGUI()
	{
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
        GUILayout.BeginVertical();
        // The flexible spaces before the row and before the button push it down and right, and the
        // 20-pixel spaces inset it from the edges.
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        if (GUILayout.Button("Lindisfarne"))
		{
			LevelLoader.get.Load("Lindisfarne");
		}
        GUILayout.Space(20);
        GUILayout.EndHorizontal();
        GUILayout.Space(20);
        GUILayout.EndVertical();
        GUILayout.EndArea();
	}
}
