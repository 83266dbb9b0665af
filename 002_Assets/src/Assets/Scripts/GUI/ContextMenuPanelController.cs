using UnityEngine;

/// <summary>
/// The context menu (interaction wheel) shown when clicking something in the world: a button for each option
/// of the ContextMenuConfig (grab, talk, anachronism, look at), at the clicked screen position.
/// The buttons are set in the inspector or found as the children BtnGrab, BtnTalk, BtnAnachronism and BtnLookAt.
/// </summary>
public class ContextMenuPanelController : MonoBehaviour
{
	public UIButton grabButton;
	public UIButton talkButton;
	public UIButton anachronismButton;
	public UIButton lookAtButton;

	private UIPanel _panel;

	public UIPanel panel
	{
		get
		{
			if (_panel == null)
				_panel = GetComponent<UIPanel>();
			return _panel;
		}
	}

	void Awake()
	{
		if (grabButton == null)
			grabButton = FindButton("BtnGrab");
		if (talkButton == null)
			talkButton = FindButton("BtnTalk");
		if (anachronismButton == null)
			anachronismButton = FindButton("BtnAnachronism");
		if (lookAtButton == null)
			lookAtButton = FindButton("BtnLookAt");

		Hide(true);
	}

	UIButton FindButton(string childName)
	{
		Transform child = transform.FindChild(childName);
		return child != null ? child.GetComponent<UIButton>() : null;
	}

	/// <summary>
	/// Shows the buttons the config asks for, wired to its callbacks, and fades the panel in at its screen position.
	/// </summary>
	public void Show(ContextMenuConfig config)
	{
		gameObject.SetActive(true);

		SetupButton(grabButton, config.grab, config.onGrab);
		SetupButton(talkButton, config.talk, config.onTalk);
		SetupButton(anachronismButton, config.anachronism, config.onAnachronism);
		SetupButton(lookAtButton, config.lookAt, config.onLookAt);

		// No position (zero) keeps the panel where it is
		if (config.screenPosition != Vector2.zero && HUDController.singleton != null)
		{
			Vector2 size = HUDController.singleton.activeSize;
			transform.localPosition = new Vector3(
				(config.screenPosition.x / Screen.width - 0.5f) * size.x,
				(config.screenPosition.y / Screen.height - 0.5f) * size.y,
				transform.localPosition.z);
		}

		panel.enabled = true;
		TweenAlpha.Begin(gameObject, 0.2f, 1f);
	}

	void SetupButton(UIButton button, bool show, UIButton.SimpleClick onClick)
	{
		if (button == null)
			return;

		button.gameObject.SetActive(show);
		button.isEnabled = show;
		button.onPress = delegate(bool pressed)
		{
			if (pressed && onClick != null)
				onClick();
		};
	}

	/// <summary>
	/// Hides the panel: at once, or fading out (its buttons stop reacting straight away).
	/// </summary>
	public void Hide(bool immediate)
	{
		foreach (UIButton button in new UIButton[] { grabButton, talkButton, anachronismButton, lookAtButton })
		{
			if (button != null)
			{
				button.isEnabled = false;
				button.onPress = null;
			}
		}

		if (immediate)
		{
			TweenAlpha.Begin(gameObject, 0f, 0f);
			panel.enabled = false;
		}
		else
		{
			TweenAlpha.Begin(gameObject, 0.1f, 0f).onFinished = delegate(UITweener tween)
			{
				panel.enabled = false;
			};
		}
	}
}
