using UnityEngine;
using System.Collections;
using System.IO;
using System;
using Hashtable = System.Collections.Hashtable;

/// <summary>
/// Stores the license information and, if required, saves / loads it from a settings file
/// </summary>
public class LicenseInformation : MonoBehaviour, IStorable
{
	#region EDITABLE DEFAULTS
	
	/// <summary>
	/// Used in key validity detection. Game's "product ID" should match the product ID in the generated key.
	/// </summary>
	public string correctProductID = "000";
	
	/// <summary>
	/// Product id the license will have by default.
	/// </summary>
	public string defaultProductID = "000";
	
	/// <summary>
	/// Expiration date the license will have by default.
	/// </summary>
	public string defaultExpiration = "311299";
	
	/// <summary>
	/// Value of flag 1 by default.
	/// </summary>
	public bool defaultFlag1 = false;
	
	/// <summary>
	/// Value of flag 2 by default.
	/// </summary>
	public bool defaultFlag2 = false;
	
	/// <summary>
	/// Value of flag 3 by default.
	/// </summary>
	public bool defaultFlag3 = false;
	
	/// <summary>
	/// Value of flag 4 by default.
	/// </summary>
	public bool defaultFlag4 = false;
	
	/// <summary>
	/// Value of flag 5 by default.
	/// </summary>
	public bool defaultFlag5 = false;

	/// <summary>
	/// Value of flag 6 by default.
	/// </summary>
	public bool defaultFlag6 = false;
	
	#endregion 
	#region LICENSE FIELDS
	
	/// <summary>
	/// These fields are filled by Init from the defaults, and later from the key or the settings
	/// file, never by Unity serialization.
	/// </summary>
	[NonSerialized]
	string productID = "000";
	[NonSerialized]
	string expiration = "311299";
	/// <summary>
	/// Six flags. GetFlags packs them into a value from 0 to 63.
	/// </summary>
	[NonSerialized]
	bool[] flags = new bool[6];
	[NonSerialized]
	string key;
	[NonSerialized]
	int keyNumber;
	
	#endregion
	#region STATUS STUFF

	/// <summary>
	/// Null until SetReadyStatus first runs. Init and LoadFromFile both call it.
	/// </summary>
	ProcessStatus status;
	
	#endregion
	#region INTERFACE

	static LicenseInformation instance = null;
	
	/// <summary>
	/// Loads the asset from Resources on first access and runs Init only then. If the asset is
	/// missing the cast yields null and Init throws NullReferenceException.
	/// </summary>
	public static LicenseInformation get
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load("Standard/EditMode/LicenseInformation", typeof(LicenseInformation)) as LicenseInformation;
				instance.Init();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Initializes the license to the default values provided.
	/// </summary>
	void Init()
	{
		productID = defaultProductID;
		expiration = defaultExpiration;
		
		flags[0] = defaultFlag1;
		flags[1] = defaultFlag2;
		flags[2] = defaultFlag3;
		flags[3] = defaultFlag4;
		flags[4] = defaultFlag5;
		flags[5] = defaultFlag6;
		
		// The key number must be set before SetReadyStatus, whose text counts the remaining keys
		// from it.
		SetKey(string.Empty);
		SetKeyNumber(0);
		
		SetReadyStatus();
	}
	
	/// <summary>
	/// Determines if the expiration date is earlier than the current system date
	/// </summary>
	public bool isExpired
	{
		get
		{
			// Uses local time. The parsed date is midnight, so a license counts as expired from
			// the start of its expiry day.
			return (GetExpirationDate() < DateTime.Now);
		}
	}
	
	/// <summary>
	/// Get the key value
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public string GetKey()
	{
		return key;
	}
	
	/// <summary>
	/// Set the key value
	/// </summary>
	/// <param name="key">
	/// A <see cref="System.String"/>
	/// </param>
	public void SetKey(string key)
	{
		this.key = key;
	}
	
	/// <summary>
	/// Get the product ID value
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public string GetProduct()
	{
		return productID;
	}
	
	/// <summary>
	/// Set the product ID, must be formatted as 3 digit number.
	/// </summary>
	/// <param name="value">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool SetProduct(string value)
	{
		return SetValue(ref productID, value, "Product ID", 3);
	}
	
