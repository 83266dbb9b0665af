using System;
using UnityEngine;

// UTIL DEBUG LOG
/// <summary>
/// Debug log used to catch bugs in live game and help developers to track down behaviour.
/// </summary>
public static class Log
{
	/// <summary>
	/// Every public method is marked Conditional("LOGGING"). Without that symbol at the call site,
	/// the calls and their argument expressions are compiled out.
	/// </summary>
	const string defaultFile = "serious";
	
	static string time
	{ 
		// "hh" is a 12-hour clock with no AM/PM marker, so 1 AM and 1 PM print the same time.
		get { return DateTime.Now.ToString("hh:mm:ss") + ": ";}
	}
	
	/// <summary>
	/// Initializes a new log.
	/// </summary>
	[System.Diagnostics.Conditional("LOGGING")]
	public static void Init()
	{

	}
	
	
	
	/// <summary>
	/// Initializes a new log in a specific file.
	/// </summary>
	/// <param name="file">
	/// A <see cref="System.String"/>
	/// </param>
	[System.Diagnostics.Conditional("LOGGING")]
	public static void Init(string file)
	{
		
	}
	
	
	/// <summary>
	/// Writes to the default log file.
	/// </summary>
	/// <param name="s">
	/// A <see cref="System.String"/>
	/// </param>
	[System.Diagnostics.Conditional("LOGGING")]
	public static void Write(string s)
	{

	}
	
	/// <summary>
	/// Writes to the default log file with a specified indentation.
	/// </summary>
	/// <param name="s">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="indentation">
	/// A <see cref="System.Int32"/>
	/// </param>
	[System.Diagnostics.Conditional("LOGGING")]
	public static void Write(string s, int indentation)
	{

	}
	
	/// <summary>
	/// Writes to a specified log
	/// </summary>
	/// <param name="s">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="file">
	/// A <see cref="System.String"/>
	/// </param>
	[System.Diagnostics.Conditional("LOGGING")]
	public static void Write(string s, string file)
	{

	}
	
	/// <summary>
	/// Writes to a specified log file
	/// </summary>
	/// <param name="s">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="indentation">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="file">
	/// A <see cref="System.String"/>
	/// </param>
	[System.Diagnostics.Conditional("LOGGING")]
	public static void Write(string s, int indentation, string file)
	{

	}
	
	/// <summary>
	/// Simple method that adds a space to the default log file
	/// </summary>
	[System.Diagnostics.Conditional("LOGGING")]
	public static void Space()
	{
		
	}
	
	/// <summary>
	/// Simple method that adds a space to specified log file
	/// </summary>
	/// <param name="file">
	/// A <see cref="System.String"/>
	/// </param>
	[System.Diagnostics.Conditional("LOGGING")]
	public static void Space(string file)
	{
		
	}
	
	/// <summary>
	/// One tab per level. Zero or a negative count gives an empty string.
	/// </summary>
	static string GetIndentation(int i)
	{
		string s = string.Empty;
		
		while (i > 0)
		{
			s += "\t";
			--i;
		}
		return s;
	}
}
