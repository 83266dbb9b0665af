using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Info controller keeps track of game state related variables that generally don't have a MonoBehaviour.
/// </summary>
public class InfoController: MonoBehaviour, IStorable
{
	/// <summary>
	/// Exact subscriptions are keyed by the full variable name; partial subscriptions are keyed by
	/// a substring of the name.
	/// </summary>
	protected Dictionary<string, VariableChanged> variableSubscriptions;
	protected Dictionary<string, PartialVariableChanged> partialVariableSubscriptions;

	private static InfoController instance = null;
	public static InfoController get {
		get {
			if (instance == null)
			{
				instance = Resources.Load("Standard/EditMode/InfoController", typeof(InfoController)) as InfoController;
			}
			return instance;
		}
	}
	public static bool exist {
		get {
			return instance != null;
		}
	}
	
	/// <summary>
	/// Clears all variables, registered effects and subscriptions.
	/// </summary>
	public void Clear() {
		// The variable table is replaced rather than emptied, so a table handed out earlier by
		// storageData keeps its old contents.
		_variables = new Hashtable();
		registeredEffects.Clear();
		variableSubscriptions.Clear();
		partialVariableSubscriptions.Clear();
	}
	
	/// <summary>
	/// Dictionary of lists clustered by level.
	/// </summary>
	protected Dictionary<string, List<TypeDataPair>> registeredEffects;
	
	/// <summary>
	/// Registers a data type on this info controller so that it can be reapplied when a scene loads
	/// </summary>
	/// <param name="instance">The instance whose type and storage data are registered</param>
	public void RegisterEffect<T>(T instance) where T : IStorable, IHasAtomicEffect {
		this.RegisterEffect(instance, null);
	}
	/// <summary>
	/// Effects registered without a level name go into the bucket of the currently loaded level.
	/// </summary>
	public void RegisterEffect<T>(T instance, Predicate<TypeDataPair> isSuperfluous) where T : IStorable, IHasAtomicEffect {
		this.RegisterEffect(instance, Application.loadedLevelName, isSuperfluous);
	}
	/// <summary>
	/// Effects are grouped per level name. isSuperfluous removes earlier entries of that level
	/// before the new one is appended, so a predicate matching the same type keeps only the latest
	/// state. The storage data is captured at registration time.
	/// </summary>
	public void RegisterEffect<T>(T instance, string levelName, Predicate<TypeDataPair> isSuperfluous) where T : IStorable, IHasAtomicEffect {
		if(!registeredEffects.ContainsKey(levelName)) {
			registeredEffects.Add(levelName, new List<TypeDataPair>());
		}
		if(isSuperfluous != null) {
			registeredEffects[levelName].RemoveAll(isSuperfluous);
		}
		TypeDataPair pair = new TypeDataPair(instance.GetType(), instance.storageData);
		registeredEffects[levelName].Add(pair);
	}
	
	/// <summary>
	/// Applies the stored object states.
	/// </summary>
	public void ApplyStoredObjectStates() {
		// Only the current level's effects are replayed. Each one is a fresh object made through
		// its parameterless constructor, so every registered type needs one.
		if(registeredEffects.ContainsKey(Application.loadedLevelName)) {
			foreach(TypeDataPair pair in registeredEffects[Application.loadedLevelName]) {
				object obj = System.Activator.CreateInstance(pair.type);
				if(obj != null && obj is IHasAtomicEffect && obj is IStorable) {
					(obj as IStorable).storageData = pair.data;
					(obj as IHasAtomicEffect).ApplyEffect();
				}
				else {
					Debug.LogError("registered effect didn't fulfill precondictions");
				}
			}
		}
	}
	
	private Hashtable _variables;
	/// <summary>
	/// Subclasses get the live table; variablesCopy gives callers a shallow copy that later changes
	/// don't touch.
	/// </summary>
	protected Hashtable variables {
		get {
			return _variables;
		}
	}
	
	public Hashtable variablesCopy {
		get {
			return new Hashtable(_variables);
		}
	}
	
	/// <summary>
	/// Delegates combine, so a callback subscribed twice fires twice.
	/// </summary>
	public void SubscribeToVariable(string variable, VariableChanged callBack) {
		if(variableSubscriptions.ContainsKey(variable)) {
			variableSubscriptions[variable] += callBack;
		}
		else {
			variableSubscriptions[variable] = callBack;
		}
	}
	
	public void SubscribeToPartialVariable(string variable, PartialVariableChanged callBack) {
		if(partialVariableSubscriptions.ContainsKey(variable)) {
			partialVariableSubscriptions[variable] += callBack;
		}
		else {
			partialVariableSubscriptions[variable] = callBack;
		}
	}
	
