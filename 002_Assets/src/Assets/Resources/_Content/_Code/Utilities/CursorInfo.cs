using UnityEngine;

/// <summary>
/// Cursor info holds cursor information to easily pass it around, containing an icon and and offset.
/// </summary>
[System.Serializable]
public class CursorInfo
{
	public Texture2D icon;
	public Texture2D overlay;
	public Vector2 offset = Vector2.zero;
	
	/// <summary>
	/// Icon and overlay start null with a zero offset; the two-argument constructor never sets
	/// overlay.
	/// </summary>
	public CursorInfo() : this(null, Vector2.zero) {
	}
	public CursorInfo(Texture2D icon, Vector2 offset) {
		this.icon = icon;
		this.offset = offset;
	}
	
	public override string ToString() {
		// A missing icon prints as "None".
		return string.Format ("Icon: {0}, Offset: {1}", icon != null ? icon.name : "None", offset);
	}
}
