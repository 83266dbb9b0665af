/*
 * Action that moves every object with a given tag, either to a world position or by an offset in
 * each object's own space. Init applies the move once and finishes. Done registers the action with
 * InfoController under the target scene's name, together with a predicate over earlier entries.
 */
using System.Collections;
using UnityEngine;

public class ObjectMoveAction : ManipulateObjectAction
{
	public enum ActionType {
		GLOBAL,
		LOCAL
	}
	
	public ActionType type;
	public Vector3 position = Vector3.zero;
	
	public ObjectMoveAction() : this(ActionType.GLOBAL,string.Empty,Vector3.zero,Scene.None)
	{
	}
	
	public ObjectMoveAction(ActionType type, string objectTag, Vector3 position, Scene scene) : base(objectTag,scene)
	{
		this.type = type;
		this.position = position;
	}
	
	public override void Init (Agent agent)
	{
		base.Init(agent);
		
		ApplyEffect();
		
		isDone = true;
	}
	
	public override void ApplyEffect ()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag(objectTag);
		// Acts only when no scene is set or the set scene is the loaded level; otherwise nothing
		// moves.
		if (scene == Scene.None || scene.ToString() == Application.loadedLevelName)
		{
			foreach(GameObject o in objs)
			{
				switch(this.type)
				{
				case ActionType.GLOBAL:
					o.transform.position = position;
					break;
				case ActionType.LOCAL:
					// TransformPoint reads position in the object's local space: an unrotated,
					// unscaled object at (10,0,0) with position (0,1,0) ends at (10,1,0), and
					// running it again moves it again.
					o.transform.position = o.transform.TransformPoint(position);
					break;
				default:
					Debug.LogWarning(string.Format("ActionType type {0} not handled",type));
					break;
				}
			}
		}
	}
	
	public override void Done (Agent agent)
	{
		base.Done(agent);
		// Scene.None registers the effect under the current level's name.
		string sceneName = scene == Scene.None ? Application.loadedLevelName : scene.ToString();
		
		switch(type)
		{
		case ActionType.GLOBAL:
			InfoController.get.RegisterEffect<ObjectMoveAction>(this,sceneName,delegate(InfoController.TypeDataPair tdp){
				// Matches earlier entries of the same runtime type with the same objectTag; a
				// global move's result doesn't depend on any earlier move.
				if(tdp.type == this.GetType()
				   && tdp.data.ContainsKey("objectTag")
				   && tdp.data["objectTag"] is string
				   && (string)tdp.data["objectTag"] == this.objectTag)
				{
					return true;
				}
				return false;
			});
			break;
		case ActionType.LOCAL:
			InfoController.get.RegisterEffect<ObjectMoveAction>(this,sceneName,delegate(InfoController.TypeDataPair tdp){
				// Matches no entries; each local move is relative to the position left by the
				// moves before it.
				return false;
			});
			break;
		default:
			Debug.LogWarning(string.Format("ActionType type {0} not handled",type));
			break;
		}
	}
	
	public override string ToString()
	{
		return string.Format("ObjectVisibilityAction: type {0}, objectTag {1}",type,objectTag);
	}
	
	public override string storageID
	{
		get { return this.GetType().ToString(); }
	}
	
	public override Hashtable storageData
	{
		get {
			Hashtable table = base.storageData;
			table["type"] = this.type;
			table["position"] = this.position;
			return table;
		}
		set {
			base.storageData = value;
			// The enum is restored through an int cast, the same way ManipulateObjectAction
			// restores scene.
			this.type = (ActionType)(int)value["type"];
			this.position = (Vector3)value["position"];
		}
	}
	
	public override Hashtable storageDataDefaults
	{
		get {
			Hashtable table = base.storageDataDefaults;
			table["type"] = ActionType.GLOBAL;
			table["position"] = Vector3.zero;
			return table;
		}
	}

}
