using UnityEngine;

/// <summary>
/// A thing in the scene that can be clicked and, when it can be picked up, taken away.
/// </summary>
public abstract class SceneItem : MonoBehaviour, IClickable {
	public bool canBePickedUp = true;
	public BRASANOMouseCursor _cursor;
	
	public virtual BRASANOMouseCursor cursor {
		get { return _cursor; }
	}
	
	public abstract bool Click();
	
	/// <summary>
	/// Takes the item out of the scene.
	/// </summary>
	public virtual void DestroyItem() {
		Destroy(gameObject);
	}
	
	bool IClickable.enabled {
		get { return enabled; }
		set { enabled = value; }
	}
}
