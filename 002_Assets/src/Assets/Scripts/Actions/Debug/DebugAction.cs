/*
 * Action that logs its construction, Init, Execute and Done in the editor and finishes on its
 * first Execute; its ID is the only extra stored field.
 */
using System.Collections;
using UnityEngine;

public class DebugAction : AgentAction
{
	
	public string ID = string.Empty;
	
	public DebugAction() : this(string.Empty)
	{
	}
	
	public DebugAction(string ID)
	{
		this.ID = ID;
		if (Application.isEditor)
			Debug.Log(ID + " Instantiated");
	}
	
	public override void Init (Agent agent)
	{
		base.Init(agent);
		
		if (Application.isEditor)
			Debug.Log(ID + " Initialized");
	}
	
	public override void Execute (Agent agent)
	{
		base.Execute(agent);
		
		if (Application.isEditor)
			Debug.Log(ID + " Executed");
		
		// A single Execute call finishes the action.
		isDone = true;
	}
	
	public override void Done (Agent agent)
	{
		base.Done(agent);
		if (Application.isEditor)
			Debug.Log(ID + " Destroyed");
	}
	
	public override string ToString()
	{
		return string.Format("DbugAction: ID: {0}",ID);
	}
	
	public override string storageID
	{
		get { return this.GetType().ToString(); }
	}
	
	public override Hashtable storageData
	{
		get {
			Hashtable table = base.storageData;
			
			table["ID"] = ID;
			
			return table;
		}
		set {
			base.storageData = value;
			
			// A missing "ID" key gives a null ID rather than an exception, since casting null to
			// string succeeds.
			ID = (string)value["ID"];
		}
	}
	
	public override Hashtable storageDataDefaults
	{
		get {
			Hashtable table = base.storageDataDefaults;
			
			table["ID"] = string.Empty;
			
			return table;
		}
	}

}
