// Each test starts from a reset engine, the host's levels and an empty data folder; xunit runs
// the tests one at a time (the engine is static).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of all game tests: builds a new game run per test and removes its data folder afterwards.
/// </summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Captured once, before any test changes them, so each test can put the game's own default
	/// handlers back.
	/// </summary>
	static readonly Settings.AudioSettingsChanged defaultAudioHandler = Settings.onAudioChanged;
	static readonly Settings.QualitySettingsChanged defaultQualityHandler = Settings.onQualityChanged;
	/// <summary>
	/// A new folder per test instance, deleted in Dispose if the game created it.
	/// </summary>
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		// Set before the engine reset and the level registration, so this test's data goes to its
		// own folder.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Engine.Reset();
		Engine.echoLog = false;
		// A new run of the game: the quit of an earlier test is over.
		typeof(MainController).GetProperty("isApplicationQuitting").SetValue(null, false);
		CameraArea.enteredAreas.Clear();
		CameraArea.lastAreaEntered = null;
		// The Settings events start with only their default handlers, as a new run does.
		Settings.onAudioChanged = defaultAudioHandler;
		Settings.onQualityChanged = defaultQualityHandler;
		Levels.Register();
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(dataDir))
			Directory.Delete(dataDir, true);
	}

	// The screen's text: IMGUI and the NGUI labels shown.
	protected static string Screen()
	{
		return string.Join("\n", Engine.ScreenText.Concat(Engine.WidgetText));
	}

	protected static string[] Errors()
	{
		// Errors are the log lines starting with "Exception" or "Error".
		return Engine.Log.Where(l => l.StartsWith("Exception") || l.StartsWith("Error")).ToArray();
	}
}
