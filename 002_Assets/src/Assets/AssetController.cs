#pragma warning disable 0219
#pragma warning disable 0168
#pragma warning disable 0414

using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

// AssetController inherits from MonoBehaviour
public class AssetController : MonoBehaviour
{
	//Should be filled by content creators and preferably not changed programatically
	[HideInInspector]
	public string[] textPaths;
	[HideInInspector]
	public string[] texturePaths;
	[HideInInspector]
	public string[] audioPaths;
	
	//Should only be generated during initialization
	private Dictionary<string, string> textTable;
	private Dictionary<string, string> textureTable;
	private Dictionary<string, string> audioTable;
	
	// Constructor
	public AssetController() {}
	
	//--------------------------------------------
	// GET / SET
	//--------------------------------------------
	
	private static AssetController instance = null;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	public static AssetController get 
	{
		get
		{
			if (AssetController.instance == null)
			{
				// The singleton is the component saved in this Resources asset, not one found in
				// the scene, so it keeps the serialized path arrays.
				AssetController.instance = Resources.Load("Standard/EditMode/AssetController", typeof(AssetController)) as AssetController;

				// Only the editor rescans the disk; a built player has no Resources folder on disk
				// and uses the stored arrays as they are.
				if(Application.isEditor)
				{
					instance.BuildPathLists();
				}

				instance.BuildPathDictionary();
			}
			return AssetController.instance;
		}
	}
	
	//--------------------------------------------
	// PUBLIC METHODS
	//--------------------------------------------
	
	public void Touch()
	{
		// So we dont strip this from the build
	}
	
	[ContextMenu("Rebuild Path Lists")]
	public void BuildPathLists()
	{
		List<string> t_textPaths = new List<string>();
		FindPathsTo<TextAsset>(Application.dataPath + "/Resources/Shared Assets/", ref t_textPaths);

		textPaths = new string[t_textPaths.Count];
		t_textPaths.CopyTo(textPaths);

		List<string> texturePathList = new List<string>();
		FindPathsTo<Texture2D>(Application.dataPath + "/Resources/Shared Assets/", ref texturePathList);
		
		texturePaths = new string[texturePathList.Count];
		texturePathList.CopyTo(texturePaths);
		
		List<string> audioPathList = new List<string>();
		FindPathsTo<AudioClip>(Application.dataPath + "/Resources/Shared Assets/", ref audioPathList);
		
		audioPaths = new string[audioPathList.Count];
		audioPathList.CopyTo(audioPaths);
		
		BuildPathDictionary();
	}
	
	private void FindPathsTo<T>(String dir, ref List<string> pathList) where T : UnityEngine.Object
	{
		foreach (string file in Directory.GetFiles(dir))
		{
			// Example: ".../Assets/Resources/Shared Assets/ui/icon.png" becomes "Shared
			// Assets/ui/icon.png", then "Shared Assets/ui/icon" once the extension is cut.
			string relativePath = file.Replace(Application.dataPath + "/Resources/", string.Empty);
			
			//On windows we have to replace the path divider to match the one unity uses in its internal asset database
			if (Application.platform == RuntimePlatform.WindowsEditor) 
			{
				relativePath = relativePath.Replace("\\", "/");
			}
			
			//Check remove the file extension of the current file
			if (relativePath.IndexOf(".") != -1)
			{
				// A ".meta" file keeps its inner extension here, so the load below finds nothing
				// and it is skipped.
				relativePath = relativePath.Substring(0, relativePath.LastIndexOf("."));
			}
			
			//Load the file if it is the right type
			T t_asset = Resources.Load(relativePath, typeof(T)) as T;
			
			// Unity objects convert to false when null, so files of another type are skipped.
			if (t_asset)
			{
				// Drops the leading "Shared Assets/", so "ui/icon" is stored; LoadAsset adds that
				// folder back. Files differing only by extension give the same path.
				relativePath = relativePath.Remove(0, relativePath.IndexOf("/") + 1);
				
				//Avoid adding duplicate keys for resources of the same name
				if (!pathList.Contains(relativePath))
				{
					pathList.Add(relativePath);
				}
			}
		}
		
		// Files come before subfolders, so a shallower file is listed before a deeper one with the
		// same name.
		foreach (string d in Directory.GetDirectories(dir))
		{
			FindPathsTo<T>(d, ref pathList);
		}
	}

