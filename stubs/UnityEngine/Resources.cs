// Stand-ins for UnityEngine.Resources, TextAsset, ScriptableObject and PlayerPrefs (Unity engine,
// not available outside Unity). Resources.Load looks in every folder named Resources in the game
// trees: a text file gives a TextAsset, `<path>.json` a prefab (see Prefabs), a load by a component
// type without such a file a GameObject carrying that component at its defaults; art and sound are
// blank placeholders. PlayerPrefs are kept in a file in the player's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];

		public TextAsset()
		{
		}

		public TextAsset(string text)
		{
			data = System.Text.Encoding.UTF8.GetBytes(text);
		}

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".xml", ".html", ".htm", ".bytes", ".json", ".csv", ".yaml" };
		static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".psd", ".tga" };
		static readonly string[] soundExtensions = { ".ogg", ".wav", ".mp3", ".aif" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static List<string> folders;
		static string root;

		// The folder holding 001_Assets and 002_Assets; found from the working folder or the program's.
		public static string gameRoot
		{
			get
			{
				if (root == null)
					root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory);
				return root;
			}
			set
			{
				root = value;
				folders = null;
			}
		}

		static string FindRoot(string start)
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "001_Assets")))
					return d.FullName;
			return null;
		}

		static List<string> Folders()
		{
			if (folders == null)
			{
				folders = new List<string>();
				if (gameRoot != null)
					foreach (string part in new[] { "001_Assets", "002_Assets" })
						if (Directory.Exists(Path.Combine(gameRoot, part)))
							folders.AddRange(Directory.GetDirectories(Path.Combine(gameRoot, part), "Resources", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal));
			}
			return folders;
		}

		static string FindFile(string path, string[] extensions)
		{
			foreach (string folder in Folders())
				foreach (string ext in extensions)
				{
					string f = Path.Combine(folder, path + ext);
					if (File.Exists(f))
						return f;
				}
			return null;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			Object cached;
			if (loaded.TryGetValue(key, out cached) && cached != null)
				return cached;
			Object result = LoadUncached(path, systemTypeInstance);
			if (result != null)
				loaded[key] = result;
			return result;
		}

		static Object LoadUncached(string path, Type type)
		{
			bool wantsPrefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (wantsPrefab)
			{
				GameObject prefab = LoadPrefab(path);
				if (prefab != null)
				{
					if (type == typeof(Object) || type == typeof(GameObject))
						return prefab;
					return prefab.GetComponent(type);
				}
				if (typeof(Component).IsAssignableFrom(type) && type != typeof(Component))
				{
					GameObject go = null;
					Prefabs.BuildAsset(() =>
					{
						go = new GameObject(Path.GetFileName(path));
						go.AddComponent(type);
					});
					loaded[path + "|prefab"] = go;
					return go.GetComponent(type);
				}
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = FindFile(path, textExtensions);
				if (file != null)
					return new TextAsset { name = Path.GetFileName(path), data = File.ReadAllBytes(file) };
			}
			if (type == typeof(Object) || typeof(Texture).IsAssignableFrom(type))
			{
				string file = FindFile(path, imageExtensions);
				if (file != null)
					return new Texture2D(4, 4) { name = Path.GetFileName(path) };
			}
			if (type == typeof(Object) || type == typeof(AudioClip))
			{
				string file = FindFile(path, soundExtensions);
				if (file != null)
					return AudioClip.Placeholder(Path.GetFileName(path));
			}
			if (type == typeof(Material))
			{
				string file = FindFile(path, new[] { ".mat" });
				// The .mat file's contents are ignored and a new material with the Diffuse shader
				// is made, unlike Unity, which loads the saved material with its own shader and
				// properties.
				if (file != null)
					return new Material(Shader.Find("Diffuse")) { name = Path.GetFileName(path) };
			}
			return null;
		}

		// A prefab asset: `<path>.json` made into a GameObject outside the scene, once.
		static GameObject LoadPrefab(string path)
		{
			string key = path + "|prefab";
			Object cached;
			if (loaded.TryGetValue(key, out cached))
				return cached as GameObject;
			string file = FindFile(path, new[] { ".json" });
			if (file == null)
				return null;
			GameObject go = Prefabs.FromJson(File.ReadAllText(file), Path.GetFileName(path));
			loaded[key] = go;
			return go;
		}

		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> all = new List<Object>();
			foreach (string folder in Folders())
			{
				string dir = Path.Combine(folder, path);
				if (!Directory.Exists(dir))
					continue;
				foreach (string f in Directory.GetFiles(dir))
				{
					Object o = Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), type);
					if (o != null && !all.Contains(o))
						all.Add(o);
				}
			}
			return all.ToArray();
		}

		/// <summary>
		/// Does nothing in this stub and returns nothing, unlike Unity, which unloads assets that
		/// nothing references any more and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}

		// Unloads every asset: what the game still holds of them compares equal to null, as a
		// destroyed object does, so that it loads them anew.
		internal static void Reset()
		{
			foreach (Object asset in loaded.Values)
			{
				GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
				if (go != null)
					foreach (GameObject g in go.SelfAndDescendants(true))
					{
						foreach (Component c in g.components)
							c.destroyed = true;
						g.destroyed = true;
					}
				else if (asset != null)
					asset.destroyed = true;
			}
			loaded.Clear();
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "prefs.json"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
						values = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? values;
				}
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Rewrites the whole file on every change, unlike Unity, which keeps changes in memory
			// until Save is called or the application quits.
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, (long)value); }
		public static void SetFloat(string key, float value) { Set(key, (double)value); }

		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is long l ? (int)l : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is double d ? (float)d : defaultValue;
		}

		// Forgets what was read, so that the file is read again (and a test's data folder takes effect).
		internal static void Reset()
		{
			values = null;
		}
	}
}
