using UnityEngine;

/// <summary>
/// A message window with buttons; a button closes the window and calls its callback. An option
/// with no text shows no button.
/// </summary>
public class Notification : GUIController.BaseWindow
{
	public class Option
	{
		public string text;
		public Callback callback;

		public Option(string text, Callback callback)
		{
			this.text = text;
			this.callback = callback;
		}
	}

	public static Option OKButton(string text)
	{
		return new Option(text, null);
	}

	public static Option CancelButton(string text)
	{
		return new Option(text, null);
	}

	protected string message;
	protected Option[] options;

	public Notification(string message, params Option[] options) : this(message, string.Empty, options)
	{
	}

	public Notification(string message, string title, params Option[] options) : base(title)
	{
		this.message = message;
		this.options = options ?? new Option[0];
	}

	protected override void DoWindow(int windowID)
	{
		GUILayout.Label(message);
		GUILayout.BeginHorizontal();
		foreach (Option option in options)
		{
			if (option != null && !string.IsNullOrEmpty(option.text) && GUILayout.Button(option.text))
			{
				GUIController.get.CloseWindow(this);
				if (option.callback != null)
				{
					option.callback();
				}
			}
		}
		GUILayout.EndHorizontal();
	}
}
