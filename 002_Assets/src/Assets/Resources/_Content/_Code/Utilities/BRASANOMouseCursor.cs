using UnityEngine;

/// <summary>
/// Attached to a gameobject will store information about that cursor.
/// </summary>
public class BRASANOMouseCursor : MonoBehaviour {
	public Texture2D cursor;
	public Texture2D cursorOverlay;
	public Vector2 offset = Vector2.zero;
	
	protected CursorInfo _cursorInfo = new CursorInfo();
	/// <summary>
	/// The same CursorInfo object is returned each time, refreshed from the fields, so earlier
	/// holders see later changes.
	/// </summary>
	public CursorInfo info {
		get {
			_cursorInfo.icon = cursor;
			_cursorInfo.overlay = cursorOverlay;
			_cursorInfo.offset = offset;
			return _cursorInfo;
		}
	}
}