	public void BuildPathDictionary()
	{
		textTable    	= GeneratePathsDictionary<TextAsset>(textPaths);
		textureTable 	= GeneratePathsDictionary<Texture2D>(texturePaths);
		audioTable		= GeneratePathsDictionary<AudioClip>(audioPaths);
	}
	
	//extracts everything after the last '/' and builds a table in the format "{filename, filepath}"
	//This makes it possible to get the file path of an asset using only the assets name
	private Dictionary<string, string> GeneratePathsDictionary<T>(string[] paths) where T : UnityEngine.Object
	{
		Dictionary<string, string> pathDictionary = new Dictionary<string, string>();
		
		foreach (string file in paths)
		{
			// "ui/icon" gives the key "icon"; a path without '/' is used whole.
			string key = file.Remove(0, file.LastIndexOf("/") + 1);
			
			if (key != string.Empty)
			{
				// The first path wins, so a later asset with the same name cannot be reached by
				// name.
				if (!pathDictionary.ContainsKey(key))
				{
					pathDictionary.Add(key, file);
				}
				else
				{
					Debug.LogWarning(string.Format("The path dictionary for '{0}' already contains a resource named '{1}'.\n Please rename the resource at '{2}'", typeof(T), key, file));
				}
			}
			else
			{
				Debug.LogWarning(string.Format("Asset name was empty for {0} at {1}", typeof(T), "Shared Assets/" + file));
			}
		}
		
		return pathDictionary;
	}
	
	//Text asset
	public TextAsset GetTextAssetByName(string name) 
	{
		// Lookups use the bare name, matched exactly and case sensitively. On a miss this warns
		// and returns null; HasTextAsset checks without the warning.
		if (textTable.ContainsKey(name))
		{
			return LoadAsset<TextAsset>(textTable[name]);
		}
		else
		{
			Debug.LogWarning(string.Format("{0} not found in text table", name));
			return null;
		}
	}
	
	public bool HasTextAsset(string name) 
	{
		return textTable.ContainsKey(name);
	}
	
	//Texture asset
	public Texture2D GetTexture2DByName(string name) 
	{
		if (textureTable.ContainsKey(name))
		{
			return LoadAsset<Texture2D>(textureTable[name]);
		}
		else
		{
			Debug.LogWarning(string.Format("{0} not found in texture table", name));
			return null;
		}
	}
	
	public bool HasTexture2D(string name) 
	{
		return textureTable.ContainsKey(name);
	}
	
	//Audio asset
	public AudioClip GetAudioClipByName(string name) 
	{
		if (audioTable.ContainsKey(name))
		{
			return LoadAsset<AudioClip>(audioTable[name]);
		}
		else
		{
			Debug.LogWarning(string.Format("{0} not found in audio table", name));
			return null;
		}
	}
	
	public bool HasAudioClip(string name)
	{
		return audioTable.ContainsKey(name);
	}
	
	//--------------------------------------------
	// PRIVATE METHODS
	//--------------------------------------------
	
	private T LoadAsset<T>(string path) where T : UnityEngine.Object
	{
		T t_asset = Resources.Load(string.Format("Shared Assets/{0}", path), typeof(T)) as T;
		
		// An asset with an empty name is reported too, but still returned.
		if (t_asset == null || t_asset.name == string.Empty)
		{
			Debug.LogWarning(string.Format("No resource of type {0} found for path Shared Assets/{1}", typeof(T), path));
		}

		return t_asset; 
	}
	
	[ContextMenu("Print All Tables")]
	private void PrintAllTables()
	{
		string t_string = string.Empty;
		t_string += "TEXT ASSETES\n";
		foreach(KeyValuePair<string, string> t_kvp in textTable)
		{
			t_string += t_kvp.Key + "\n";
		}
		t_string += "TEXTURE ASSETES\n";
		foreach(KeyValuePair<string, string> t_kvp in textureTable)
		{
			t_string += t_kvp.Key + "\n";
		}
		t_string += "AUDIO ASSETES\n";
		foreach(KeyValuePair<string, string> t_kvp in audioTable)
		{
			t_string += t_kvp.Key + "\n";
		}
		Debug.Log(t_string);
	}
}
