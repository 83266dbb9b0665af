/*
 * Abstract base for actions that change objects found by tag, carrying a Scene value that
 * subclasses check before acting. Subclasses put the change in ApplyEffect and add their own
 * entries on top of the storage tables built here.
 */
using System.Collections;
using UnityEngine;

public abstract class ManipulateObjectAction : AgentAction, IHasAtomicEffect
{
	public Scene scene;
	public string objectTag = string.Empty;
	
	public ManipulateObjectAction(string objectTag, Scene scene)
	{
		this.objectTag = objectTag;
		this.scene = scene;
	}
	
	public abstract void ApplyEffect();
	
	public override string ToString()
	{
		return string.Format("ManipulateObjectAction: objectTag {0}",objectTag);
	}

	public override string storageID
	{
		get { return this.GetType().ToString(); }
	}

	public override Hashtable storageData
	{
		get {
			// Starts a fresh table instead of base.storageData, so only started, objectTag and
			// scene come from this level.
			Hashtable table = new Hashtable();
			table["started"] = this.started;
			table["objectTag"] = this.objectTag;
			table["scene"] = this.scene;
			return table;
		}
		set {
			this.started = (bool)value["started"];
			this.objectTag = (string)value["objectTag"];
			// The scene value goes through an int cast before the enum conversion.
			this.scene = (Scene)(int)value["scene"];
		}
	}

	public override Hashtable storageDataDefaults
	{
		get {
			Hashtable table = new Hashtable();
			table["started"] = false;
			table["objectTag"] = string.Empty;
			table["scene"] = Scene.None;
			return table;
		}
	}
	
}
