/*
 * A single persistent debug overlay. Update fills a short key buffer that unlocks the overlay
 * outside the editor, flips the overlay with Ctrl+0, averages frame rate while it is open, and
 * saves one numbered screenshot per frame while recording. OnGUI draws a selection grid whose
 * index picks one sub-menu per frame. The category, state-preset and scene sub-menus re-read their
 * lists from PlayerPrefs comma-separated strings on every draw and write them back on each change.
 * The other sub-menus call the game's controllers to send signals, fade the camera, show
 * notifications, set variables and change Time.timeScale.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.IO;

public class DebugMenu : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake. Later copies destroy themselves, so get and exist keep pointing at
	/// that first object for as long as it lives.
	/// </summary>
	static DebugMenu instance;
	/// <summary>
	/// Index into menus chosen by the selection grid. DrawMenu's switch maps 0 to 6 onto sub-menus,
	/// and any other value draws none.
	/// </summary>
	int menu;
	/// <summary>
	/// Once set, it is never cleared in this class, so the unlock lasts for the rest of the
	/// session.
	/// </summary>
	bool activated;
	/// <summary>
	/// Rolling buffer of typed keys kept by Utilities.GetKeyboardInput, which is given a length
	/// argument of 11.
	/// </summary>
	string activationCode = string.Empty;
	bool draw;
	/// <summary>
	/// Sum of the per-frame samples since the last readout. frames counts those samples, and
	/// timeleft counts down to the next readout.
	/// </summary>
	float accum;
	int frames;
	float timeleft;

	string[] menus = new string[]
	{
		"Activate States",
		"Test Camera",
		"Popup",
		"Scene",
		"Variables",
		"Speed",
		"Record"
	};

	public static DebugMenu get
	{
		get
		{
			return instance;
		}
	}
	
	void Awake ()
	{
		// A duplicate disables itself as well as destroying its GameObject, because Destroy only
		// takes effect at the end of the frame and Update would otherwise still run.
		if (instance != null && instance != this)
		{
			Destroy (gameObject);
			enabled = false;
			return;
		}
		instance = this;
		// Keeps this object through Application.LoadLevel calls made from the scene menu.
		DontDestroyOnLoad (this);
	}
	
	public static bool exist
	{
		get
		{
			return instance != null;
		}
	}
	
	public bool isOpen
	{
		get
		{
			return draw;
		}
	}

	void Update ()
	{
		// Scans the whole buffer for a fixed code string, so the code is found wherever it sits
		// within the kept characters.
		Utilities.GetKeyboardInput(ref activationCode, 11, true);

		if (activationCode.Contains ("serious1984"))
			activated = true;

		if (Application.isEditor || activated)
		{
			// Accepts both the keypad and the main-row zero, but the overlay toggles only while
			// either Ctrl key is held.
			if (Input.GetKeyDown ("[0]") || Input.GetKeyDown ("0"))
			{
				if (Input.GetKey ("right ctrl") || Input.GetKey ("left ctrl"))
				{
					draw = !draw;
				}
			}

			// The space shortcut works only after the Record sub-menu's toggle is ticked, and only
			// in the editor or once unlocked.
			if (recordToggleEnabled && Input.GetKeyDown ("space"))
			{
				record = !record;
				
				if (record)
				{
					// With captureFramerate set, game time advances by exactly 1/captureRate per
					// frame whatever the real frame time, so consecutive screenshots are evenly
					// spaced in game time.
					Time.captureFramerate = captureRate;
				}
				else
				{
					Time.captureFramerate = 0;
				}
			}
		}

		if (draw)
		{
			// Counts down in scaled time, so at timeScale 2 a 0.5 interval passes in about 0.25
			// real seconds.
			timeleft -= Time.deltaTime;
			// Dividing timeScale by the scaled deltaTime gives real frames per second. For
			// example, a 0.02 s real frame at timeScale 0.5 has a deltaTime of 0.01, and 0.5 /
			// 0.01 = 50.
			accum += Time.timeScale / Time.deltaTime;
			++frames;

			if( timeleft <= 0.0 )
			{
				// Mean of the interval's samples. Samples of 60, 58 and 62 over three frames
				// display as "60.00".
				fps = (accum / frames).ToString("#0.00");
				timeleft = updateInterval;
				accum = 0.0f;
				frames = 0;
			}
		}

		if (record)
		{
			string path = Application.dataPath;
			// Removes the last path segment of dataPath, moving up one folder from the player's
			// data folder.
			path = path.Remove (path.LastIndexOf ("/"), path.Length - path.LastIndexOf ("/"));
			
			if (Application.platform == RuntimePlatform.OSXPlayer)
			{
				// A macOS player's dataPath ends in the app bundle's Contents folder, so a second
				// strip moves past the bundle to the folder that holds it.
				path = path.Remove (path.LastIndexOf ("/"), path.Length - path.LastIndexOf ("/"));
			}

			path += "/Captures/";
			
			if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				path = path.Replace ("/", "\\");
			}
			
			// CreateDirectory does nothing when the folder already exists, so calling it every
			// frame is harmless.
			Directory.CreateDirectory (path);
			// screenNr is post-incremented and never reset here, so files run Pic0.png, Pic1.png
			// and onward, and numbering continues across stop and start within a session.
			Application.CaptureScreenshot (path + "Pic" + screenNr ++ + ".png");
		}
	}

	void OnGUI ()
	{
		// Lower depth draws on top, so this overlay appears above other OnGUI output.
		GUI.depth = -10000;
		
		if (draw)
		{
			DrawMenu ();
			DrawFPS ();
		}
	}
	
	/// <summary>
	/// Lays out the grid in a left column and the chosen sub-menu beside it, inside one horizontal
	/// group that must be closed after the switch.
	/// </summary>
	void DrawMenu ()
	{
		GUILayout.Space (50);
		GUILayout.BeginHorizontal ();
		GUILayout.Space (50);
		GUILayout.BeginVertical (GUI.skin.box);
		menu = GUILayout.SelectionGrid (menu, menus, 1, GUI.skin.button);
		GUILayout.EndVertical ();
		GUILayout.Space (5);
		
		switch (menu)
		{
		case 0:
			DrawCategoryMenu ();
			break;
		case 1:
			DrawCameraMenu ();
			break;
		case 2:
			DrawPopupMenu ();
			break;
		case 3:
			DrawSceneMenu ();
			break;
		case 4:
			DrawVariableMenu ();
			break;
		case 5:
			DrawSpeedMenu ();
			break;
		case 6:
			DrawRecordMenu ();
			break;
		default:
			break;
		}
		
		GUILayout.EndHorizontal ();
	}
	
	/// <summary>
	/// Seconds of scaled time between frame-rate readouts. fps keeps its placeholder text until the
	/// first readout.
	/// </summary>
	public float updateInterval = 0.5f;
	public Color textColor = Color.black;
	string fps = "??.??";
	
	void DrawFPS ()
	{
		GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height));
		GUILayout.BeginHorizontal ();
		
		GUILayout.FlexibleSpace ();
		GUI.color = textColor;
		GUILayout.Label ("FPS: " + fps);
		GUILayout.FlexibleSpace ();
		
		GUILayout.EndHorizontal ();
		GUILayout.EndArea ();
	}

	string category = string.Empty;
	string selectedCategory = string.Empty;
	/// <summary>
	/// Strips line breaks, tabs and slashes, but unlike invalidStrings it keeps spaces, so category
	/// and scene names may contain them.
	/// </summary>
	string[] invalidCategoryStrings = new string [] {"\n", "\t", "\\", "/"};
	
	/// <summary>
	/// Rebuilds the list from PlayerPrefs on every OnGUI call, so anything added or removed shows
	/// up on the next draw.
	/// </summary>
	void DrawCategoryMenu ()
	{
		List <string> categories = new List <string> ();
		string[] array = PlayerPrefs.GetString ("DebugMenu_Categories", string.Empty).Split (new char [] {','}, StringSplitOptions.RemoveEmptyEntries);
		
		foreach (string str in array)
		{
			categories.Add (str);
		}

		GUILayout.BeginVertical (GUI.skin.box);
		
		GUILayout.BeginHorizontal ();
		category = GUILayout.TextField (category, GUI.skin.textField, GUILayout.Width (170));
		category = Utilities.RemoveInvalidStrings (category, invalidCategoryStrings);
		GUILayout.Space(5);
		GUILayout.BeginVertical ();
		GUILayout.Space (1);

		if (GUILayout.Button ("+", GUI.skin.button, GUILayout.Width (25)))
		{
			// Skips duplicates so each name is stored once.
			if (!categories.Contains (category))
			{
				categories.Add (category);
				PlayerPrefs.SetString ("DebugMenu_Categories", Utilities.ToCommaSeparatedList (categories));
			}
		}

		GUILayout.EndVertical ();
		GUILayout.EndHorizontal ();
		GUILayout.Space (5);
		
		GUILayout.Space (21);
		GUILayout.Space (10);
		GUILayout.Label ("Categories:", GUI.skin.label);
		GUILayout.Space (5);

		categories.Sort ();
		
		// The removal is deferred until after the loop because removing from categories while the
		// foreach is enumerating it would throw.
		string remove = string.Empty;
		
		foreach (string str in categories)
		{
			GUILayout.BeginHorizontal (GUILayout.Width (200));

			if (GUILayout.Button (str, GUI.skin.button, GUILayout.ExpandWidth (true)))
			{
				selectedCategory = str;
			}
			
			GUILayout.Space(5);
			
			if (GUILayout.Button ("-", GUI.skin.button, GUILayout.Width (25)))
			{
				remove = str;
			}
			
			GUILayout.EndHorizontal ();
		}
		
		if (remove != string.Empty)
		{
			categories.Remove (remove);
			PlayerPrefs.SetString ("DebugMenu_Categories", Utilities.ToCommaSeparatedList (categories));
			// Deleting a category also clears the preset list stored under its key.
			PlayerPrefs.SetString ("DebugMenu_States_" + remove, string.Empty);
			remove = string.Empty;
		}
		
		GUILayout.EndVertical ();
		
		// Shows the preset panel for the last category clicked. The choice lasts across frames
		// until another is clicked.
		if (selectedCategory != string.Empty)
		{
			GUILayout.Space (5);
			DrawActivateStateMenu (selectedCategory);
		}
	}

	string state = string.Empty;
	string[] invalidStrings = new string [] {" ", "\n", "\t", "\\", "/"};

	/// <summary>
	/// Presets are stored per category under the key "DebugMenu_States_" followed by the category
	/// name. The parameter hides the category field.
	/// </summary>
	void DrawActivateStateMenu (string category)
	{
		List <string> presets = new List <string> ();
		string[] array = PlayerPrefs.GetString ("DebugMenu_States_" + category, string.Empty).Split (new char [] {','}, StringSplitOptions.RemoveEmptyEntries);
		
		foreach (string str in array)
		{
			presets.Add (str);
		}

		GUILayout.BeginVertical (GUI.skin.box);
		
		GUILayout.BeginHorizontal ();
		state = GUILayout.TextField (state, GUI.skin.textField, GUILayout.Width (170));
		state = Utilities.RemoveInvalidStrings (state, invalidStrings);

		// A typed "s_" prefix is dropped, and "s_" is added back when sending. Typing "s_intro"
		// stores "intro" and sends "s_intro".
		if (state.StartsWith ("s_"))
		{
			state = state.Remove (0, 2);
		}
		GUILayout.Space (5);
		GUILayout.BeginVertical ();
		GUILayout.Space (1);

		if (GUILayout.Button ("+", GUI.skin.button, GUILayout.Width (25)))
		{
			if (!presets.Contains (state))
			{
				presets.Add (state);
				PlayerPrefs.SetString ("DebugMenu_States_" + category, Utilities.ToCommaSeparatedList (presets));
			}
		}

		GUILayout.EndVertical ();
		GUILayout.EndHorizontal ();
		GUILayout.Space (5);

		if (GUILayout.Button ("Activate", GUI.skin.button, GUILayout.ExpandWidth (true)))
		{
			MainController.get.SendSignal ("s_" + state);
		}

		GUILayout.Space (10);
		GUILayout.Label ("Presets:", GUI.skin.label);
		GUILayout.Space (5);
	
		presets.Sort ();

		string remove = string.Empty;
		
		// Clicking a preset name sends its signal at once, while "-" marks it for removal after
		// the loop.
		foreach (string str in presets)
		{
			GUILayout.BeginHorizontal (GUILayout.Width (200));

			if (GUILayout.Button (str, GUI.skin.button, GUILayout.ExpandWidth (true)))
			{
				MainController.get.SendSignal ("s_" + str);
			}

			GUILayout.Space(5);

			if (GUILayout.Button ("-", GUI.skin.button, GUILayout.Width (25)))
			{
				remove = str;
			}
			
			GUILayout.EndHorizontal ();
		}
		
		if (remove != string.Empty)
		{
			presets.Remove (remove);
			PlayerPrefs.SetString ("DebugMenu_States_" + category, Utilities.ToCommaSeparatedList (presets));
			remove = string.Empty;
		}
		
		GUILayout.EndVertical ();
	}

	string time = "2";
	string r = "0";
	string g = "0";
	string b = "0";
	
	void DrawCameraMenu ()
	{
		GUILayout.BeginVertical (GUI.skin.box);
		GUILayout.BeginHorizontal ();
		GUILayout.BeginVertical ();
		GUILayout.BeginHorizontal ();
		GUILayout.BeginVertical ();
		GUILayout.Space (4);
		GUILayout.Label ("Time:", GUI.skin.label);
		GUILayout.EndVertical ();
		GUILayout.Space (5);
		// The time field holds at most 3 characters and each colour field at most 5.
		time = GUILayout.TextField (time, 3, GUI.skin.textField, GUILayout.Width (35));
		GUILayout.EndHorizontal ();
		GUILayout.EndVertical ();
		GUILayout.Space (5);
		
		GUILayout.BeginVertical ();
		GUILayout.BeginHorizontal ();
		GUILayout.BeginVertical ();
		GUILayout.Space (4);
		GUILayout.Label ("R:", GUI.skin.label);
		GUILayout.EndVertical ();
		GUILayout.Space (5);
		r = GUILayout.TextField (r, 5, GUI.skin.textField, GUILayout.Width (60));
		GUILayout.EndHorizontal ();
		GUILayout.Space (2);
		
		GUILayout.BeginHorizontal ();
		GUILayout.BeginVertical ();
		GUILayout.Space (4);
		GUILayout.Label ("G:", GUI.skin.label);
		GUILayout.EndVertical ();
		GUILayout.Space (5);
		g = GUILayout.TextField (g, 5, GUI.skin.textField, GUILayout.Width (60));
		GUILayout.EndHorizontal ();
		GUILayout.Space (2);
		
		GUILayout.BeginHorizontal ();
		GUILayout.BeginVertical ();
		GUILayout.Space (4);
		GUILayout.Label ("B:", GUI.skin.label);
		GUILayout.EndVertical ();
		GUILayout.Space (5);
		b = GUILayout.TextField (b, 5, GUI.skin.textField, GUILayout.Width (60));
		GUILayout.EndHorizontal ();
		GUILayout.EndVertical ();
		
		GUILayout.EndHorizontal ();

		GUILayout.Space (10);
		float duration;
		
		// TryParse sets its output to 0 on failure, so for the frame where the text is reset,
		// duration and the colour channels are 0.
		if (!float.TryParse (time, NumberStyles.Float, CultureInfo.InvariantCulture, out duration))
		{
			time = "2";
		}
		
		float red;
		
		if (!float.TryParse (r, NumberStyles.Float, CultureInfo.InvariantCulture, out red))
		{
			r = "0";
		}

		float green;

		if (!float.TryParse (g, NumberStyles.Float, CultureInfo.InvariantCulture, out green))
		{
			g = "0";
		}
		
		float blue;

		if (!float.TryParse (b, NumberStyles.Float, CultureInfo.InvariantCulture, out blue))
		{
			b = "0";
		}

		// Out-of-range channels are clamped and the text rewritten, so typing 1.5 becomes "1" and
		// -0.2 becomes "0".
		if (red < 0 || red > 1)
		{
			red = Mathf.Clamp01 (red);
			r = red.ToString (CultureInfo.InvariantCulture);
		}

		if (green < 0 || green > 1)
		{
			green = Mathf.Clamp01 (green);
			g = green.ToString (CultureInfo.InvariantCulture);
		}
		
		if (blue < 0 || blue > 1)
		{
			blue = Mathf.Clamp01 (blue);
			b = blue.ToString (CultureInfo.InvariantCulture);
		}
		
		cameraFadeGUI = GUILayout.Toggle (cameraFadeGUI, "Fade GUI");

		GUILayout.BeginHorizontal ();

		if (GUILayout.Button ("Fade Out", GUI.skin.button, GUILayout.ExpandWidth (true)))
		{
			// The fade colour is built with alpha 0. Only the RGB fields and duration come from
			// the inputs.
			CameraController.get.FadeOut (duration, new Color (red, green, blue, 0));
		}
		
		GUILayout.Space (5);

		if (GUILayout.Button ("Fade In", GUI.skin.button, GUILayout.ExpandWidth (true)))
		{
			CameraController.get.FadeIn (duration);
		}
		
		GUILayout.EndHorizontal ();

		GUILayout.Space (5);

		GUILayout.BeginHorizontal ();

		if (GUILayout.Button ("Toggle GUI", GUI.skin.button, GUILayout.ExpandWidth (true)))
		{
			GUIController.get.enabled = !GUIController.get.enabled;
		}
		
		GUILayout.EndHorizontal ();

		GUILayout.EndVertical ();
	}
	
	void DrawPopupMenu ()
	{
		GUILayout.BeginVertical (GUI.skin.box);
		GUILayout.Label ("Title:");
		popupTitle = GUILayout.TextField (popupTitle, GUI.skin.textField, GUILayout.Width (170));
		GUILayout.Label ("Content:");
		popupText = GUILayout.TextArea (popupText, GUI.skin.textField, GUILayout.Width (170));
		GUILayout.BeginVertical ();
		popupCancel = GUILayout.Toggle (popupCancel, "Cancel");
		GUILayout.EndVertical ();
		
		if (GUILayout.Button ("Create Popup"))
		{
			// The cancel button gets an empty label when Cancel is unchecked, and the options
			// array ends with a null entry.
			GUIController.get.ShowNotification (popupText, popupTitle, new Notification.Option [] {Notification.OKButton ("OK"), Notification.CancelButton (popupCancel ? "Cancel" : string.Empty), null});
		}
		
		GUILayout.EndVertical ();
	}

	string popupTitle = string.Empty;
	string popupText = string.Empty;
	bool popupCancel = false;
	bool cameraFadeGUI;
	string scene = string.Empty;
	
	void DrawSceneMenu ()
	{
		List <string> scenes = new List <string> ();
		string[] array = PlayerPrefs.GetString ("DebugMenu_Scenes", string.Empty).Split (new char [] {','}, StringSplitOptions.RemoveEmptyEntries);
		
		foreach (string str in array)
		{
			scenes.Add (str);
		}
		
		GUILayout.BeginVertical (GUI.skin.box);
		
		GUILayout.BeginHorizontal ();
		scene = GUILayout.TextField (scene, GUI.skin.textField, GUILayout.Width (170));
		// Scene names pass through the same filter as categories, so spaces are kept.
		scene = Utilities.RemoveInvalidStrings (scene, invalidCategoryStrings);
		GUILayout.Space(5);
		GUILayout.BeginVertical ();
		GUILayout.Space (1);
		
		if (GUILayout.Button ("+", GUI.skin.button, GUILayout.Width (25)))
		{
			if (!scenes.Contains (scene))
			{
				scenes.Add (scene);
				PlayerPrefs.SetString ("DebugMenu_Scenes", Utilities.ToCommaSeparatedList (scenes));
			}
		}
		
		GUILayout.EndVertical ();
		GUILayout.EndHorizontal ();
		GUILayout.Space(5);
		
		GUILayout.Space(21);
		GUILayout.Space(10);

		GUILayout.Label ("Scenes:", GUI.skin.label);
		GUILayout.Space(5);

		scenes.Sort();
		
		string remove = string.Empty;
		
		foreach (string str in scenes)
		{
			GUILayout.BeginHorizontal (GUILayout.Width (200));
			
			if (GUILayout.Button (str, GUI.skin.button, GUILayout.ExpandWidth (true)))
			{
				// Loads by name. This overlay survives the load because of DontDestroyOnLoad in
				// Awake.
				Application.LoadLevel (str);
			}
			
			GUILayout.Space(5);
			
			if (GUILayout.Button ("-", GUI.skin.button, GUILayout.Width (25)))
			{
				remove = str;
			}
			
			GUILayout.EndHorizontal ();
		}
		
		if (remove != string.Empty)
		{
			scenes.Remove (remove);
			PlayerPrefs.SetString ("DebugMenu_Scenes", Utilities.ToCommaSeparatedList (scenes));
			remove = string.Empty;
		}
		
		GUILayout.EndVertical ();
	}
	
	string variableFilter = string.Empty;
	
	void DrawVariableMenu ()
	{
		GUILayout.BeginVertical (GUI.skin.box);
		
		variableFilter = GUILayout.TextField (variableFilter, GUILayout.Width (170));
		GUILayout.Space (15);
	
		// Lists variablesCopy entries whose key contains the filter text. The match is
		// case-sensitive, and an empty filter shows every entry.
		foreach (System.Collections.DictionaryEntry de in InfoController.get.variablesCopy)
		{
			if (de.Key.ToString ().Contains (variableFilter))
			{
				GUILayout.BeginHorizontal ();
				if (GUILayout.Button (de.Key.ToString (), "label"))
				{
					// Clicking a key copies its name and current value into the edit fields below.
					currentVariable = de.Key.ToString ();
					currentValue = de.Value.ToString ();
				}
				
				GUILayout.Space(20);
				
				GUILayout.FlexibleSpace ();

				GUILayout.Label (de.Value.ToString ());
				GUILayout.EndHorizontal ();
			}
		}
		
		GUILayout.EndVertical ();

		GUILayout.Space (5);
		GUILayout.BeginVertical (GUI.skin.box);
		GUILayout.Label ("Variable:");
		currentVariable = GUILayout.TextField (currentVariable, GUILayout.Width (170));
		GUILayout.Space(5);
		GUILayout.Label ("Value:");
		currentValue = GUILayout.TextField (currentValue, GUILayout.Width (170));
		GUILayout.Space (15);

		if (GUILayout.Button ("Assign variable"))
		{
			float val;

			// A value that parses as an invariant-culture float is sent as a float, and anything
			// else as text. "3.5" becomes a float, while "3,5" stays a string.
			if (float.TryParse (currentValue, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
			{
				InfoController.get.SetVariable (currentVariable, val);
			}
			else
			{
				InfoController.get.SetVariable (currentVariable, currentValue);
			}
		}
		
		GUILayout.EndVertical ();
	}

	string currentVariable = string.Empty;
	string currentValue = string.Empty;
	string speed = "1";
	
	void DrawSpeedMenu ()
	{
		GUILayout.BeginVertical (GUI.skin.box);
		speed = GUILayout.TextField (speed, GUILayout.Width (170));
		GUILayout.Space (5);
		GUILayout.BeginHorizontal ();
		
		if (GUILayout.Button ("Set Speed"))
		{
			float val = 0;
			
			// Unparsable text leaves timeScale unchanged.
			if (float.TryParse (speed, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
			{
				Time.timeScale = val;
			}
		}
		
		GUILayout.EndHorizontal ();
		GUILayout.Space (15);
		
		if (GUILayout.Button ("Pause"))
		{
			Time.timeScale = 0;
		}
		
		if (GUILayout.Button ("Very Slow"))
		{
			Time.timeScale = 0.1f;
		}
		
		if (GUILayout.Button ("Slow"))
		{
			Time.timeScale = 0.5f;
		}
		
		GUILayout.Space (10);
		
		if (GUILayout.Button ("Normal"))
		{
			Time.timeScale = 1;
		}
		
		GUILayout.Space (10);
		
		if (GUILayout.Button ("Double"))
		{
			Time.timeScale = 2;
		}
		
		if (GUILayout.Button ("Tripple"))
		{
			Time.timeScale = 3;
		}
		
		if (GUILayout.Button ("Fast"))
		{
			Time.timeScale = 5;
		}
		
		if (GUILayout.Button ("Very Fast"))
		{
			Time.timeScale = 10;
		}
		
		GUILayout.EndVertical ();
	}

	/// <summary>
	/// Screenshot file counter used by Update.
	/// </summary>
	int screenNr;
	
	bool recordToggleEnabled;
	bool record;
	/// <summary>
	/// Frames per second of game time while recording. The "-" button keeps it at 1 or above, since
	/// a captureFramerate of 0 switches capture mode off.
	/// </summary>
	int captureRate = 25;
	
	void DrawRecordMenu ()
	{
		GUILayout.BeginVertical (GUI.skin.box);
		GUILayout.BeginHorizontal ();
		GUILayout.Label (captureRate.ToString ());

		if (GUILayout.Button ("+"))
		{
			++ captureRate;
		}

		if (GUILayout.Button ("-"))
		{
			-- captureRate;

			if (captureRate < 1)
			{
				captureRate = 1;
			}
		}

		GUILayout.EndHorizontal ();
		GUILayout.Space (5);

		GUILayout.BeginHorizontal ();

		// Starting sets capture mode and the flag together. Update then saves a screenshot every
		// frame until Stop or the space toggle clears it.
		if (GUILayout.Button ("Start recording"))
		{
			Time.captureFramerate = captureRate;
			record = true;
		}

		GUILayout.Space (5);
		
		if (GUILayout.Button ("Stop recording"))
		{
			Time.captureFramerate = 0;
			record = false;
		}

		GUILayout.EndHorizontal ();
		GUILayout.Space (15);
		// Lets space start and stop recording from Update without opening this sub-menu.
		recordToggleEnabled = GUILayout.Toggle (recordToggleEnabled, "Toggle with space");
		GUILayout.EndVertical ();
	}
}
