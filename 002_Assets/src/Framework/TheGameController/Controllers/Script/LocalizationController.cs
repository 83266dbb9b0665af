using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using Object = UnityEngine.Object;
using System.IO;

/// <summary>
/// Responsible for handling all instances of language dependant types based on the current language selected on the device.
/// </summary>
public class LocalizationController : MonoBehaviour
{
	/// <summary>
	/// The path to languages folder. The AssetController expects all assets to reside in a Localization folder in Resources and,
	/// for each languages supported by the game, there must also be a folder. It is the folders in paths that defines which languages
	/// are supported. 
	/// </summary>
	[HideInInspector]
	public string[] languages;
	
	[HideInInspector]
	public string[] textPaths;
	[HideInInspector]
	public string[] texturePaths;
	[HideInInspector]
	public string[] audioPaths;
	
	private Dictionary<string, Dictionary<string, string>> textTables;
	private Dictionary<string, Dictionary<string, string>> textureTables;
	private Dictionary<string, Dictionary<string, string>> audioTables;
	
	public TextAsset[] stringFiles = new TextAsset[0];
	
	private string _defaultLanguage = "English";
	private string _currentLanguage = "English";
	
	#region Instance Handling
	// Private instance of the LocalizationController
	private static LocalizationController instance = null;
	
	/// <summary>
	/// Gets the current, and single (static), LocalizationController
	/// The current implementation get an instance from the LocalizationController prefab in Resources.
	/// </summary>
	/// <value>The LocalizationController</value>
	public static LocalizationController get
	{
		get
		{
			// If there's currently no instance of LocalizationController...
			if (instance == null)
			{
				// ...load this prefab...
				instance = Resources.Load("Standard/EditMode/LocalizationController", typeof(LocalizationController)) as LocalizationController;
				
				// In the editor the lists are rescanned from Assets/Resources on every load. In a
				// player the arrays serialized on the prefab are used as they stand.
				if (Application.isEditor)
				{
					instance.BuildPathLists();
				}
				
				// ... and set the language as determined by the system
				if (System.Array.IndexOf(instance.languages, systemLanguage) != -1)
				{
					instance._currentLanguage = systemLanguage;
				}
				
				instance.BuildPathDictionary();
				// instance is already assigned, so reading currentLanguage here does not re-enter
				// loading. With nothing saved, the supported system language or the default is
				// used.
				string savedTextLanguage = PlayerPrefs.GetString("CurrentTextLanguage", currentLanguage);
				string savedVoiceLanguage = PlayerPrefs.GetString("CurrentVoiceLanguage", currentLanguage);
				
				// Reload the default language
				instance.ChangeLanguage(defaultLanguage, defaultLanguage);
				
				// Change back to the previous language
				instance.ChangeLanguage(savedTextLanguage, savedVoiceLanguage);
			}
			
			return instance;
		}
	}
	
	/// <summary>
	/// Has no body; calling it through get only forces the instance to load and initialize.
	/// </summary>
	public void Touch() { }
	#endregion Instance Handling
	
	/// <summary>
	/// Gets the system language (the language set for the running OS).
	/// </summary>
	/// <value>The system language.</value>
	public static string systemLanguage
	{
		get
		{
			// Keeps the first word of the culture's English name, e.g. "Danish (Denmark)" gives
			// "Danish". It only takes effect when that word equals a folder name in languages.
			return CultureInfo.CurrentCulture.EnglishName.Split(' ') [0];
		}
	}
	
	/// <summary>
	/// Gets or sets the current language. These change should be made throug the LocalizationController
	/// as reloading might eventual be necessary.
	/// </summary>
	/// <value>The current language.</value>
	public static string currentLanguage
	{
		get
		{
			// Reading or setting this goes through get, so it loads the controller if needed.
			return get._currentLanguage;
		}
		
		set
		{
			get.ChangeLanguage(value);
		}
	}
	
	public static string defaultLanguage
	{
		get
		{
			return get._defaultLanguage;
		}
	}
	
