using System;
using UnityEngine;

/// <summary>
/// String constants, and miscellaneous methods to manipulate keys
/// </summary>
public static class KeyString
{
	/// <summary>
	/// Thirty symbols. A character's index here is its digit value, so IncreaseCharValue and key
	/// decoding both depend on this exact order and length.
	/// </summary>
	public const string AllowedChars = "ABCDEFGHJKLMNPQRSTUVXYZ3456789";
	
	/// <summary>
	/// Largest key number. GetKeyNumberLength measures how many base-30 digits it takes to write
	/// this value.
	/// </summary>
	public const int KeyNumberMax = 9999999; 
	
	/// <summary>
	/// Increases the value of every character in a given string
	/// </summary>
	/// <param name="chars">Chars to alter</param>
	/// <param name="amount">How much to change every character by</param>
	/// <returns></returns>
	public static string IncreaseCharValue(string chars, int amount)
	{
		// If the amount is negative, increment it until it stops being negative
		while (amount < 0) amount += AllowedChars.Length; 
		
		// Create empty string for storage
		string newChars = string.Empty;
		
		// For each character, find corresponding index and store an incremented character in this new string.
		// If this index goes over our allowed range, it will start from the beginning, hence the modulo operator
		foreach (char ch in chars) newChars += AllowedChars[(AllowedChars.IndexOf(ch) + amount) % AllowedChars.Length];
		
		// Return the new string
		return newChars;
	}
	
	/// <summary>
	/// Number of base-AllowedChars.Length digits needed to write KeyNumberMax, using Converter from
	/// decimal.
	/// </summary>
	public static int GetKeyNumberLength() {
		return 
			Converter.Convert(NumberBases.Decimal, NumberingSchemes.ZeroToZ, 
				AllowedChars.Length, 
				NumberingSchemes.ZeroToZ, 
				KeyNumberMax.ToString()).Length;
	}
	
	/// <summary>
	/// Inserts dashes into a key, making it look nicer.
	/// </summary>
	/// <param name="key">Key to humanize</param>
	/// <returns></returns>
	public static string Humanize(string key)
	{
		// Insert throws ArgumentOutOfRangeException for keys shorter than 9 characters. The second
		// index already counts the dash added here.
		key = key.Insert(5, "-"); // SSSSS-KKKKKvvvv
		key = key.Insert(10, "-"); // SSSSS-KKKKK-vvvv
		return key;
	}
	
	/// <summary>
	/// Removes dashes from a key
	/// </summary>
	/// <param name="key">Key to dehumanize</param>
	/// <returns></returns>
	public static string Dehumanize(string key)
	{
		// Undoes Humanize only when the key itself holds no dashes.
		return key.Replace("-", string.Empty);
	}

}