	/// <summary>
	/// Read expiration date as a DateTime object
	/// </summary>
	/// <returns>
	/// A <see cref="DateTime"/>
	/// </returns>	
	public DateTime GetExpirationDate()
	{
		return ToExpirationDate(GetExpiration());
	}
	
	/// <summary>
	/// Read a 6 digit expiration date (ddMMyy) as a DateTime object
	/// </summary>
	public static DateTime ToExpirationDate(string expiration)
	{
		// Inserting "20" at index 4 turns ddMMyy into ddMMyyyy, so "311299" becomes "31122099".
		// Throws FormatException on an impossible date.
		return DateTime.ParseExact(expiration.Insert(4, "20"), "ddMMyyyy",
			System.Globalization.DateTimeFormatInfo.InvariantInfo);
	}
	
	/// <summary>
	/// Set the expiration date, formatted as a 6 digit number
	/// </summary>
	/// <param name="value">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool SetExpiration(string value)
	{
		return SetValue(ref expiration, value, "Expiration date", 6);
	}
	
	/// <summary>
	/// Get the flags wrapped as a string, with leading zeroes up to 2 digits long.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public string GetFlags()
	{
		// Flag i sets bit i. For example, flags 1 and 3 true give 1 + 4 = 5, which is written as
		// "05". The largest value is 63, so the result is always 2 characters.
		int wrappedFlags = 0;
		for (var i = 0; i < flags.Length; i++)
			if (flags[i])
				wrappedFlags += Mathf.RoundToInt(Mathf.Pow(2, i));
		return wrappedFlags.ToString().PadLeft(2, '0');
	}
	
	/// <summary>
	/// Get the flags
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean[]"/>
	/// </returns>
	public bool[] GetFlagsArray()
	{
		// Returns the live array, so changes made by the caller affect the license.
		return flags;
	}
	
	/// <summary>
	/// Get a flag
	/// </summary>
	/// <param name="index">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool GetFlag(int index)
	{
		// Index is one-based. Values outside 1..6 clamp to the first or last flag.
		return flags[Mathf.Clamp(index-1, 0, 5)];
	}
	
	/// <summary>
	/// Set the flags. The input array must have the same length as the current flags
	/// </summary>
	/// <param name="values">
	/// A <see cref="bool[]"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool SetFlags(bool[] values)
	{
		if (values.Length == flags.Length)
		{
			// Keeps the caller's array itself, not a copy.
			flags = values;
			return true;
		}
		else
		{
			Debug.LogError("Cannot set new flags value - the flag array must be of length " + flags.Length);
			return false;
		}
	}
	
	/// <summary>
	/// Convert the string back to a bool array representation and store it
	/// </summary>
	/// <param name="flagString">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool SetFlags(string flagString)
	{
		// A non-numeric string throws here, before the flags are touched. A value of 64 or more
		// returns false after the flags have already been reset to all false.
		int flagInt = int.Parse(flagString);
		flags = new bool[6];
		if (flagInt < Mathf.Pow(2, flags.Length))
		{
			for(int i = 0; i < flags.Length; i++)
			{
				int checkBit = Mathf.RoundToInt(Mathf.Pow(2,i));
				flags[i] = ((checkBit & flagInt) == checkBit);
			}
			return true;
		}
		else
		{
			Debug.LogError("Cannot set new flag value " + flagString + " - largest allowed flag value is 63");
			return false;
		}
	}
	
	public string GetKeyNumber()
	{
		return keyNumber.ToString();
	}
	
	/// <summary>
	/// Pre-increment, so the new value is returned.
	/// </summary>
	public int IncreaseKeyNumber()
	{
		return ++keyNumber;
	}
	
	protected string GetExpiration()
	{
		return expiration;
	}
	
	protected void SetKeyNumber(int value)
	{
		keyNumber = value;
	}
	
	#endregion
	#region SAVE/LOAD
	
