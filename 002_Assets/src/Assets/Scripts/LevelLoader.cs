using UnityEngine;

/// <summary>
/// Loads levels, optionally showing a background image full screen until the level has loaded.
/// Lives across levels (DontDestroyOnLoad), so that it sees the level arrive.
/// </summary>
public class LevelLoader : MonoBehaviour
{
	private static LevelLoader instance = null;

	/// <summary>
	/// Gets the single LevelLoader, making one if there is none yet.
	/// </summary>
	public static LevelLoader get
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(LevelLoader)) as LevelLoader;
				if (instance == null)
				{
					instance = new GameObject("LevelLoader").AddComponent<LevelLoader>();
				}
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	private bool _isLoading = false;
	private string levelName = string.Empty;
	private int levelIndex = -1;
	private int requestFrame;
	private Texture2D background = null;

	/// <summary>
	/// True from a Load call until the requested level has loaded.
	/// </summary>
	public bool isLoading
	{
		get
		{
			return _isLoading;
		}
	}

	/// <summary>
	/// Loads the level by name.
	/// </summary>
	public void Load(string level)
	{
		Load(level, null);
	}

	/// <summary>
	/// Loads the level by its build index.
	/// </summary>
	public void Load(int level)
	{
		Begin(string.Empty, level, null);
		Application.LoadLevel(level);
	}

	/// <summary>
	/// Loads the level by name, showing the background full screen while it loads.
	/// </summary>
	public void Load(string level, Texture2D background)
	{
		Begin(level, -1, background);
		Application.LoadLevel(level);
	}

	private void Begin(string name, int index, Texture2D background)
	{
		levelName = name;
		levelIndex = index;
		this.background = background;
		requestFrame = Time.frameCount;
		_isLoading = true;
	}

	private void Finish()
	{
		_isLoading = false;
		background = null;
	}

	void OnLevelWasLoaded(int level)
	{
		if (_isLoading && (level == levelIndex || Application.loadedLevelName == levelName))
		{
			Finish();
		}
	}

	void Update()
	{
		// A level is loaded at the start of the frame after the request: one that has not come by then never will
		if (_isLoading && Time.frameCount > requestFrame + 1)
		{
			Debug.LogError(string.Format("LevelLoader: level \"{0}\" did not load", levelIndex >= 0 ? levelIndex.ToString() : levelName));
			Finish();
		}
	}

	void OnGUI()
	{
		if (_isLoading && background != null)
		{
			GUI.depth = -1000;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background, ScaleMode.ScaleAndCrop);
		}
	}
}
