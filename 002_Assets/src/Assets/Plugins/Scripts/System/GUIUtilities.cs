using UnityEngine;

/// <summary>
/// Helpers for immediate-mode GUI code (call them from OnGUI): raw hotkeys, mouse-wheel scrolling and tooltips.
/// </summary>
public static class GUIUtilities
{
	/// <summary>
	/// Pixels scrolled per unit of the "Mouse ScrollWheel" axis (a wheel notch gives 0.1).
	/// </summary>
	const float scrollSpeed = 500f;

	/// <summary>
	/// Whether the current GUI event is that key being pressed, by Unity's key name ("return" for the Return
	/// key, "enter" for the keypad's Enter, "escape", "a"...); the event is then used.
	/// </summary>
	public static bool HotkeyRaw(string key)
	{
		Event e = Event.current;
		if(e == null || e.type != EventType.KeyDown || e.keyCode != Event.KeyboardEvent(key).keyCode)
		{
			return false;
		}
		e.Use();
		return true;
	}

	/// <summary>
	/// Scrolls the scroll position by the mouse wheel (up scrolls towards the top), once a frame on the
	/// repaint event, never below 0.
	/// </summary>
	public static void ApplyMouseScroll(ref Vector2 scroll)
	{
		if(Event.current != null && Event.current.type != EventType.Repaint)
		{
			return;
		}
		scroll.y = Mathf.Max(0f, scroll.y - Input.GetAxis("Mouse ScrollWheel") * scrollSpeed);
	}

	/// <summary>
	/// Draws the text in the style just below and right of the mouse, kept on the screen; nothing when the
	/// text is empty.
	/// </summary>
	public static void DrawTooltip(string text, GUIStyle style)
	{
		if(string.IsNullOrEmpty(text))
		{
			return;
		}
		GUIContent content = new GUIContent(text);
		Vector2 size = style.CalcSize(content);
		Vector2 mouse = Event.current != null ? Event.current.mousePosition : new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		Rect rect = new Rect(mouse.x + 12f, mouse.y + 20f, size.x, size.y);
		if(rect.xMax > Screen.width)
		{
			rect.x = Mathf.Max(0f, mouse.x - size.x);
		}
		if(rect.yMax > Screen.height)
		{
			rect.y = Mathf.Max(0f, mouse.y - size.y);
		}
		GUI.Label(rect, content, style);
	}
}
