using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Exception thrown when key is invalid.
/// </summary>
class InvalidKeyException : Exception
{
}

/// <summary>
/// Key validation.
/// </summary>
public static class KeyValidator
{
	/// <summary>
	/// Built on first use and then reused. Converts base-AllowedChars.Length digits to decimal.
	/// </summary>
	static Converter _decimalizer;
	static Converter decimalizer
	{
		get
		{
			if (_decimalizer == null)
			{ 
				_decimalizer = 
					Converter.Create(KeyString.AllowedChars.Length, 
					NumberingSchemes.ZeroToZ, NumberBases.Decimal, NumberingSchemes.ZeroToZ);
			}
			return _decimalizer;
		}
	}

	/// <summary>
	/// -1 marks the value as not yet computed.
	/// </summary>
	static int _keyNumberLength = -1;
	static int keyNumberLength
	{
		get
		{
			if (_keyNumberLength < 1)
				_keyNumberLength = KeyString.GetKeyNumberLength();
			return _keyNumberLength;	
		}
	}
	
	/// <summary>
	/// Decodes a given key and sorts it to the given license
	/// </summary>
	/// <param name="license"></param>
	/// <returns></returns>
	public static ProcessStatus DecodeKey(LicenseInformation license)
	{
		// BUSY is always replaced in the try or the catch, so callers only ever get SUCCESS or
		// ERROR.
		ProcessStatus status = new ProcessStatus(ProcessState.BUSY, string.Empty);
		
		try
		{			
			// If length is invalid - abort
			string userKey = license.GetKey();
			// The caller removes dashes and spaces before this length check.
			if (userKey.Length != 14) throw new InvalidKeyException();
			
			
			// Read the key
			string chars = userKey;
			
			/*
				Undo the scrambling: at each marker position, every following character
				is shifted back by the value of the marker character.
			*/
			float increaseFactor = 0f;
			DebugLog("FASE 1 | ("+userKey+")");
			// i only counts iterations; marker positions advance from the front by (14 -
			// keyNumberLength) / keyNumberLength, rounded. With keyNumberLength 5 the step is 1.8,
			// giving positions 0, 2, 4, 5 and 7.
			for (int i = keyNumberLength-1; i >=0; i--)
			{
				int moveCharIndex = Mathf.RoundToInt(increaseFactor);
				DebugLog("FASE 2 | increaseFactor("+increaseFactor+") | moveCharIndex("+moveCharIndex+") |  i("+i+")");
				chars = chars.Substring(0, moveCharIndex) +
					KeyString.IncreaseCharValue(chars.Substring(moveCharIndex +1), -KeyString.AllowedChars.IndexOf(chars[moveCharIndex]));
				increaseFactor += (float)(userKey.Length - keyNumberLength)/(float)keyNumberLength;
			}
			
			
			// Convert to decimal, trace stuff in console, just in case
			DebugLog(chars);
			// Conversion drops leading zero digits, so the result is padded back to 13 digits: 3
			// for product, 6 for expiry, 2 for flags and 2 for the checksum.
			string decString = ConvertToDecimalChars(chars);
			DebugLog(decString);
			
			
			// Since we lost our leading zeroes while converting, we add them back to make it long enough
			decString = decString.PadLeft(13, '0');
			
			// Cut out checksum
			int checksum = int.Parse(decString.Substring(decString.Length-2)); // checksum
			// The checksum is the digit sum of the other 11 digits. The maximum is 11 × 9 = 99, so
			// it always fits in two digits.
			string clearString = decString.Substring(0, decString.Length-2); // rest of the string
			DebugLog("rest of the string: " + clearString);
			// Check them all up!
			int intSum = 0;
			foreach (char ch in clearString) intSum += int.Parse(string.Empty + ch);
			
			// Compare with the checksum
			if (checksum != intSum) throw new InvalidKeyException();
			
			
			
			// A date that can't be read makes the key invalid
			LicenseInformation.ToExpirationDate(clearString.Substring(3, 6));
			
			// Cut out new data and set the values to license
			license.SetProduct(clearString.Substring(0, 3));
			// These setters return false instead of throwing, so a value they refuse never reaches
			// the catch.
			license.SetExpiration(clearString.Substring(3, 6));
			license.SetFlags(clearString.Substring(9, 2));
			
			
			status.SetStatus(ProcessState.SUCCESS, "Hello mr. Cracker :)");
		}
		catch
		{
			// if anything failed on the way, key is invalid
			status.SetStatus(ProcessState.ERROR, Local.STR["LicenseInvalid"]);
		}
		
		// Return the status
		return status;
	}
	
	/// <summary>
	/// Validate the specified license.
	/// </summary>
	/// <param name="license">
	/// A <see cref="LicenseInformation"/>
	/// </param>
	/// <returns>
	/// A <see cref="ProcessStatus"/>
	/// </returns>
	public static ProcessStatus Validate(LicenseInformation license)
	{ 
	ProcessStatus returnStatus = new ProcessStatus(ProcessState.BUSY, string.Empty);
		
		// The product must match the inspector value exactly as a string.
		if(license.GetProduct() == license.correctProductID)  
		{
			DateTime expiration = license.GetExpirationDate();
			
			// Strictly later than now. Equal times count as expired, matching isExpired.
			if (expiration > DateTime.Now)
			{
				returnStatus.SetStatus(ProcessState.SUCCESS, string.Empty);
			}
			else
			{
				returnStatus.SetStatus(ProcessState.ERROR, Local.STR["LicenseExpired"]);
			}
		}
		else
		{
			returnStatus.SetStatus(ProcessState.ERROR, Local.STR["LicenseInvalid"]);
		}
		
			return returnStatus;
	}
	
	
	private static string ConvertToDecimalChars(string key)
	{
		// Maps each key character to the ZeroToZ digit of the same value, so Converter sees an
		// ordinary base-30 number. A character outside AllowedChars gives index -1 and throws,
		// which DecodeKey catches.
		string hexChars = Converter.GetCharactersForNumberingScheme(NumberingSchemes.ZeroToZ);
		
		string hexKey = string.Empty;
		foreach (char ch in key)
		{
			hexKey += hexChars[KeyString.AllowedChars.IndexOf(ch)];
		}
		
		// convert to decimal
		return decimalizer.Convert(hexKey);
	}

	
	
	/// <summary>
	/// Calls are compiled out unless KEYVALIDATOR_DEBUG is defined, so the debug strings are never
	/// built otherwise.
	/// </summary>
	[System.Diagnostics.Conditional("KEYVALIDATOR_DEBUG")]
	static void DebugLog(string text)
	{
		Debug.Log(text);
	}
}