	/// <summary>
	/// Removing the last callback leaves the key mapped to a null delegate, which NotifySubscribers
	/// checks for.
	/// </summary>
	public void UnsubscribeFromVariable(string variable, VariableChanged callBack) {
		if(variableSubscriptions.ContainsKey(variable)) {
			variableSubscriptions[variable] -= callBack;
		}
	}
	
	public void UnsubscribeFromVariable(string variable, PartialVariableChanged callBack) {
		if(partialVariableSubscriptions.ContainsKey(variable)) {
			partialVariableSubscriptions[variable] -= callBack;
		}
	}
	
	/// <summary>
	/// A missing previous value counts as 0f. Only float-to-float changes reach subscribers; bools
	/// and strings notify nobody.
	/// </summary>
	protected void NotifySubscribers(string variable, object before, object after) {
		if(before == null) before = 0f;
		if(before is float && after is float) {
			NotifySubscribers(variable, (float)before, (float)after);
		}
	}
	
	protected void NotifySubscribers(string variable, float before, float after) {
		if(variableSubscriptions.ContainsKey(variable) && variableSubscriptions[variable] != null) {
			variableSubscriptions[variable](before, after);
		}
		// Partial keys match by substring: a key "door" fires for both "door_1" and "backdoor".
		foreach (var subscription in partialVariableSubscriptions) {
			if(variable.Contains(subscription.Key) && subscription.Value != null) {
				subscription.Value(variable, before, after);
			}
		}
	}
	
	/// <summary>
	/// The collections are created here so they exist before any subscription or storageData
	/// assignment.
	/// </summary>
	public InfoController() {
		registeredEffects = new Dictionary<string, List<TypeDataPair>>();
		variableSubscriptions = new Dictionary<string, VariableChanged>();
		partialVariableSubscriptions = new Dictionary<string, PartialVariableChanged>();
		
		_variables = new Hashtable();
	}
	
	/// <summary>
	/// Sets the variable to 1.
	/// </summary>
	/// <param name="var"></param>
	public void SetVariable(string var) {
		SetVariable(var, 1f);
	}
	/// <summary>
	/// Clears the variable to 0.
	/// </summary>
	/// <param name="var"></param>
	public void ClearVariable(string var) {
		SetVariable(var, 0f);
	}
	
	/// <summary>
	/// Determines whether the specified variable is set.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is set the specified var; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='var'>
	/// The variable name.
	/// </param>
	public bool IsVariableSet(string var) {
		bool isSet = false;
		// A variable counts as set only when it is a nonzero float or a true bool; strings and
		// missing names are never set.
		if(variables.ContainsKey(var) && variables[var] is float) {
			float value = (float)variables[var];
			isSet = (value != 0);
		}
		else if (variables.ContainsKey(var) && variables[var] is bool) {
			bool value = (bool)variables[var];
			isSet = value;
		}
		return isSet;
	}
	
	/// <summary>
	/// Determines whether the specified variable exists.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the specified var exists; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='var'>
	/// The variable name.
	/// </param>
	public bool HasVariable(string var) {
		return variables.Contains(var);
	}
	
	/// <summary>
	/// Sets the variable to a value.
	/// </summary>
	/// <param name="var"></param>
	/// <param name="value"></param>
	public void SetVariable(string var, object value) {
		// Ints are stored as floats so IsVariableSet, GetVariable<float> and notification treat
		// them alike; SetVariable("x", 3) stores 3f.
		if(value is int) {
			int iValue = (int)value;
			value = (float)iValue;
		}
		// Subscribers run before the table is updated, so reading the variable inside a callback
		// still returns the old value.
		NotifySubscribers(var, variables[var], value);
		variables[var] = value;
	}
	
	public T GetVariable<T>(string var) {
		// The stored type must match exactly: GetVariable<int> on a stored 3f returns 0.
		if(variables.ContainsKey(var) && variables[var] is T) {
			return (T)variables[var];
		}
		return default(T);
	}
	public T GetVariable<T>(string var, T defaultValue) {
		if(variables.ContainsKey(var) && variables[var] is T) {
			return (T)variables[var];
		}
		return defaultValue;
	}
	/// <summary>
	/// A missing variable reads as 0f, not null.
	/// </summary>
	public object GetVariable(string var) {
		if(variables.ContainsKey(var)) {
			return (variables[var]);
		}
		return 0f;
	}
	
	/// <summary>
	/// Gets the all keys of the variable collections.
	/// </summary>
	/// <returns>
	/// The all keys.
	/// </returns>
	public System.Collections.ICollection GetAllKeys() {
		return variables.Keys;
	}
	
