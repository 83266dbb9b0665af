// Stand-ins for Unity's immediate-mode GUI (Unity engine, not available outside Unity): GUI,
// GUILayout, GUIStyle, GUISkin, GUIContent, Event and their enums. Nothing is drawn. Each frame
// the Engine runs the OnGUI passes as Unity does: one pass per input event of the frame (key down,
// mouse down, mouse up), then the Repaint pass, which records the text shown (labels, buttons,
// boxes, window titles, text fields, toggles, grid cells). A button is hit by the mouse inside
// its rectangle, or by the host naming its text (Engine.PressGUI): it takes the mouse-down event
// and returns true in the mouse-up pass. Typed text goes into the text field with the keyboard
// focus: the first one drawn, or after each Tab the next one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
		Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, DragExited = 15, Ignore = 11, Used = 12,
		ValidateCommand = 13, ExecuteCommand = 14, ContextClick = 16
	}

	public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }

	public sealed class Event
	{
		public EventType type;
		public KeyCode keyCode;
		public char character;
		public Vector2 mousePosition;
		public Vector2 delta;
		public int button;
		public int clickCount;
		public EventModifiers modifiers;
		internal string typed;

		public static Event current;

		public Event()
		{
		}

		public Event(Event other)
		{
			type = other.type;
			keyCode = other.keyCode;
			character = other.character;
			mousePosition = other.mousePosition;
			delta = other.delta;
			button = other.button;
			clickCount = other.clickCount;
			modifiers = other.modifiers;
			typed = other.typed;
		}

		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }
		public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
		public bool control { get { return (modifiers & EventModifiers.Control) != 0; } }
		public bool alt { get { return (modifiers & EventModifiers.Alt) != 0; } }

		public void Use()
		{
			type = EventType.Used;
		}

		public static Event KeyboardEvent(string key)
		{
			return new Event { type = EventType.KeyDown, keyCode = Input.KeyFromName(key) };
		}
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextClipping { Overflow, Clip }
	public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }

	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = string.Empty;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public GUIStyleState onHover = new GUIStyleState();
		public GUIStyleState onActive = new GUIStyleState();
		public GUIStyleState onFocused = new GUIStyleState();
		public RectOffset border = new RectOffset();
		public RectOffset margin = new RectOffset();
		public RectOffset padding = new RectOffset();
		public RectOffset overflow = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText = true;
		public bool stretchWidth = true;
		public bool stretchHeight;
		public float fixedWidth;
		public float fixedHeight;
		public TextClipping clipping;
		public ImagePosition imagePosition;
		public Vector2 contentOffset;
		public float lineHeight { get { return fontSize > 0 ? fontSize * 1.2f : 16f; } }

		/// <summary>
		/// Each read gives a new empty style, so a change made to it is lost at the next read;
		/// Unity's GUIStyle.none is one shared instance.
		/// </summary>
		public static GUIStyle none { get { return new GUIStyle { name = "none" }; } }

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			if (other == null)
				return;
			name = other.name;
			normal = Copy(other.normal);
			hover = Copy(other.hover);
			active = Copy(other.active);
			focused = Copy(other.focused);
			onNormal = Copy(other.onNormal);
			onHover = Copy(other.onHover);
			onActive = Copy(other.onActive);
			onFocused = Copy(other.onFocused);
			// The four RectOffsets are shared with the other style, so changing the copy's padding
			// or margin also changes the original's; Unity's copy has offsets of its own.
			border = other.border;
			margin = other.margin;
			padding = other.padding;
			overflow = other.overflow;
			font = other.font;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			clipping = other.clipping;
			imagePosition = other.imagePosition;
			contentOffset = other.contentOffset;
		}

		static GUIStyleState Copy(GUIStyleState s)
		{
			return s == null ? new GUIStyleState() : new GUIStyleState { background = s.background, textColor = s.textColor };
		}

		// Text measured as fixed-width characters of about half the font size.
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content?.text ?? string.Empty;
			float charWidth = (fontSize > 0 ? fontSize : 12) * 0.55f;
			string[] lines = text.Split('\n');
			float w = fixedWidth > 0f ? fixedWidth : lines.Max(l => l.Length) * charWidth + padding.horizontal;
			float h = fixedHeight > 0f ? fixedHeight : lines.Length * lineHeight + padding.vertical;
			return new Vector2(w, h);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0f)
				return fixedHeight;
			string text = content?.text ?? string.Empty;
			float charWidth = (fontSize > 0 ? fontSize : 12) * 0.55f;
			int lines = 0;
			foreach (string line in text.Split('\n'))
				lines += wordWrap && width > 0f ? Mathf.Max(1, Mathf.CeilToInt(line.Length * charWidth / width)) : 1;
			return lines * lineHeight + padding.vertical;
		}

		/// <summary>
		/// Nothing is drawn and the hover, active, on and focus arguments are ignored; only the
		/// content's text is recorded, and only in the Repaint pass.
		/// </summary>
		public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
		{
			GUI.Record(content);
		}

		public static implicit operator GUIStyle(string str)
		{
			return GUI.skin.GetStyle(str);
		}
	}

	public class GUISkin : ScriptableObject
	{
		public Font font;
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle textArea = new GUIStyle { name = "textarea" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle toggle = new GUIStyle { name = "toggle" };
		public GUIStyle window = new GUIStyle { name = "window" };
		public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
		public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle verticalSlider = new GUIStyle { name = "verticalslider" };
		public GUIStyle verticalSliderThumb = new GUIStyle { name = "verticalsliderthumb" };
		public GUIStyle horizontalScrollbar = new GUIStyle { name = "horizontalscrollbar" };
		public GUIStyle verticalScrollbar = new GUIStyle { name = "verticalscrollbar" };
		public GUIStyle scrollView = new GUIStyle { name = "scrollview" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		IEnumerable<GUIStyle> All()
		{
			return new[] { box, label, textField, textArea, button, toggle, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb, horizontalScrollbar, verticalScrollbar, scrollView }.Concat(customStyles ?? new GUIStyle[0]);
		}

		public GUIStyle FindStyle(string styleName)
		{
			return All().FirstOrDefault(s => s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase));
		}

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s == null)
			{
				Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "' " + Event.current?.type);
				// Unity logs the same warning but returns its error style; this stub returns a new
				// empty style named "none", unconnected to the skin.
				return GUIStyle.none;
			}
			return s;
		}
	}

	public class GUIContent
	{
		public string text = string.Empty;
		public Texture image;
		public string tooltip = string.Empty;

		/// <summary>
		/// A new empty content on each read, where Unity keeps one shared instance.
		/// </summary>
		public static GUIContent none { get { return new GUIContent(); } }

		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			this.text = text;
		}

		public GUIContent(Texture image)
		{
			this.image = image;
		}

		public GUIContent(string text, Texture image)
		{
			this.text = text;
			this.image = image;
		}

		public GUIContent(string text, string tooltip)
		{
			this.text = text;
			this.tooltip = tooltip;
		}

		public GUIContent(Texture image, string tooltip)
		{
			this.image = image;
			this.tooltip = tooltip;
		}

		public GUIContent(string text, Texture image, string tooltip)
		{
			this.text = text;
			this.image = image;
			this.tooltip = tooltip;
		}

		public GUIContent(GUIContent src)
		{
			text = src.text;
			image = src.image;
			tooltip = src.tooltip;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin defaultSkin;
		static GUISkin currentSkin;
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static bool changed;
		public static int depth;
		public static string tooltip = string.Empty;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		internal static readonly List<string> shownText = new List<string>();
		static readonly List<string> recording = new List<string>();
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static readonly List<string> queuedClicks = new List<string>();
		static string pressedText;
		static int pressedOrdinal;
		static int seenOrdinal;
		static int focusedField;
		static int fieldsSeen;
		static int fieldsDrawn;

		public static GUISkin skin
		{
			get
			{
				if (currentSkin == null)
				{
					if (defaultSkin == null)
						defaultSkin = new GUISkin { name = "GameSkin" };
					currentSkin = defaultSkin;
				}
				return currentSkin;
			}
			set { currentSkin = value; }
		}

		// The Engine's side

		internal static void QueueClick(string text)
		{
			queuedClicks.Add(text);
		}

		// Runs the frame's OnGUI passes on the scripts that have OnGUI.
		internal static void RunFrame(MonoBehaviour[] scripts)
		{
			List<Event> events = new List<Event>();
			Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			foreach (KeyCode k in Input.KeysDown.ToArray())
				if (k < KeyCode.Mouse0)
					events.Add(new Event { type = EventType.KeyDown, keyCode = k, character = KeyChar(k), mousePosition = mouse });
			if (Input.inputString.Length > 0)
				events.Add(new Event { type = EventType.KeyDown, typed = Input.inputString, character = Input.inputString[0], mousePosition = mouse });
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
				events.Add(new Event { type = EventType.MouseDown, button = Input.GetMouseButtonDown(0) ? 0 : 1, clickCount = 1, mousePosition = mouse });
			if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
				events.Add(new Event { type = EventType.MouseUp, button = Input.GetMouseButtonUp(0) ? 0 : 1, clickCount = 1, mousePosition = mouse });
			string click = queuedClicks.Count > 0 ? queuedClicks[0] : null;
			if (click != null)
			{
				queuedClicks.RemoveAt(0);
				events.Add(new Event { type = EventType.MouseDown, mousePosition = new Vector2(-1e6f, -1e6f), clickCount = 1 });
				events.Add(new Event { type = EventType.MouseUp, mousePosition = new Vector2(-1e6f, -1e6f), clickCount = 1 });
			}
			pressedOrdinal = 1;
			int hash = click != null ? click.LastIndexOf('#') : -1;
			if (hash > 0 && int.TryParse(click.Substring(hash + 1), out int n))
			{
				pressedOrdinal = n;
				click = click.Substring(0, hash);
			}
			foreach (Event e in events)
			{
				pressedText = click;
				seenOrdinal = 0;
				fieldsSeen = 0;
				Pass(scripts, e);
				// A Tab from the last field goes back to the first.
				if (focusedField >= fieldsSeen)
					focusedField = 0;
			}
			pressedText = null;
			recording.Clear();
			fieldsSeen = 0;
			Pass(scripts, new Event { type = EventType.Repaint, mousePosition = mouse });
			// When the GUI draws other fields (another page), the focus goes back to the first.
			if (fieldsSeen != fieldsDrawn)
				focusedField = 0;
			fieldsDrawn = fieldsSeen;
			shownText.Clear();
			shownText.AddRange(recording);
		}

		static char KeyChar(KeyCode k)
		{
			if (k >= KeyCode.A && k <= KeyCode.Z)
				return (char)('a' + (k - KeyCode.A));
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9)
				return (char)('0' + (k - KeyCode.Alpha0));
			if (k == KeyCode.Space)
				return ' ';
			if (k == KeyCode.Return || k == KeyCode.KeypadEnter)
				return '\n';
			return '\0';
		}

		static void Pass(MonoBehaviour[] scripts, Event e)
		{
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy)
					continue;
				Event.current = new Event(e);
				if (e.type == EventType.Repaint)
					tooltip = string.Empty;
				groups.Clear();
				color = backgroundColor = contentColor = Color.white;
				enabled = true;
				matrix = Matrix4x4.identity;
				currentSkin = null;
				depth = 0;
				Messages.Invoke(mb, "OnGUI", null, false);
				if (Event.current.type == EventType.Used)
					e.type = EventType.Used;
			}
			Event.current = null;
		}

		internal static void Reset()
		{
			shownText.Clear();
			recording.Clear();
			queuedClicks.Clear();
			pressedText = null;
			focusedField = fieldsDrawn = 0;
			defaultSkin = null;
			currentSkin = null;
			tooltip = string.Empty;
		}

		internal static void Record(GUIContent content)
		{
			if (Event.current != null && Event.current.type == EventType.Repaint && content != null && !string.IsNullOrEmpty(content.text))
				recording.Add(content.text);
		}

		// What a button shows: its text, or for an image-only button "[name of the image]".
		internal static GUIContent Shown(GUIContent content, GUIStyle style)
		{
			if (content == null || !string.IsNullOrEmpty(content.text))
				return content;
			Texture image = content.image ?? style?.normal?.background;
			return new GUIContent(image != null ? "[" + image.name + "]" : string.Empty, content.tooltip);
		}

		internal static void Record(string text)
		{
			Record(new GUIContent(text));
		}

		internal static Rect Offset(Rect r)
		{
			Vector2 o = groups.Count > 0 ? groups.Peek() : Vector2.zero;
			return new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
		}

		// Whether a button (of that rectangle, when it has one, and that text) is pressed in this pass.
		internal static bool Hit(Rect? position, GUIContent content)
		{
			Event e = Event.current;
			if (e == null || !enabled || (e.type != EventType.MouseDown && e.type != EventType.MouseUp))
				return false;
			bool named = pressedText != null && content != null && (content.text.Trim() == pressedText.Trim() || content.tooltip == pressedText) && ++seenOrdinal == pressedOrdinal;
			bool under = position.HasValue && e.mousePosition.x > -1e5f && Offset(position.Value).Contains(e.mousePosition);
			if (!named && !under)
				return false;
			bool up = e.type == EventType.MouseUp;
			e.Use();
			if (up)
			{
				pressedText = null;
				changed = true;
			}
			return up;
		}

		// The text field with the keyboard focus takes the typed text and Backspace; a Tab moves
		// the focus to the next text field of the pass, and from the last to the first.
		internal static string EditText(string text, int maxLength)
		{
			Event e = Event.current;
			if (e == null || !enabled)
				return text;
			int field = fieldsSeen++;
			if (e.type != EventType.KeyDown || field != focusedField)
				return text;
			text = text ?? string.Empty;
			if (e.keyCode == KeyCode.Tab)
				focusedField++;
			else if (e.keyCode == KeyCode.Backspace)
				text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
			else if (e.typed != null)
				text += e.typed;
			else
				return text;
			e.Use();
			if (maxLength > 0 && text.Length > maxLength)
				text = text.Substring(0, maxLength);
			changed = true;
			return text;
		}

		// Drawing

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
		public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), skin.label); }
		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record(content); }

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, Texture image) { Box(position, new GUIContent(image), skin.box); }
		public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Record(content); }

		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			content = Shown(content, style);
			Record(content);
			return Hit(position, content);
		}

		/// <summary>
		/// Acts as a plain button here, true once in the mouse-up pass, where Unity's RepeatButton
		/// returns true on every frame while the button is held down.
		/// </summary>
		public static bool RepeatButton(Rect position, string text) { return Button(position, text); }
		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style) { return Button(position, content, style); }

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, new GUIContent(text), skin.toggle); }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
		{
			Record(content);
			return Hit(position, content) ? !value : value;
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, -1, skin.textField); }
		public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text, maxLength, skin.textField); }
		public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }
		/// <summary>
		/// Typed text is always appended at the end and Backspace removes the last character; there
		/// is no cursor or selection as in Unity.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			Record(text);
			return EditText(text, maxLength);
		}

		public static string TextArea(Rect position, string text) { return TextField(position, text, -1, skin.textArea); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }

		/// <summary>
		/// The value never changes, since no drag is simulated; in Unity dragging the thumb moves
		/// it between the two ends.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return value; }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return Window(id, clientRect, func, new GUIContent(text), skin.window); }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return Window(id, clientRect, func, new GUIContent(text), style); }
		/// <summary>
		/// The window function runs at once, inside this call, with its controls offset by the
		/// window's corner; Unity calls it after the declaring OnGUI returns, and returns the
		/// rectangle moved by dragging, which here always comes back unchanged.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent title, GUIStyle style)
		{
			Record(title);
			groups.Push(new Vector2(clientRect.x, clientRect.y));
			try
			{
				func(id);
			}
			finally
			{
				groups.Pop();
			}
			return clientRect;
		}

		/// <summary>
		/// Dragging, window focus and named-control focus do nothing here; keyboard focus goes only
		/// by the order of text fields, so GetNameOfFocusedControl always gives an empty string,
		/// unlike Unity.
		/// </summary>
		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }
		public static void FocusWindow(int windowID) { }
		public static void BringWindowToFront(int windowID) { }
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }
		public static string GetNameOfFocusedControl() { return string.Empty; }

		public static void BeginGroup(Rect position) { BeginGroup(position, GUIContent.none, GUIStyle.none); }
		public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position, GUIContent.none, style); }
		public static void BeginGroup(Rect position, GUIContent content, GUIStyle style)
		{
			Record(content);
			Rect r = Offset(position);
			groups.Push(new Vector2(r.x, r.y));
		}

		public static void EndGroup()
		{
			if (groups.Count > 0)
				groups.Pop();
		}

		/// <summary>
		/// The scroll position comes back unchanged and the content is offset only by the view's
		/// corner, not by the scroll; Unity shifts the content by the scroll position and changes
		/// it on wheel or scrollbar input.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			BeginGroup(position);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			EndGroup();
		}
	}

	public static class GUILayoutUtility
	{
		// Nothing is laid out: the rectangle has the content's size at the origin.
		public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			Vector2 size = (style ?? GUI.skin.label).CalcSize(content);
			return new Rect(0f, 0f, size.x, size.y);
		}
	}

	public sealed class GUILayoutOption
	{
		internal readonly string kind;
		internal readonly float value;

		internal GUILayoutOption(string kind, float value)
		{
			this.kind = kind;
			this.value = value;
		}
	}

	// Automatic layout: nothing is laid out (the rectangles are unknown), so its buttons are hit
	// only by their text.
	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("height", height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("minwidth", minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("maxwidth", maxWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption("minheight", minHeight); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption("maxheight", maxHeight); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("expandwidth", expand ? 1 : 0); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("expandheight", expand ? 1 : 0); }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(text); }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Record(content); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(text); }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(content); }

		public static void Box(string text, params GUILayoutOption[] options) { GUI.Record(text); }
		public static void Box(Texture image, params GUILayoutOption[] options) { }
		public static void Box(GUIContent content, params GUILayoutOption[] options) { GUI.Record(content); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(text); }
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(content); }

		public static bool Button(string text, params GUILayoutOption[] options) { return Button(new GUIContent(text), GUI.skin.button, options); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return Button(new GUIContent(image), GUI.skin.button, options); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return Button(content, GUI.skin.button, options); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(text), style, options); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(image), style, options); }

		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			content = GUI.Shown(content, style);
			GUI.Record(content);
			return GUI.Hit(null, content);
		}

		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return Button(text, options); }
		public static bool RepeatButton(Texture image, params GUILayoutOption[] options) { return Button(image, options); }
		public static bool RepeatButton(GUIContent content, params GUILayoutOption[] options) { return Button(content, options); }
		public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(text, style, options); }
		public static bool RepeatButton(Texture image, GUIStyle style, params GUILayoutOption[] options) { return Button(image, style, options); }
		public static bool RepeatButton(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return Button(content, style, options); }

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return Toggle(value, new GUIContent(text), GUI.skin.toggle, options); }
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return Toggle(value, content, GUI.skin.toggle, options); }
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return Toggle(value, new GUIContent(text), style, options); }

		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Record(content);
			return GUI.Hit(null, content) ? !value : value;
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return SelectionGrid(selected, texts, xCount, GUI.skin.button, options); }

		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options)
		{
			for (int i = 0; i < texts.Length; i++)
			{
				GUIContent c = new GUIContent(texts[i]);
				GUI.Record(c);
				if (GUI.Hit(null, c))
					selected = i;
			}
			return selected;
		}

		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return SelectionGrid(selected, texts, texts.Length, options); }

		public static string TextField(string text, params GUILayoutOption[] options) { return TextField(text, -1, GUI.skin.textField, options); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return TextField(text, maxLength, GUI.skin.textField, options); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return TextField(text, -1, style, options); }

		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Record(text);
			return GUI.EditText(text, maxLength);
		}

		public static string TextArea(string text, params GUILayoutOption[] options) { return TextField(text, -1, GUI.skin.textArea, options); }
		public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { return TextField(text, maxLength, GUI.skin.textArea, options); }
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return TextField(text, -1, style, options); }

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }

		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(text); }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record(text); }
		public static void EndVertical() { }

		public static void BeginArea(Rect screenRect) { GUI.BeginGroup(screenRect); }
		public static void BeginArea(Rect screenRect, string text) { GUI.BeginGroup(screenRect, new GUIContent(text), GUIStyle.none); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { GUI.BeginGroup(screenRect, style); }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { GUI.BeginGroup(screenRect, new GUIContent(text), style); }
		public static void BeginArea(Rect screenRect, Texture image, GUIStyle style) { GUI.BeginGroup(screenRect, style); }
		public static void EndArea() { GUI.EndGroup(); }

		/// <summary>
		/// As in GUI.BeginScrollView, the position is returned unchanged and nothing scrolls,
		/// unlike Unity.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, text); }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, content, GUI.skin.window); }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, text, style); }
	}
}
