// Stand-in for NGUI's UIButton (the game's modified NGUI 2.x, not available here): tints its target widget for hover, press and disabled, is enabled while its collider is, and calls the game's onPress on each press and release while enabled.
using System;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	// The game's own additions: a click callback type, and a press callback (true on press, false on release).
	public delegate void SimpleClick();
	public delegate void PressDelegate(bool isPressed);

	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public Color disabledColor = Color.grey;
	public PressDelegate onPress;

	[NonSerialized] Color mColor = Color.white;
	[NonSerialized] bool mStarted;
	// Where isEnabled is kept when there is no collider to hold it (NGUI itself needs one).
	bool mEnabledNoCollider = true;

	public bool isEnabled
	{
		get
		{
			if (!enabled)
				return false;
			Collider col = collider;
			return col != null ? col.enabled : mEnabledNoCollider;
		}
		set
		{
			Collider col = collider;
			if ((col != null ? col.enabled : mEnabledNoCollider) == value)
				return;
			if (col != null)
				col.enabled = value;
			else
				mEnabledNoCollider = value;
			UpdateColor(value, false);
		}
	}

	void Start()
	{
		if (!mStarted)
			Init();
	}

	void Init()
	{
		mStarted = true;
		if (tweenTarget == null)
			tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null)
			mColor = w.color;
		OnEnable();
	}

	void OnEnable()
	{
		if (!mStarted)
			return;
		if (!isEnabled)
			UpdateColor(false, true);
		else if (UICamera.hoveredObject == gameObject)
			OnHover(true);
	}

	void OnDisable()
	{
		if (mStarted)
			SetColor(mColor);
	}

	void SetColor(Color c)
	{
		UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (w != null)
			w.color = c;
	}

	// Shows the normal or the disabled colour (at once: nothing is drawn, so there is no colour tween).
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		if (tweenTarget == null)
			return;
		if (!mStarted)
			Init();
		SetColor(shouldBeEnabled ? mColor : disabledColor);
	}

	void OnHover(bool isOver)
	{
		if (!isEnabled)
			return;
		if (!mStarted)
			Init();
		SetColor(isOver ? hover : mColor);
	}

	void OnPress(bool isPressed)
	{
		if (!isEnabled)
			return;
		if (!mStarted)
			Init();
		SetColor(isPressed ? pressed : UICamera.hoveredObject == gameObject ? hover : mColor);
		if (onPress != null)
			onPress(isPressed);
	}
}
