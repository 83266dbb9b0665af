/*
 * Reads a stored license string from PlayerPrefs at Start, and on each OnGUI call lays out
 * flexible spaces inside a group covering the camera's screen rectangle.
 */
using UnityEngine;

public class LicenseGUI : MonoBehaviour
{
	public GUIStyle textRectStyle = new GUIStyle();
	public GUIStyle continueButtonStyle = new GUIStyle();
	
	protected string licenseCode = string.Empty;
	
	void Start()
	{
		// An absent entry yields the supplied empty default.
		licenseCode = PlayerPrefs.GetString("_license", string.Empty);
	}
	
    void OnGUI() 
	{
		Rect screenRect = CameraController.get.screenRect;
		GUI.BeginGroup(screenRect);
        GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUILayout.FlexibleSpace();
            GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
		GUI.EndGroup();
    }
}
