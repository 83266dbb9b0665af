using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// Saves and loads games: the MainController's storageData, written as JSON text through the storage adapter (PlayerPrefs).
/// Each save is kept under "Savegame_" + its name; "Savegames" lists the saves with the time each was made.
/// </summary>
public class SaveController : MonoBehaviour
{
	const string listKey = "Savegames";
	const string saveKeyPrefix = "Savegame_";

	private static SaveController instance = null;

	/// <summary>
	/// Gets the single SaveController, making one if there is none yet.
	/// </summary>
	public static SaveController get
	{
		get
		{
			if (instance == null)
			{
				// An instance already in the scene is reused before a new one is made.
				instance = FindObjectOfType(typeof(SaveController)) as SaveController;
				if (instance == null)
				{
					instance = new GameObject("SaveController").AddComponent<SaveController>();
				}
				// Keeps the instance alive across scene loads.
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	private BaseStorageAdapter storage = new IPhoneStorageAdapter();

	/// <summary>
	/// Gets the saved games: save name -> DateTime it was saved.
	/// </summary>
	public Hashtable GetSavegameList()
	{
		Hashtable list = new Hashtable();
		string text = storage.Load(listKey);
		if (text != null)
		{
			try
			{
				// Names whose save data is gone are left out. If the list cannot be read, the
				// result is empty, and the next Save or Delete writes that empty list back.
				foreach (DictionaryEntry entry in (Hashtable)Deserialize(text))
				{
					if (storage.DoesExist(saveKeyPrefix + entry.Key))
						list[entry.Key] = entry.Value;
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Could not read the list of saved games: " + e.Message);
			}
		}
		return list;
	}

	/// <summary>
	/// Saves the current game under the name, replacing a save of that name.
	/// </summary>
	public void Save(string name)
	{
		// The data is written before the list, and GetSavegameList drops names that have no data.
		storage.Save(saveKeyPrefix + name, Serialize(MainController.get.storageData));

		Hashtable list = GetSavegameList();
		// Local time; the "o" format keeps its Kind when read back.
		list[name] = DateTime.Now;
		storage.Save(listKey, Serialize(list));
	}

	/// <summary>
	/// Loads the saved game: the MainController clears the scene, loads its level and restores the rest.
	/// </summary>
	public void Load(string name)
	{
		string text = storage.Load(saveKeyPrefix + name);
		if (text == null)
		{
			Debug.LogWarning(string.Format("There is no saved game \"{0}\"", name));
			return;
		}

		Hashtable data;
		try
		{
			data = (Hashtable)Deserialize(text);
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("Could not read saved game \"{0}\": {1}", name, e.Message));
			return;
		}
		// Only a save that parsed reaches storageData; a missing or unreadable save leaves it
		// unchanged.
		MainController.get.storageData = data;
	}

	public void Delete(string name)
	{
		// The list is rewritten even when the name was not in it.
		storage.Delete(saveKeyPrefix + name);

		Hashtable list = GetSavegameList();
		list.Remove(name);
		storage.Save(listKey, Serialize(list));
	}

	#region Serialization
	// Strings, bools and null are written as they are; any other value as [type name, data]: numbers and enums
	// as invariant text, arrays and lists as [items], dictionaries as [key, value, key, value, ...], structs
	// (Vector3, Quaternion, Color, ...) as {field: value}.
	static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { MaxDepth = 512 };

	static string Serialize(object value)
	{
		JsonNode node = Write(value);
		// A null root becomes the JSON literal null, which parses to a null node that Read returns
		// as null.
		return node == null ? "null" : node.ToJsonString(jsonOptions);
	}

	static object Deserialize(string text)
	{
		// Every non-string value adds two levels (the [type, data] array and its data), so the
		// default depth of 64 would end at about 32 nested values.
		return Read(JsonNode.Parse(text, null, new JsonDocumentOptions { MaxDepth = 512 }));
	}

	static JsonNode Write(object value)
	{
		if (value == null)
			return null;
		// Strings and bools stay bare; Read tells them apart from the [type, data] arrays by their
		// JSON kind.
		if (value is string)
			return JsonValue.Create((string)value);
		if (value is bool)
			return JsonValue.Create((bool)value);

		Type type = value.GetType();
		JsonNode data;
		// Enums are written by member name, so renaming a member makes older saves fail on
		// Enum.Parse.
		if (type.IsEnum || type.IsPrimitive || value is decimal)
		{
			// Invariant text stops a locale with a decimal comma from changing what is written,
			// e.g. 1.5f is always "1.5".
			data = Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		else if (value is DateTime)
		{
			data = ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
		}
		else if (value is IDictionary)
		{
			// Flat [key, value, ...] pairs, because JSON object keys must be strings and these
			// keys can be any saved value.
			JsonArray pairs = new JsonArray();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				pairs.Add(Write(entry.Key));
				pairs.Add(Write(entry.Value));
			}
			data = pairs;
		}
		else if (value is IList)
		{
			JsonArray items = new JsonArray();
			foreach (object item in (IList)value)
				items.Add(Write(item));
			data = items;
		}
		else if (type.IsValueType)
		{
			JsonObject fields = new JsonObject();
			// Private fields are included too; values are matched to fields by name when read.
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				fields[field.Name] = Write(field.GetValue(value));
			data = fields;
		}
		else
		{
			// Classes other than lists and dictionaries are not saved and come back as null.
			Debug.LogWarning(string.Format("Cannot save a value of type {0}; it is saved as null", type));
			return null;
		}
		// Read resolves this name, so renaming or moving a saved type makes older saves
		// unreadable.
		return new JsonArray(JsonValue.Create(TypeName(type)), data);
	}

	static object Read(JsonNode node)
	{
		if (node == null)
			return null;
		switch (node.GetValueKind())
		{
			case JsonValueKind.String:
				return node.GetValue<string>();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
		}

		// An unknown type name throws; Load and GetSavegameList catch that as an unreadable save.
		Type type = Type.GetType(node[0].GetValue<string>(), true);
		JsonNode data = node[1];
		if (type.IsEnum)
			return Enum.Parse(type, data.GetValue<string>());
		if (type.IsPrimitive || type == typeof(decimal))
			return Convert.ChangeType(data.GetValue<string>(), type, CultureInfo.InvariantCulture);
		if (type == typeof(DateTime))
			return DateTime.Parse(data.GetValue<string>(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		if (type.IsArray)
		{
			JsonArray items = data.AsArray();
			Array array = Array.CreateInstance(type.GetElementType(), items.Count);
			for (int i = 0; i < items.Count; i++)
				array.SetValue(Read(items[i]), i);
			return array;
		}
		if (typeof(IDictionary).IsAssignableFrom(type))
		{
			// The type needs a parameterless constructor. With an odd number of entries, the last
			// key has no value and is skipped.
			IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
			JsonArray pairs = data.AsArray();
			for (int i = 0; i + 1 < pairs.Count; i += 2)
				dictionary[Read(pairs[i])] = Read(pairs[i + 1]);
			return dictionary;
		}
		if (typeof(IList).IsAssignableFrom(type))
		{
			IList list = (IList)Activator.CreateInstance(type);
			foreach (JsonNode item in data.AsArray())
				list.Add(Read(item));
			return list;
		}

		// The struct is boxed so that SetValue changes this object and not a temporary copy.
		object boxed = Activator.CreateInstance(type);
		JsonObject fields = data.AsObject();
		foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			// Fields missing from the text keep their default value, so adding a field leaves
			// older saves readable.
			if (fields.ContainsKey(field.Name))
				field.SetValue(boxed, Read(fields[field.Name]));
		}
		return boxed;
	}

	// A name Type.GetType finds again: the core library's types by their full name, others with their assembly
	static string TypeName(Type type)
	{
		// Type.GetType searches the core library without an assembly name, e.g. "System.Int32".
		// Other types need their assembly's simple name after a comma.
		if (type.Assembly == typeof(object).Assembly)
			return type.FullName;
		return type.FullName + ", " + type.Assembly.GetName().Name;
	}
	#endregion
}
