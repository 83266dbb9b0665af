// The host: does Unity's part and no more. It registers the levels in build order, loads
// level 0, runs the frames and turns typed lines into the player's input; after each line it
// prints the new log lines (as they come) and the text on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	// Seconds of game time run after each command.
	const float settleTime = 0.5f;

	public static int Main(string[] args)
	{
		Levels.Register();
		Engine.LoadLevel(0);
		// Settles once so the first screen shows level 0 after it has started.
		Engine.Run(settleTime);
		PrintScreen();
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank and "#" lines are skipped without echo, so command files can hold comments.
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			bool more;
			try
			{
				more = Execute(line);
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("(cannot read " + line + ": " + e.Message + ")");
				continue;
			}
			if (!more)
				break;
			PrintScreen();
		}
		return 0;
	}

	// Runs one typed command; false when the host should stop.
	public static bool Execute(string line)
	{
		// Splits only at the first space, so "press Start#2" keeps "Start#2" whole.
		string[] parts = line.Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
		switch (parts[0])
		{
			case "key":
				Engine.TapKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				break;
			case "click":
				string[] xy = arg.Split(' ');
				Engine.Click(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				break;
			case "press":
				// On-screen text is matched on the part before "#" ("OK#2" matches "OK"), but
				// PressGUI gets the whole argument. Otherwise a widget is tried.
				if (Engine.ScreenText.Any(t => t.Trim() == arg.Split('#')[0]))
					Engine.PressGUI(arg);
				else if (!Engine.PressWidget(arg))
					Console.WriteLine("(nothing shown is called " + arg + ")");
				break;
			case "type":
				Engine.Type(arg);
				break;
			case "wait":
				// wait runs its own seconds, not the settle time.
				Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				return !Engine.quitRequested;
			case "quit":
				return false;
			default:
				Console.WriteLine("(commands: key, click, press, type, wait, quit)");
				// An unknown command runs no game time.
				return true;
		}
		Engine.Run(settleTime);
		return !Engine.quitRequested;
	}

	static void PrintScreen()
	{
		Console.WriteLine("[" + Application.loadedLevelName + "]");
		// Distinct drops text shown by both the GUI and a widget. Multi-line text keeps its
		// indent.
		foreach (string text in Engine.ScreenText.Concat(Engine.WidgetText).Distinct())
			Console.WriteLine("  | " + text.Replace("\n", "\n  | "));
	}
}