	[ContextMenu("Build Path Lists")]
	public void BuildPathLists()
	{
		// Only direct subfolders of Resources/Localization count as languages. Their names must
		// match the strings passed to ChangeLanguage.
		languages = Directory.GetDirectories(Application.dataPath + "/Resources/Localization/");
		
		for (int i = 0; i < languages.Length; i++)
		{
			languages [i] = Utilities.GetDirectoryName(languages [i]);
		}
		
		// Build TextAsset dictionary
		
		List<string> textFilepaths = new List<string>();
		// The path lists are the union over all languages. GeneratePathsDictionary later keeps,
		// per language, only the paths that language actually has.
		foreach (string lang in languages)
		{
			FindPathsTo<TextAsset>(Application.dataPath + "/Resources/Localization/" + lang, ref textFilepaths);
		}
		
		textPaths = new string[textFilepaths.Count];
		textFilepaths.CopyTo(textPaths);

		// Build Texture2D dictionary
		
		List<string> textureFilepaths = new List<string>();
		foreach (string lang in languages)
		{
			FindPathsTo<Texture2D>(Application.dataPath + "/Resources/Localization/" + lang, ref textureFilepaths);
		}
		
		texturePaths = new string[textureFilepaths.Count];
		textureFilepaths.CopyTo(texturePaths);
		
		// Build AudioClip dictionary
		
		List<string> audioFilepaths = new List<string>();
		foreach (string lang in languages)
		{
			FindPathsTo<AudioClip>(Application.dataPath + "/Resources/Localization/" + lang, ref audioFilepaths);
		}
		
		audioPaths = new string[audioFilepaths.Count];
		audioFilepaths.CopyTo(audioPaths);
		
		BuildPathDictionary();
	}
	
	/// <summary>
	/// Walks dir recursively and adds each file that loads as T, as a path relative to its language
	/// folder without extension. Example: ".../Resources/Localization/Danish/UI/logo.png" becomes
	/// "Localization/Danish/UI/logo" for loading and "UI/logo" in the list. Every file is loaded
	/// once to test its type, so this is slow on large folders.
	/// </summary>
	private void FindPathsTo<T>(string dir, ref List<string> pathList) where T : Object
	{
		string[] filePaths = Directory.GetFiles(dir);
		foreach (string filePath in filePaths)
		{
			string _filePath = filePath;
			_filePath = _filePath.Replace(Application.dataPath + "/Resources/", string.Empty);
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				// Resources paths use forward slashes, and the Remove calls below split on "/".
				_filePath = _filePath.Replace("\\", "/");
			}
			if (_filePath.IndexOf(".") != -1)
			{
				// Resources.Load takes paths without the extension.
				_filePath = _filePath.Substring(0, _filePath.LastIndexOf("."));
			}
			if (Resources.Load(_filePath, typeof(T)) is T)
			{
				// remove Localization/LANG part
				_filePath = _filePath.Remove(0, (_filePath.IndexOf("/") + 1));
				_filePath = _filePath.Remove(0, (_filePath.IndexOf("/") + 1));
				
				// The same relative path found under several languages is listed once.
				if (!pathList.Contains(_filePath))
				{
					pathList.Add(_filePath);
				}
			}
		}
		
