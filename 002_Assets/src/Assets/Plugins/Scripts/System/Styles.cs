using UnityEngine;

/// <summary>
/// The GUI styles shared by the game's immediate-mode GUI, set in the inspector on the
/// Standard/EditMode/Styles prefab.
/// </summary>
public class Styles : MonoBehaviour
{
	public GUIStyle tooltip = new GUIStyle();
	public GUIStyle postIt = new GUIStyle();
	public GUIStyle languageButton = new GUIStyle();
	public GUIStyle noHorizontalScroll = new GUIStyle();
	public GUIStyle noVerticalScroll = new GUIStyle();
	public GUIStyle text2SpeechIcon = new GUIStyle();

	private static Styles instance = null;

	public static Styles get
	{
		get
		{
			if(instance == null)
			{
				instance = Resources.Load("Standard/EditMode/Styles", typeof(Styles)) as Styles;
			}
			return instance;
		}
	}
}