	/// <summary>
	/// Modifies a value of the variable dictionary by an amound.
	/// </summary>
	/// <param name="var"></param>
	/// <param name="value"></param>
	public void ModifyVariable(string var, float value) {
		ModifyVariable(var, value, float.NegativeInfinity, float.PositiveInfinity);
	}
	/// <summary>
	/// Modifies the variable by an amount, clamping the value too.
	/// </summary>
	/// <param name="var"></param>
	/// <param name="value"></param>
	public void ModifyVariable(string var, float value, float min, float max) {
		// An existing float is clamped after adding: 4 plus 3 with max 5 stores 5. A missing
		// variable starts from the amount alone, clamped. Existing values of other types are left
		// untouched.
		if(variables.Contains(var)) {
			object variable = variables[var];
			if(variable is float) {
				float newValue = Mathf.Clamp((float)variable + value, min, max);
				NotifySubscribers(var, (float)variable, newValue);
				variables[var] = Mathf.Clamp((float)variable + value, min, max);
			}
			else if(variable is int) {
				// The amount is truncated and the bounds rounded: an int 4 plus 2.7 stores 6.
				int newValue = Mathf.Clamp((int)variable + (int)value, Mathf.RoundToInt(min), Mathf.RoundToInt(max));
				NotifySubscribers(var, (int)variable, newValue);
				variables[var] = Mathf.Clamp((int)variable + (int)value, Mathf.RoundToInt(min), Mathf.RoundToInt(max));
			}
		}
		else {
			SetVariable(var, Mathf.Clamp(value, min, max));
		}
	}
	
	public void ModifyVariable(string var, string value) {
		if(variables.Contains(var)) {
			object variable = variables[var];
			if(variable is string) {
				string newValue = (string)variable + value;
				NotifySubscribers(var, value, newValue);
				variables[var] = newValue;
			}
		}
		else {
			SetVariable(var, value);
		}
	}
	
	public class TypeDataPair {
		public Type type;
		public Hashtable data;
		public TypeDataPair(Type type, Hashtable data) {
			this.type = type;
			this.data = data;
		}
	}
	
	
	
	#region IStorable implementation
    /// <summary>
    /// The type name is the storage key, so there is one stored record per controller type.
    /// </summary>
    public string storageID {
        get {
            return this.GetType().ToString();
        }
    }
	
	/// <summary>
	/// The effects dictionary is flattened into string keys. For a level "L1" with two effects this
	/// gives "registeredEffects[L1].Count" = 2, "registeredEffects[L1][0].type",
	/// "registeredEffects[L1][0].data" and so on, plus "registeredEffects.Keys" listing the levels.
	/// The setter reads the same names, so changing one format breaks loading of saved data.
	/// </summary>
	public Hashtable storageData {
		get {
			Hashtable hashtable = new Hashtable();
			// The live variable table is stored by reference, not copied.
			hashtable["variables"] = _variables;
			
			var keys = new string[registeredEffects.Keys.Count];
			int keyIndex = 0;
			foreach(var key in registeredEffects.Keys) {
				keys[keyIndex] = key;
				hashtable[string.Format("registeredEffects[{0}].Count", key)] = registeredEffects[key].Count;
				for (int i = 0, count = registeredEffects[key].Count; i < count; i++) {
					// Types are saved by full name without assembly, and Type.GetType resolves
					// such a name only in the calling assembly or mscorlib.
					hashtable[string.Format("registeredEffects[{0}][{1}].type", key, i)] = registeredEffects[key][i].type.ToString();
					hashtable[string.Format("registeredEffects[{0}][{1}].data", key, i)] = registeredEffects[key][i].data;
				}
				keyIndex++;
			}
			hashtable["registeredEffects.Keys"] = keys;
			return hashtable;
		}
		// Loading replaces the variables and the effects wholesale and then replays the current
		// level's effects at once. Subscriptions are kept.
		set {
			_variables = (Hashtable)value["variables"];
			
			registeredEffects = new Dictionary<string, List<TypeDataPair>>();
			string[] keys = (string[])value["registeredEffects.Keys"];
			foreach(string key in keys) {
				registeredEffects.Add(key, new List<TypeDataPair>());
				int count = (int)value[String.Format("registeredEffects[{0}].Count", key)];
				for (int i = 0; i < count; i++) {
					TypeDataPair pair = new TypeDataPair(
						System.Type.GetType((string)value[String.Format("registeredEffects[{0}][{1}].type", key, i)]),
						(Hashtable)value[String.Format("registeredEffects[{0}][{1}].data", key, i)]);
					registeredEffects[key].Add(pair);
				}
			}
			//reapply
			ApplyStoredObjectStates();
		}
	}
	
	/// <summary>
	/// The empty key array lets the setter's cast and loop run with no effects.
	/// </summary>
	public Hashtable storageDataDefaults {
		get {
			Hashtable hashtable = new Hashtable();
			hashtable["variables"] = new Hashtable();
			hashtable["registeredEffects.Keys"] = new string[0];
			
			return hashtable;
		}
	}
	#endregion
}

public class InfoController_ObjectState
{
	public InfoController_ObjectState() {
	}
}

public class InfoController_Storage
{
	public InfoController_Storage() {
	}
}
