// Stand-in for NGUI's UIImageButton (the game's modified NGUI 2.x, not available here): swaps its target sprite among the normal, hover, pressed and disabled sprites, is enabled while its collider is, calls the game's onPress once per press while enabled, and shows its state on the game's syncedButtons too.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	// The game's own additions: called when the button is pressed down, and buttons that mirror this one's state.
	public UIButton.SimpleClick onPress;
	public List<UIImageButton> syncedButtons = new List<UIImageButton>();

	// Where isEnabled is kept when there is no collider to hold it (NGUI itself needs one).
	bool mEnabledNoCollider = true;
	[NonSerialized] bool mSyncing;

	public bool isEnabled
	{
		// With no collider this returns the kept flag, true at first, where NGUI returns false.
		get
		{
			Collider col = collider;
			return col != null ? col.enabled : mEnabledNoCollider;
		}
		set
		{
			if (isEnabled == value)
				return;
			Collider col = collider;
			if (col != null)
				col.enabled = value;
			else
				mEnabledNoCollider = value;
			UpdateImage();
			ForSynced(b => b.isEnabled = value);
		}
	}

	void Awake()
	{
		if (target == null)
			target = GetComponentInChildren<UISprite>();
	}

	void OnEnable()
	{
		UpdateImage();
	}

	enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	void UpdateImage()
	{
		Show(!isEnabled ? State.Disabled : UICamera.hoveredObject == gameObject ? State.Hover : State.Normal);
	}

	// Sets this button's sprite for that state, and each synced button's sprite for the same state.
	void Show(State state)
	{
		if (target != null)
			target.spriteName = state == State.Pressed ? pressedSprite : state == State.Hover ? hoverSprite : state == State.Disabled ? disabledSprite : normalSprite;
		ForSynced(b => b.Show(state));
	}

	void ForSynced(Action<UIImageButton> action)
	{
		if (mSyncing)
			return;
		mSyncing = true;
		try
		{
			foreach (UIImageButton b in syncedButtons.ToArray())
				if (b != null && b != this)
					action(b);
		}
		finally
		{
			mSyncing = false;
		}
	}

	void OnHover(bool isOver)
	{
		if (isEnabled)
			Show(isOver ? State.Hover : State.Normal);
	}

	void OnPress(bool pressed)
	{
		if (!isEnabled)
			return;
		if (!pressed)
		{
			UpdateImage();
			return;
		}
		Show(State.Pressed);
		if (onPress != null)
			onPress();
	}
}
