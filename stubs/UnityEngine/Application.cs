// Stand-ins for UnityEngine.Time, Application, Screen, Resolution, RuntimePlatform and Debug
// (Unity engine, not available outside Unity): the frame clock the Engine advances, the loaded
// level, the screen size, and the log written to standard output.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Unity smooths deltaTime over recent frames; here it is only the last frame's deltaTime.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		// Real time: the frames' steps and the wall-clock time spent in them, plus the wall-clock
		// time since this frame started; it never goes back.
		public static float realtimeSinceStartup { get { return frameRealtime + (float)frameClock.Elapsed.TotalSeconds; } }
		// The real time when this frame started.
		internal static float frameRealtime;
		static readonly System.Diagnostics.Stopwatch frameClock = System.Diagnostics.Stopwatch.StartNew();
		public static float timeSinceLevelLoad { get; private set; }
		public static int frameCount { get; private set; }
		public static int captureFramerate;

		static float scale = 1f;
		public static float timeScale
		{
			get { return scale; }
			set
			{
				if (value < 0f)
					throw new ArgumentException("Time.timeScale is out of range. Needs to be between 0 and 100.");
				scale = value;
			}
		}

		internal static void NextFrame(float frameTime)
		{
			float step = captureFramerate > 0 ? 1f / captureFramerate : frameTime;
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * scale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			frameRealtime = realtimeSinceStartup + step;
			frameClock.Restart();
		}

		internal static void LevelLoaded()
		{
			timeSinceLevelLoad = 0f;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = frameRealtime = timeSinceLevelLoad = 0f;
			frameClock.Restart();
			frameCount = 0;
			captureFramerate = 0;
			scale = 1f;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		internal static int loadedLevelIndex = -1;
		internal static string loadedLevelNameValue = string.Empty;

		public static int loadedLevel { get { return loadedLevelIndex; } }
		public static string loadedLevelName { get { return loadedLevelNameValue; } }
		public static int levelCount { get { return Engine.levelCount; } }
		/// <summary>
		/// Always false, unlike Unity, because a level requested here loads wholly at the start of
		/// the next Engine.Step.
		/// </summary>
		public static bool isLoadingLevel { get { return false; } }
		internal static RuntimePlatform platformValue = RuntimePlatform.LinuxPlayer;
		public static RuntimePlatform platform { get { return platformValue; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static string absoluteURL { get { return string.Empty; } }

		// The game's own folder: where the player keeps its data (Unity's <name>_Data).
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }

		// Where PlayerPrefs and other saved files live; the environment variable GAME_DATA_DIR moves it.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "BRASANO", "Game");
				return dir;
			}
		}

		public static void LoadLevel(int index)
		{
			Engine.RequestLoad(index);
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name);
		}

		public static void Quit()
		{
			Engine.Quit();
		}

		public static void OpenURL(string url)
		{
			// Only logs the address, where Unity would open it in the browser.
			Debug.Log("Application.OpenURL: " + url);
		}

		// Browser calls: there is no web page around the player.
		public static void ExternalCall(string functionName, params object[] args)
		{
		}

		public static void ExternalEval(string script)
		{
		}

		// Nothing is rendered: the screenshot is a blank image of the screen's size.
		public static void CaptureScreenshot(string filename)
		{
			// Written at once, whereas Unity writes the file at the end of the frame.
			Texture2D blank = new Texture2D(Screen.width, Screen.height);
			File.WriteAllBytes(filename, blank.EncodeToPNG());
		}

		internal static void Reset()
		{
			loadedLevelIndex = -1;
			loadedLevelNameValue = string.Empty;
			platformValue = RuntimePlatform.LinuxPlayer;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;

		public override string ToString()
		{
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	public static class Screen
	{
		static readonly Resolution[] available =
		{
			new Resolution { width = 1024, height = 768, refreshRate = 60 },
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1280, height = 800, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};

		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen;
		public static bool showCursor = true;
		public static bool lockCursor;

		public static Resolution[] resolutions
		{
			// Unity lists the display's real modes; here they are these four fixed ones.
			get { return available.ToArray(); }
		}

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		/// <summary>
		/// The preferred refresh rate is ignored, unlike Unity, which asks the display for it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			SetResolution(width, height, fullscreen);
		}

		internal static void Reset()
		{
			width = 1280;
			height = 720;
			fullScreen = false;
			showCursor = true;
			lockCursor = false;
		}

		static Screen()
		{
			Reset();
		}
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return true; } }
	}

	public static class Debug
	{
		/// <summary>
		/// Fixed at true, unlike Unity, where release builds give false.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message)
		{
			Engine.AddLog(message == null ? "Null" : message.ToString());
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Engine.AddLog("Warning: " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Engine.AddLog("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		// The exception with the first frames of its stack.
		public static void LogException(Exception exception)
		{
			string[] frames = (exception.StackTrace ?? string.Empty).Split('\n');
			Engine.AddLog("Exception: " + exception.GetType().Name + ": " + exception.Message + "\n" + string.Join("\n", frames.Take(4)).TrimEnd());
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f)
		{
		}

		/// <summary>
		/// Does nothing, where Unity pauses the editor.
		/// </summary>
		public static void Break()
		{
		}
	}
}