	/// <summary>
	/// The file holds key=value lines. Splitting on both '=' and '\n' flattens the pairs, so each
	/// recognised name's value is the next token. Any exception resets the key number to 0 and
	/// returns false, while fields set before the failure keep their new values.
	/// </summary>
	public bool LoadFromFile(string product)
	{
		bool res = true;
		try
		{
			using (StreamReader sr = new StreamReader(GetSettingsFile(product)))
			{
				string[] temp = sr.ReadToEnd().Split(new char[]{'=', '\n'});
				for(int i = 0; i < temp.Length; i++)
				switch(temp[i].Trim())
				{
					case "keyNumber": SetKeyNumber(int.Parse(temp[++i])); break;
					case "product": 
						SetProduct(temp[++i]); 
					break;
					case "expiration": SetExpiration(temp[++i]); break;
					case "flags": SetFlags(temp[++i]); break;
				}
			}
		}
		catch
		{
			Debug.LogWarning("Unable to load settings from file: " + GetSettingsFile(product));
			SetKeyNumber(0);
			res = false;
		}
		// Runs on success and on failure, so the status always ends IDLE here.
		SetReadyStatus();
		return res;
	}
	
	public void SaveToFile()
	{
		try
		{
			using (StreamWriter sw = new StreamWriter(GetSettingsFile(GetProduct())))
			{
				// Writes the same names LoadFromFile reads. The file name is built from the
				// product ID, so loading needs that same ID.
				sw.Write("keyNumber=" + GetKeyNumber() + "\n");
				sw.Write("product=" + GetProduct() + "\n");
				sw.Write("expiration=" + GetExpiration() + "\n");
				sw.Write("flags=" + GetFlags());
			}
		}
		catch
		{
			status.SetStatus(ProcessState.ERROR, "Unable write settings to file: " + GetSettingsFile(GetProduct()));
			Debug.LogError(status.description);
		}
	}
	
	public ProcessStatus GetStatus()
	{
		return status;
	}
	
	#endregion
	#region INTERNAL
	
	/// <summary>
	/// Accepts only strings of exactly length characters that int.Parse accepts. On failure the
	/// variable is left unchanged and the status becomes ERROR.
	/// </summary>
	bool SetValue(ref string variable, string value, string name, int length)
	{
		if (value.Length == length)
		{
			try
			{
				int.Parse(value);
				variable = value.PadLeft(length, '0');
				SetReadyStatus();
				return true;
			}
			catch
			{
				status.SetStatus(ProcessState.ERROR, name + " must be an integer, \""+value+"\" is not");
				return false;
			}
		}
		else 
		{
			status.SetStatus(ProcessState.ERROR, 
					name + " must be exactly " + length + " digits long, yours is " + value.Length + " digits long" );
			return false;
		}
	}
	
	public void SetReadyStatus()
	{
		// For example, keyNumber 0 gives KeyNumberMax + 1 = 10000000 remaining keys.
		string text = "OK. " + 
					(KeyString.KeyNumberMax - this.keyNumber + 1).ToString() + 
					" more keys can be generated with this product ID" ;
		if (this.status == null)
			this.status = new ProcessStatus(ProcessState.IDLE, text);
		else
			this.status.SetStatus(ProcessState.IDLE, text);
	}
	
	string GetSettingsFile(String product)
	{
		// Resolved against the process's current directory. For example, product "000" gives
		// "Product ID 000.cfg".
		return Path.GetFullPath("Product ID " + product + ".cfg");
	}
	
	#endregion
	#region IMPLEMENT STORABLE
	
	public string storageID
	{
		get
		{
			// Uses the type name, so every instance shares one storage entry.
			return GetType().ToString();
		}
	}
	
	public Hashtable storageData
	{
		get
		{
			Hashtable hashtable = new Hashtable();
	
			hashtable["key"] = key;
	
			return hashtable;
		}
		set
		{
			// Decodes into the static instance rather than this object, and the returned status is
			// discarded.
			key = (string)value["key"];
			KeyValidator.DecodeKey(LicenseInformation.instance);
		}
	}
	
	public Hashtable storageDataDefaults
	{
		get
		{
			Hashtable hashtable = new Hashtable();
	
			hashtable["key"] = "";
	
			return hashtable;
		}
	}	
	#endregion
}

public class LicenseInformation_Storage
{
}
