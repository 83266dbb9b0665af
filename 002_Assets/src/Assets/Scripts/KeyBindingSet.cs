/*
 * Holds named keyboard bindings, each a key name plus the Shift, Ctrl and Alt state it needs, and
 * reports whether a named key was pressed, is held or was released this frame. An array is the
 * source for equality, hashing and saving. A name-keyed dictionary is rebuilt from it after
 * construction or loading, and both refer to the same KeyBinding objects. Rebinding swaps keys
 * with any binding that already uses the new combination. Through IStorable the array is flattened
 * into a Hashtable and rebuilt from one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class KeyBindingSet : IStorable
{
	/// <summary>
	/// Ordered source for Equals, GetHashCode and storageData; order comes from the constructor or
	/// the saved indices.
	/// </summary>
	KeyBinding[] keyBindingList = new KeyBinding[0];
	/// <summary>
	/// Values are the same objects held in the array, so edits made through a lookup also change
	/// the array and what gets saved.
	/// </summary>
	Dictionary<string, KeyBinding> keyBindingTable = new Dictionary<string, KeyBinding>();
	
	#region Accessors
	public KeyBinding this[string name] // names as key
	{
		get
		{
			if(keyBindingTable.ContainsKey(name))
			{
				return keyBindingTable[name];
			}
            // Unknown names get a fresh default binding that is not stored in the set, so changes
            // made to it are lost.
            return new KeyBinding();
		}
	}
	#endregion
    
	#region Constructors
	public KeyBindingSet(KeyBinding[] keyBindings)
	{
		this.keyBindingList = new KeyBinding[keyBindings.Length];
		for(int i = 0; i < keyBindings.Length; i++)
		{
			// Each binding is copied, so later rebinding leaves the caller's objects untouched.
			keyBindingList[i] = keyBindings[i].Copy();
		}
		
		GenerateBindingsDictionary();
	}
	#endregion
	
	#region KeyBinding Methods
	// List of all keys, for access in the internal controls editor
    public KeyBinding[] listOfBindings
    {
        // Clone copies only the array; its elements are the live bindings, so editing one changes
        // the set.
        get{return keyBindingList.Clone() as KeyBinding[];}
    }
    
	// Generates a dictionary from list of keys 
    void GenerateBindingsDictionary ()
	{
		// Rebuilt from scratch each call. The first binding with a given name wins; unnamed
		// entries and later duplicates stay in the array but are left out of the table.
		keyBindingTable = new Dictionary<string, KeyBinding>();
		foreach(KeyBinding binding in keyBindingList)
		{
			if(binding.name != string.Empty && !keyBindingTable.ContainsKey(binding.name))
			{
				keyBindingTable.Add(binding.name, binding);
			} else {
				Debug.LogWarning(string.Format("The key {0} already has a binding",binding.name));
			}
		}
	}
	
	// Change a key binding, if there is one with the same binding notify and exchange keys
	public void ChangeKeyBinding (string name, string binding, bool shift, bool ctrl, bool alt)
	{	
		// Only names already in the table can be rebound; any other name only logs a warning.
		if(keyBindingTable.ContainsKey(name))
		{
			KeyBinding originalBinding = keyBindingTable[name];
			
            // Looks for another binding that already uses the requested key and modifiers; the
            // check below compares by reference.
            KeyBinding tmpBinding = FindBinding(binding,shift,ctrl,alt);
            
            // if the tmpBinding isnt null and doesnt refers to the originalbinding, assign tmpBinding to the original
            if(tmpBinding != null && tmpBinding != originalBinding) // toggling button twice should come back to same binding
            {
                // Swap step: the clashing binding takes the original's old combination, so it must
                // run before the original is overwritten. Example: Jump on space and Fire on f;
                // rebinding Jump to f moves Fire to space.
                tmpBinding.binding = originalBinding.binding;
                tmpBinding.shift = originalBinding.shift;
                tmpBinding.ctrl = originalBinding.ctrl;
                tmpBinding.alt = originalBinding.alt;
            }
            
			originalBinding.binding = binding;
			originalBinding.shift = shift;
			originalBinding.ctrl = ctrl;
			originalBinding.alt = alt;
		} else {
			Debug.LogWarning(string.Format("{0} not found in KeyBindings",name));
        }
	}
    
    /// <summary>
    /// Scans the table for an exact match on the key and all three flags, returning null if none
    /// matches.
    /// </summary>
    KeyBinding FindBinding (string binding, bool shift, bool ctrl, bool alt)
    {
        foreach(KeyValuePair<string,KeyBinding> pair in keyBindingTable)
        {
            if((pair.Value.binding == binding) && (pair.Value.shift == shift) && (pair.Value.ctrl == ctrl) && (pair.Value.alt == alt))
                return pair.Value;
        }
        
        return null;
    }
	#endregion
	
	#region Check key status
	public bool GetKeyDown (string name)
	{
		KeyBinding key;
		// Modifiers must match exactly: a binding without Shift won't fire while either Shift key
		// is held.
		if(keyBindingTable.TryGetValue(name, out key))
		{
			// is the key down as well as the modifiers
			if(Input.GetKeyDown(key.binding) && key.shift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && key.ctrl == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && key.alt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)))
			{
				return true;
			}
		} else {
			Debug.LogWarning(string.Format("No key binding found for {0}",name));
		}
		return false;
	}
	
	public bool GetKeyUp (string name)
	{
		KeyBinding key;
		// Same rule as GetKeyDown, checked on the frame of release.
		if(keyBindingTable.TryGetValue(name, out key))
		{
			// is the key released while the modifiers match
			if(Input.GetKeyUp(key.binding) && key.shift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && key.ctrl == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && key.alt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)))
			{
				return true;
			}
		} else {
			Debug.LogWarning(string.Format("No key binding found for {0}",name));
		}
		return false;
	}
	
	public bool GetKey (string name)
	{
		KeyBinding key;
		// True on every frame the key is held with matching modifiers.
		if(keyBindingTable.TryGetValue(name, out key))
		{
			// is the key down as well as the modifiers
			if(Input.GetKey(key.binding) && key.shift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && key.ctrl == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && key.alt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)))
			{
				return true;
			}
		} else {
			Debug.LogWarning(string.Format("No key binding found for {0}",name));
		}
		return false;
	}	
	#endregion
	
	#region Comparison
	public override bool Equals(object other)
	{
		// The exact type is required, and bindings are compared pairwise in array order, so the
		// same bindings in a different order are unequal.
		if(other.GetType() == typeof(KeyBindingSet))
		{
			KeyBindingSet keyBindingSet = (KeyBindingSet)other;
			if(keyBindingList.Length == keyBindingSet.keyBindingList.Length)
			{
				for(int i = 0; i < keyBindingList.Length; i++)
				{
					if(!keyBindingList[i].Equals(keyBindingSet.keyBindingList[i]))
						return false;
				}
				return true;
			}
		}
		return false;
	}
	
	public override int GetHashCode()
	{
		int hash = 0;
		for(int i = 0; i < keyBindingList.Length; i++)
		{
			// Each hash is shifted by its index modulo 16 before the XOR, so order matters; index
			// 17 shifts by 1.
			hash ^= keyBindingList[i].GetHashCode() << i % 16;
		}
		return hash;
	}
	#endregion
	
	#region class KeyBinding
	[System.Serializable]
	public class KeyBinding
	{
        public string name = string.Empty;
		public string binding = string.Empty;
		public bool shift;
		public bool ctrl;
		public bool alt;
        
        public KeyBinding Copy () // well it's a copy not a clone
        {
            // A new object with the same field values; the strings are immutable, so sharing them
            // can't link the two objects.
            return new KeyBinding(){name = name, binding = binding, shift = shift, ctrl = ctrl, alt = alt};
        }
        
        public override bool Equals(object other)
        {
            if(other.GetType() == typeof(KeyBinding))
            {
                KeyBinding keyBinding = (KeyBinding)other;
                if(name == keyBinding.name && binding == keyBinding.binding && shift == keyBinding.shift && ctrl == keyBinding.ctrl && alt == keyBinding.alt)
                    return true;
            }
            return false;
        }
        
        public override int GetHashCode()
        {
            // Shifts bind tighter than XOR: the binding's hash is shifted by 1, 2 and 4 bits for
            // each set modifier, then XORed with the name's hash. With Shift and Alt set, the
            // total shift is 5 bits.
            return (name.GetHashCode() ^ binding.GetHashCode() << (shift ? 1 : 0) << (ctrl ? 2 : 0) << (alt ? 4 : 0));
        }
	}
	#endregion
    
    #region IStorable
    // class name
    public string storageID
    {
        get{return GetType().ToString();}
    }
    
    // store data
    public Hashtable storageData
    {
        get{
            Hashtable data = new Hashtable();
            
            // Flattened layout: one length entry plus five entries per binding, under keys such as
            // keyBindingList[0].alt.
            data["keyBindingList.Length"] = keyBindingList.Length;
            
            for(int i = 0; i < keyBindingList.Length; i++)
            {
                string hashIdentifier = "keyBindingList[" + i + "]";
                data[hashIdentifier + ".name"] = keyBindingList[i].name;
                data[hashIdentifier + ".binding"] = keyBindingList[i].binding;
                data[hashIdentifier + ".shift"] = keyBindingList[i].shift;
                data[hashIdentifier + ".ctrl"] = keyBindingList[i].ctrl;
                data[hashIdentifier + ".alt"] = keyBindingList[i].alt;

            }
            
            return data;
        }
        set{
            // The length and flag entries must be present as int and bool, because unboxing a
            // missing entry throws.
            int bindingListLength = (int)value["keyBindingList.Length"];
            keyBindingList = new KeyBinding[bindingListLength];
            
            for(int i = 0; i < bindingListLength; i++)
            {
                KeyBinding binding = new KeyBinding();
                
                string hashIdentifier = "keyBindingList[" + i + "]";
                binding.name = (string)value[hashIdentifier + ".name"];
                binding.binding = (string)value[hashIdentifier + ".binding"];
                binding.shift = (bool)value[hashIdentifier + ".shift"];
                binding.ctrl = (bool)value[hashIdentifier + ".ctrl"];
                binding.alt = (bool)value[hashIdentifier + ".alt"];
                
                keyBindingList[i] = binding;

            }
            
            // Rebuilt so that lookups use the loaded bindings.
            GenerateBindingsDictionary();            
        }
    }
    
    // default values if no savegame was found
    public Hashtable storageDataDefaults
    {
        get{
            Hashtable data = new Hashtable();
            // A length of 0 makes the setter load an empty set; the setter never reads the second
            // key.
            data["keyBindingList.Length"] = 0;
            data["keyBindingTable.Keys.Count"] = 0;
            return data;
        }
    }
    #endregion
}
