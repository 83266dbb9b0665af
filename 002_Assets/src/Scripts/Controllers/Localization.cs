/*
 * Holds one static key-to-string table. Loading parses lines of "key: value", strips "//"
 * comments, trims whitespace and skips blank lines. It can replace the table or add to it. Each
 * `STR` access touches `LocalizationController` first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Local {
	static Dictionary<string, string> localizedStrings;
	static Local instance;
	
	public static Local STR {
		get {
			if(instance == null) {
				instance = new Local();
			}
			LocalizationController.get.Touch();
			return instance;
		}
	}
	
	public static void ClearStrings() {
		localizedStrings = new Dictionary<string, string>();
	}
	
	public static void LoadStrings(TextAsset stringTable, string language) {
		DoLoadStrings(stringTable, language, true);
	}
	
	public static void LoadStringsAdditive(TextAsset stringTable, string language) {
		DoLoadStrings(stringTable, language, false);
	}
	
	static void DoLoadStrings(TextAsset stringTable, string language, bool clearOldTable) {
		if(clearOldTable || localizedStrings == null) {
			localizedStrings = new Dictionary<string, string>();
		}
		
		// Splitting on both '\n' and '\r' turns CRLF into extra empty entries, which the blank
		// check skips.
		string[] lines = stringTable.text.Split(new char[]{'\n', '\r'});
		for(int i = 0; i < lines.Length; i++) {
			string line = lines[i];
			// Everything from the first "//" is dropped, so a value cannot contain "//".
			int comment = line.IndexOf("//");
			if (comment != -1) {
				line = line.Remove(comment, line.Length-comment);
			}
			Utilities.Prune(ref line);
			if (line != "") {
				// Only the first colon separates, e.g. "a: b:c" gives key "a" and value "b:c".
				string[] valuePair = line.Split(new char[]{':'}, 2);
				if(valuePair.Length > 1) {
					Utilities.Prune(ref valuePair[0]);
					Utilities.Prune(ref valuePair[1]);
					
					if(!localizedStrings.ContainsKey(valuePair[0])) {
						// Literal backslash-n and backslash-t become a real newline and tab. For a
						// duplicate key, the first value is kept.
						localizedStrings.Add(valuePair[0], valuePair[1].Replace("\\n", "\n").Replace("\\t", "\t"));
					} else {
						// i is the zero-based index into the split array, which includes the empty
						// entries from CRLF.
						Debug.LogWarning(string.Format ("{0} - Duplicate key {1} on line {2} in {3}. A key must be unique", language, valuePair[0], i, stringTable.name));
					}
				} else {
					Debug.LogWarning(string.Format ("{0} - No ':' found in {1} on line {2} in {3}", language, stringTable.name, i, stringTable.name));
				}
			}
		}
	}
	
	public string this[string index] {
		get {
			if(localizedStrings == null) {
				Debug.LogError(string.Format ("LocalizedString not loaded. The LocalizationController should have set the language by now."));
			}
			if(!localizedStrings.ContainsKey(index)) {
				Debug.LogWarning(string.Format ("\"{0}\" not found in STR table, perhaps it isn't added to the Strings.txt file or the file isn't added to the strings file array", index));
				// The placeholder, e.g. "_MISSING (Title)_", is stored, so later lookups of the
				// same key return it without another warning.
				localizedStrings.Add(index, string.Format("_MISSING ({0})_", index));
			}
			return localizedStrings[index];
		}
	}
	
	public bool ContainsKey (string key) {
		return localizedStrings.ContainsKey(key);
	}
}
