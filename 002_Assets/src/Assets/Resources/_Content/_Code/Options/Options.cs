using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Options are user settings that are device specific and do not get overwriten when a user deletes all game progress.
/// Options class wraps around a static OptionsSet class for easy coding, but the real values are stored here in the Options class itself. Units are normalized where 1 == 100%
/// </summary>
[Serializable]
public class Options : MonoBehaviour, IStorable {
	public readonly string version = "1.1.8";
	
	/// <summary>
	/// When a user 'change' a value but has not confirmed it yet, a shadow value is defined
	/// </summary>
	private static OptionsSet _shadow;
	/// <summary>
	/// The shadow holds unconfirmed values. It starts as a copy of current, and hasChanges compares
	/// the two.
	/// </summary>
	public static OptionsSet shadow {
		get {
			if(_shadow == null) {
				_shadow = current.Copy();
			}
			return _shadow;
		}
	}
	
	private static OptionsSet _current;
	private static OptionsSet current {
		get {
			if(_current == null) {
				_current = new OptionsSet();
			}
			return _current;
		}
	}
	
	public static Resolution resolution { 
		get {
			return current.resolution;
		}
		// Setting resolution or quality applies at once and replaces current with a copy; the
		// softwareCursor setter applies nothing.
		set {
			current.resolution = value;
			Apply(current);
		}
	}
	public static int qualityLevel {
		get {
			return current.qualityLevel;
		}
		set {
			current.qualityLevel = value;
			Apply(current);
		}
	}
	
	public bool defaultSoftwareCursor = true;
	public KeyBindingSet.KeyBinding[] defaultKeyBindings = new KeyBindingSet.KeyBinding[0];
	public static bool softwareCursor {
		get {
			return current.softwareCursor;
		}
		set {
			current.softwareCursor = value;
		} 
	}	

	private static Options instance = null;
    public static Options get
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load("Standard/EditMode/Options", typeof(Options)) as Options;
            }
            return instance;
        }
    }
	
	/// <summary>
	/// Stores the "changed" state of the options and allows updating the options when the user doesn't give confirmation on an options change.
	/// </summary>
	public class OptionsSet
	{
		public Resolution resolution;
		public int qualityLevel;
		public bool softwareCursor;
		public KeyBindingSet keyBindings;
		/// <summary>
		/// Defaults are read from the Options asset, so building a set loads that asset.
		/// </summary>
		public OptionsSet() {
			resolution = Screen.currentResolution;
			qualityLevel = QualitySettings.GetQualityLevel();
			softwareCursor = Options.get.defaultSoftwareCursor;
			keyBindings = new KeyBindingSet(Options.get.defaultKeyBindings);
		}
		
		/// <summary>
		/// The parameterless constructor reads the screen and the asset before every field is
		/// overwritten; key bindings get a new set built from the same binding list.
		/// </summary>
		public OptionsSet Copy() {
			return new OptionsSet() { 
				resolution = resolution,
				qualityLevel = qualityLevel,
				softwareCursor = softwareCursor,
				keyBindings = new KeyBindingSet(keyBindings.listOfBindings)
			};			
		}
		public override bool Equals(object other) {
			if(other.GetType() == typeof(OptionsSet)) {
				OptionsSet otherSet = (OptionsSet)other;
				return (Utilities.IsEqual(resolution, otherSet.resolution) &&
					keyBindings.Equals(otherSet.keyBindings) &&  
				    qualityLevel == otherSet.qualityLevel &&
					softwareCursor == otherSet.softwareCursor);
			}
			return false;
		}
		
		public override int GetHashCode ()
		{
			return Mathf.RoundToInt(Mathf.Pow((keyBindings.GetHashCode() ^ resolution.GetHashCode()), qualityLevel + 2)) << (softwareCursor ? 1 : 0);
		}
	}
	
	public static bool hasChanges {
		get {
			return !current.Equals(shadow);
		}
	}
	
	public static void ResetKeyBindings() {
		current.keyBindings = new KeyBindingSet(Options.get.defaultKeyBindings);
	}
	
	#region input
	public static bool GetKeyDown(string name) {
		return current.keyBindings.GetKeyDown(name);
	}	

	public static bool GetKeyUp(string name) {
		return current.keyBindings.GetKeyUp(name);
	}

	public static bool GetKey(string name) {
		return current.keyBindings.GetKey(name);
	}
	#endregion
	
	
	/// <summary>
	/// Applies all Options to the screen/settings/etc.
	/// </summary>
	/// <param name="options">
	/// A <see cref="OptionsSet"/>
	/// </param>
	public static void Apply(OptionsSet options) {
		// The resolution is only changed when it differs from the screen's, which avoids a
		// redundant mode switch.
		if(!Utilities.IsEqual(Screen.currentResolution, options.resolution)) {
			CameraController.get.SetResolution(options.resolution, Screen.fullScreen);
		}
		// The applied level is clamped to 0..5 but the stored copy keeps the requested value: 7
		// applies 5 while current.qualityLevel stays 7.
		QualitySettings.SetQualityLevel(Mathf.Clamp(options.qualityLevel, 0, 5), true);
		
		// Current becomes a copy, so later edits to the passed set, for example the shadow, leave
		// current alone.
		_current = options.Copy();
	}
	
	/// <summary>
	/// Sets the options to their current values, effectively preventing any further updates due to a lack of confirmation.
	/// </summary>
	public static void ResetShadow() {
		// Until the shadow is edited again, shadow and current hold the same values.
		_shadow = current.Copy();
	}
	
	#region IStorable implementation
    public string storageID {
        get {
            return this.GetType().ToString();
        }
    }
	
	public Hashtable storageData {
		get {
			// The values saved are the current ones, read through the static properties.
			Hashtable hashtable = new Hashtable();
			//current
			hashtable["qualityLevel"] = qualityLevel;
			hashtable["resolution.width"] = resolution.width;
			hashtable["resolution.height"] = resolution.height;
			hashtable["resolution.refreshRate"] = resolution.refreshRate;
			hashtable["softwareCursor"] = softwareCursor;
			hashtable["keyBindings"] = current.keyBindings.storageData;
			return hashtable;
		}
		// Loaded values go into the shadow, which is then applied, so shadow and current end up
		// with the same values.
		set {
			// apply to shadow
			shadow.qualityLevel = (int)value["qualityLevel"];
			Resolution res = new Resolution();
			res.width = (int)value["resolution.width"];
			res.height = (int)value["resolution.height"];
			res.refreshRate = (int)value["resolution.refreshRate"];
			shadow.resolution = res;
			shadow.softwareCursor = (bool)value["softwareCursor"];
			shadow.keyBindings.storageData = (Hashtable)value["keyBindings"];
			Options.Apply(shadow);
		}
	}
	
	/// <summary>
	/// Defaults follow the present screen and quality level and carry no keyBindings entry.
	/// </summary>
	public Hashtable storageDataDefaults {
		get {
			Hashtable hashtable = new Hashtable();
			//current
			hashtable["qualityLevel"] = QualitySettings.GetQualityLevel(); //adaptive
			hashtable["resolution.width"] = Screen.currentResolution.width;
			hashtable["resolution.height"] = Screen.currentResolution.height;
			hashtable["resolution.refreshRate"] = Screen.currentResolution.refreshRate; //adaptive
			hashtable["softwareCursor"] = true;
			return hashtable;
		}
	}
	#endregion
}

public class Options_Storage
{
	public Options_Storage() {
	}
}
