using UnityEngine;
using System.Collections;

public abstract class AgentAction : IStorable
{
	protected bool				started = false;
	private bool				done = false;
	private int 				lastFrameExecuted = -1; //note: this property isnt checked by the AgentAction class - but used from the action manager inside the AI scripts
	
	public abstract override string ToString ();
	
	//Status properties:
	public bool isStarted { get { return started; } }
	public bool isDone { get { return done; } set { done = value; } }
	/// <summary>
	/// True only within the frame it was set; assigning false stores -1, which Time.frameCount
	/// never equals.
	/// </summary>
	public bool hasExecuted { get { return Time.frameCount == (lastFrameExecuted); } set { lastFrameExecuted = (value)? Time.frameCount: -1; } }
		
	public virtual void Init (Agent agent) { started = true; }
	public virtual void Execute (Agent agent)
	{ 
		// Init runs lazily on the first Execute, and the base Init is what sets started. An
		// override that skips base.Init gets Init again on every Execute.
		if (started == false) { Init (agent); }
		hasExecuted = true;
	} //All action should do their own "ExecuteOnce" check. Done here because it deals with the status and doesn't change the outcome of the action
	public virtual void Done (Agent agent) { /*nothing*/ }
	
	#region Storage
	
	//These defaulted properties can be overriden from any classes that inherits from Action
	public virtual string		storageID { get { return this.GetType().ToString(); } }
	public virtual Hashtable	storageData
	{
		get
		{
			Hashtable table = new Hashtable();
			table["started"] = started;	
			table["type"] = this.GetType().ToString(); //Specifically added to allow actions with the same name to be parsed separately, even from within their own action queue - used for compound actions
			return table;
		}
		set
		{
			// Only "started" is restored; "type" is written for lookup only. A table without
			// "started" throws when the null is unboxed to bool.
			started = (bool)value["started"];	
		}
	}
	public virtual Hashtable	storageDataDefaults
	{
		get
		{ 
			Hashtable table = new Hashtable();
			table["started"] = false;
			table["type"] = this.GetType().ToString(); //Specifically added to allow actions with the same name to be parsed separately, even from within their own action queue - used for compound actions
			return table;
		}
	}
	#endregion
}