		string[] subDirPaths = Directory.GetDirectories(dir);
		foreach (string subDirPath in subDirPaths)
		{
			FindPathsTo<T>(subDirPath, ref pathList);
		}
	}
	
	/// <summary>
	/// Builds the path tables from the lists of paths for each type. Genrating a language specific table and filling it with all 
	/// resources corresponting to the paths for the given language.
	/// </summary>
	private void BuildPathDictionary()
	{
		// Tables are rebuilt from scratch. Each maps a language to a table from bare file name to
		// the path relative to that language folder.
		textTables = new Dictionary<string, Dictionary<string, string>>();
		textureTables = new Dictionary<string, Dictionary<string, string>>();
		audioTables = new Dictionary<string, Dictionary<string, string>>();
		
		foreach (string language in languages)
		{
			textTables.Add(language, GeneratePathsDictionary<TextAsset>(textPaths, language));
			textureTables.Add(language, GeneratePathsDictionary<Texture2D>(texturePaths, language));
			audioTables.Add(language, GeneratePathsDictionary<AudioClip>(audioPaths, language));
		}
	}
	
	/// <summary>
	/// Adds all resource paths given to a table
	/// 
	/// </summary>
	/// <param name="paths">The array of paths. The path should be to the resource without the file type extension and without the prefix "Localization/".</param>
	/// <param name="language">The language the asset are for. The paths will be appended to the path "Localization/" + language + "/".</param>
	/// <typeparam name="T">The asset type.</typeparam>
	private Dictionary<string, string> GeneratePathsDictionary<T>(string[] paths, string language) where T : Object
	{
		Dictionary<string, string> table = new Dictionary<string, string>();
		
		foreach (string assetpath in paths)
		{
			// Remove the base path from the resource path, leaving just the name
			string assetname = assetpath.Remove(0, assetpath.LastIndexOf("/") + 1);
			// Skips paths this language lacks, so each language table holds only assets present in
			// its own folder.
			if (Resources.Load(string.Format("Localization/{0}/{1}", language, assetpath), typeof(T)) == null) continue;
			
			if (assetname != string.Empty)
			{
				// Keys are bare file names, so "UI/logo" and "Menu/logo" collide. The first path
				// in the list wins and later ones are only reported.
				if (!table.ContainsKey(assetname))
				{
					table.Add(assetname, assetpath);
				}
				else
				{
					Debug.LogWarning(string.Format("The '{0}' path dictionary for '{1}' already contains a resource named '{2}'.\n Please rename the resource at '{0}/{3}'", language, typeof(T), assetname, assetpath));
				}
			}
			else
			{
				Debug.LogWarning(string.Format("Asset name was empty for {0} at {1}", typeof(T), "Localization/" + language + assetpath));
			}
		}

		return table;
	}
	
	/// <summary>
	/// Retrives the localized version for the given TextAsset.
	/// </summary>
	/// <value>The TextAsset.</value>
	/// <param name="text">Text.</param>
	public TextAsset this[TextAsset text]
	{
		// Looks up by the asset's name alone, so a reference to any language's copy yields the
		// current language's copy, or the default one.
		get
		{
			if (text != null)
			{
				TextAsset textAsset = GetTextAssetByName(text.name);
				if (textAsset)
				{
					return textAsset;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// Retrives the localized version for the given Texture2D.
	/// </summary>
	/// <value>The Texture2D.</value>
	/// <param name="texture">Texture.</param>
	public Texture2D this[Texture2D texture]
	{
		get
		{
			if (texture != null)
			{
				Texture2D tex = GetTexture2DByName(texture.name);
				if (tex)
				{
					return tex;
				}
			}

			return null;
		}
	}
	
	/// <summary>
	/// Retrives the localized version for the given AudioClip.
	/// </summary>
	/// <value>The AudioClip.</value>
	/// <param name="clip">Audio.</param>
	public AudioClip this[AudioClip clip]
	{
		get
		{
			if (clip != null)
			{
				AudioClip r = GetAudioClipByName(clip.name);
				if (r)
				{
					return r;
				}
			}

			return null;
		}
	}

	public TextAsset GetTextAssetByName(string name)
	{
		return GetTextAssetByName(name, currentLanguage);
	}
	
	public TextAsset GetTextAssetByName(string name, string language)
	{
		return GetTextAssetByName(name, language, true);
	}
	
	/// <summary>
	/// Retrives a TextAsset by its filename, for the supplied language. If the name doesn't exist in the language table, the default language (English) table is thereafter loaded and searched, if the name
	/// still don't exist it returns null.
	/// </summary>
	/// <returns>The TextAsset.</returns>
	/// <param name="name">The TextAsset filename.</param>
	/// <param name="language">The language</param>
	private TextAsset GetTextAssetByName(string name, string language, bool fallback)
	{
		// Falls back at most one level: the retry on the default language passes fallback as
		// false, so it never recurses further. The name is the bare file name, without folders or
		// extension.
		if (textTables.ContainsKey(language))
		{
			Dictionary<string, string> table = textTables [language];
			if (table != null)
			{
				if (table.ContainsKey(name))
				{
					// Load the text asset
					return LoadAsset<TextAsset>(language, table [name]);
				}
				else
				{
					Debug.LogWarning(string.Format("{0} not found in text table for the language ({1})", name, language));
				}
			}
			else
			{
				Debug.LogWarning(string.Format("There doesn't exist a text table for the language ({0})", language));
			}
		}
		else
		{
			Debug.LogWarning(string.Format("There are no entry for {0} in the test assets table", language));
		}

		// Fallback
		return (fallback && language != defaultLanguage ? GetTextAssetByName(name, defaultLanguage, false) : null);
	}
	
	/// <summary>
	/// Checks the current language only, with no default-language fallback, so it can return false
	/// for a name that GetTextAssetByName would still resolve.
	/// </summary>
	public bool HasTextAsset(string name)
	{
		if (textTables.ContainsKey(currentLanguage))
		{
			Dictionary<string, string> table = textTables [currentLanguage];
			if (table != null)
			{
				if (table.ContainsKey(name))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Retrives the Texture2D by its filename, for the current language.
	/// </summary>
	/// <returns>The Texture2D.</returns>
	/// <param name="name">Name.</param>
	public Texture2D GetTexture2DByName(string name)
	{
		return GetTexture2DByName(name, currentLanguage);
	}
	
	/// <summary>
	/// Retrives a Texture2D by its filename, for the supplied language. If the name doesn't exist in the language table, the default language (English) table is thereafter loaded and searched, if the name
	/// still don't exist it returns null.
	/// </summary>
	/// <returns>The Texture2D.</returns>
	/// <param name="name">The Texture2D filename.</param>
	/// <param name="language">The language</param>
	public Texture2D GetTexture2DByName(string name, string language)
	{
		return GetTexture2DByName(name, language, true);
	}
	
	/// <summary>
	/// Retrives a Texture2D by its filename, for the supplied language. If the name doesn't exist in the language table and fallback is enabled, the default language (English) table is thereafter loaded and searched, if the name
	/// still don't exist it returns null.
	/// </summary>
	/// <returns>The Texture2D.</returns>
	/// <param name="name">The Texture2D filename.</param>
	private Texture2D GetTexture2DByName(string name, string language, bool fallback)
	{
		if (textureTables.ContainsKey(language))
		{
			Dictionary<string, string> table = textureTables [language];
			if (table != null)
			{
				if (table.ContainsKey(name))
				{
					// Load the texture asset
					return LoadAsset<Texture2D>(language, table [name]);
				}
				else
				{
					Debug.LogWarning(string.Format("{0} not found in texture table for the language ({1})", name, language));
				}
			}
			else
			{
				Debug.LogWarning(string.Format("There doesn't exist a texture table for the language ({0})", language));
			}
		}
		else
		{
			Debug.LogWarning(string.Format("There are no entry for {0} in the texture tables", language));
		}

		// Fallback
		return (fallback && language != defaultLanguage ? GetTexture2DByName(name, defaultLanguage, false) : null);
	}

	/// <summary>
	/// Returns true if a texture with the given name exists in the Localized Resources folder for the current language.
	/// </summary>
	/// <returns><c>true</c>, if it exists, <c>false</c> otherwise.</returns>
	/// <param name="name">Name.</param>
	public bool HasTexture2D(string name)
	{
		if (textureTables.ContainsKey(currentLanguage))
		{
			Dictionary<string, string> table = textureTables [currentLanguage];
			if (table != null)
			{
				if (table.ContainsKey(name))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Retrives the AudioClip by its filename, for the current language.
	/// </summary>
	/// <returns>The AudioClip.</returns>
	/// <param name="name">Name.</param>
	public AudioClip GetAudioClipByName(string name)
	{
		return GetAudioClipByName(name, currentLanguage);
	}
	
	/// <summary>
	/// Retrives a AudioClip by its filename, for the supplied language. If the name doesn't exist in the language table, the default language (English) table is thereafter loaded and searched, if the name
	/// still don't exist it returns null.
	/// </summary>
	/// <returns>The AudioClip.</returns>
	/// <param name="name">The AudioClip filename.</param>
	/// <param name="language">The language</param>
	public AudioClip GetAudioClipByName(string name, string language)
	{
		return GetAudioClipByName(name, language, true);
	}
		
	/// <summary>
	/// Retrives a AudioClip by its filename, for the supplied language. If the name doesn't exist in the language table and fallback is enabled, the default language (English) table is thereafter loaded and searched, if the name
	/// still don't exist it returns null.
	/// </summary>
	/// <returns>The AudioClip.</returns>
	/// <param name="name">The AudioClip filename.</param>
	/// <param name="language">The language</param>
	private AudioClip GetAudioClipByName(string name, string language, bool fallback)
	{
		if (audioTables.ContainsKey(language))
		{
			Dictionary<string, string> table = audioTables [language];
			if (table != null)
			{
				if (table.ContainsKey(name))
				{
					// Load the audio asset
					return LoadAsset<AudioClip>(language, table [name]);
				}
				else
				{
					Debug.LogWarning(string.Format("{0} not found in audio table for the language ({1})", name, language));
				}
			}
			else
			{
				Debug.LogWarning(string.Format("There doesn't exist a audio table for the language ({0})", language));
			}
		}
		else
		{
			Debug.LogWarning(string.Format("There are no entry for {0} in the audio tables", language));
		}

		// Fallback
		return (fallback ? GetAudioClipByName(name, defaultLanguage, false) : null);
	}
	
	/// <summary>
	/// Returns true if a audioClip with the given name exists in the Localized Resources folder for the current language.
	/// </summary>
	/// <returns><c>true</c>, if it exists, <c>false</c> otherwise.</returns>
	/// <param name="name">Name.</param>
	public bool HasAudioClip(string name)
	{
		if (audioTables.ContainsKey(currentLanguage))
		{
			Dictionary<string, string> table = audioTables [currentLanguage];
			if (table != null)
			{
				if (table.ContainsKey(name))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Loads the asset with the given path from the dictionary pointed out by langauge. 
	/// Will connect to the Resources folder and fetch the asset resourced at path, adding a Localization prefix and a language folder.
	/// </summary>
	/// <returns>The requested asset.</returns>
	/// <param name="language">The Language (folder) to search.</param>
	/// <param name="path">The path to the asset. The Localization prefix and a language folder will be added.</param>
	/// <typeparam name="T">The asset type.</typeparam>
	private T LoadAsset<T>(string language, string path) where T : Object
	{
		// A table entry can still give null if the asset was moved or removed after the tables
		// were built. The warning is logged and null is returned.
		T obj = Resources.Load(string.Format("Localization/{0}/{1}", language, path), typeof(T)) as T;
		if (obj == null || obj.name == string.Empty)
		{
			Debug.LogWarning(string.Format("No resource of type {0} found for path Localization/{1}/{2}", typeof(T), language, path));
		}
		return obj;
	}

	/// <summary>
	/// Changes the language used when loading assetd localized assets.
	/// </summary>
	/// <param name="language">The langauge to change to.</param>
	/// 
	public void ChangeLanguage(string language)
	{
		ChangeLanguage(language, language);
	}

	/// <summary>
	/// Changes the language used when loading assetd localized assets.
	/// </summary>
	/// <param name="textLanguage">The langauge to change texts and graphics to.</param>
	/// <param name="voiceLanguage">The langauge to change voice to.</param>
	/// 
	public void ChangeLanguage(string textLanguage, string voiceLanguage)
	{
		// A language must have a table in all three maps. Otherwise nothing changes, including the
		// saved preference.
		if (textTables.ContainsKey(textLanguage) 
			&& textureTables.ContainsKey(textLanguage) 
			&& audioTables.ContainsKey(textLanguage))
		{
			// Read back by the static get on the next start.
			PlayerPrefs.SetString("CurrentTextLanguage", textLanguage);
			_currentLanguage = textLanguage;
			
			// Only change voice acting while playing
			if (Application.isPlaying)
			{
				VoiceController.get.currentLanguage = voiceLanguage;
			}
			
			// Strings are cleared first and rebuilt from every string file. A file missing in the
			// new language is loaded from the default language instead.
			Local.ClearStrings();
			foreach (TextAsset stringFile in stringFiles)
			{
				if (stringFile != null)
				{
					// stringFile.name matches the bare file name keys of the text tables.
					if (textTables[currentLanguage].ContainsKey(stringFile.name))
					{
						Local.LoadStringsAdditive(GetTextAssetByName(stringFile.name), currentLanguage);
					}
					else
					{
						Debug.LogWarning(string.Format("{1} doesn't exist for current language ({0})", currentLanguage, stringFile.name));
						Local.LoadStringsAdditive(GetTextAssetByName(stringFile.name), defaultLanguage);
					}
				}
			}
		}
		else
		{
			Debug.LogWarning(string.Format("Could not change to {0} as it isn't supported", textLanguage));
		}
	}
	
	/// <summary>
	/// Compares all tables checking that the supplied languages has equal lists.
	/// </summary>
	public void Validate()
	{
		Debug.Log("Validating text tables");
		ValidateTable(textTables);
		
		Debug.Log("Validating texture tables");
		ValidateTable(textureTables);
		
		Debug.Log("Validating audio tables");
		ValidateTable(audioTables);
	}
	
	private void ValidateTable(Dictionary<string, Dictionary<string, string>> table)
	{
		List<string> keys = new List<string>();
		List<Dictionary<string, string>> dictionaries = new List<Dictionary<string, string>>();
		foreach (KeyValuePair<string, Dictionary<string, string>> pair in table)
		{
			keys.Add(pair.Key);
			dictionaries.Add(pair.Value);
		}
		
		// Each unordered pair of languages is compared once, in both directions. For example,
		// three languages give three pairs.
		for (int i = 0; i < table.Count; i++)
		{
			for (int j = i + 1; j < table.Count; j++)
			{
				Dictionary<string, string> dictionary1 = dictionaries [i];
				Dictionary<string, string> dictionary2 = dictionaries [j];
				
				// Compare 1st dictionary to 2nd dictionary
				foreach (KeyValuePair<string, string> pair in dictionary1)
				{
					if (!dictionary2.ContainsKey(pair.Key))
					{
						Debug.LogWarning(string.Format("{0} doesn't have the file {1} that {2} has", keys [j], pair.Key, keys [i]));
					}
				}
				
				// Compare 2nd dictionary to 1st dictionary
				foreach (KeyValuePair<string, string> pair in dictionary2)
				{
					if (!dictionary1.ContainsKey(pair.Key))
					{
						Debug.LogWarning(string.Format("{0} doesn't have the file {1} that {2} has", keys [i], pair.Key, keys [j]));
					}
				}
			}
		}
	}
	
	[ContextMenu("Print All Tables")]
	void PrintAllTables()
	{
		string result = string.Empty;

		result += "TEXT ASSETES\n";
		foreach (KeyValuePair<string, Dictionary<string, string>> pair in textTables)
		{
			result += pair.Key + ":\n";
			foreach (KeyValuePair<string, string> pair2 in pair.Value)
			{
				result += pair2.Key + "\n";
			}
		}

		result += "TEXTURE ASSETES\n";
		foreach (KeyValuePair<string, Dictionary<string, string>> pair in textureTables)
		{
			result += pair.Key + ":\n";
			foreach (KeyValuePair<string, string> pair2 in pair.Value)
			{
				result += pair2.Key + "\n";
			}
		}

		result += "AUDIO ASSETES\n";
		foreach (KeyValuePair<string, Dictionary<string, string>> pair in audioTables)
		{
			result += pair.Key + ":\n";
			foreach (KeyValuePair<string, string> pair2 in pair.Value)
			{
				result += pair2.Key + "\n";
			}
		}
		
		Debug.Log(result);
	}
	
	[ContextMenu("Use Danish")]
	void UseDanish()
	{
		// Goes through get, so it changes the loaded instance, which need not be this component.
		get.ChangeLanguage("Danish");
	}
	
	[ContextMenu("Use English")]
	void UseEnglish()
	{
		get.ChangeLanguage("English");
	}
}
