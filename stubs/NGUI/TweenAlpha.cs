// Stand-in for NGUI's TweenAlpha (the game's modified NGUI 2.x, not available here): tweens the alpha of the UIPanel on its object or, when there is none, of the first widget on it or under it.
using System;
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	[NonSerialized] UIPanel mPanel;
	[NonSerialized] UIWidget mWidget;

	void Awake()
	{
		Find();
	}

	void Find()
	{
		mPanel = GetComponent<UIPanel>();
		if (mPanel == null)
			mWidget = GetComponentInChildren<UIWidget>();
	}

	float alpha
	{
		get
		{
			if (mPanel == null && mWidget == null)
				Find();
			return mWidget != null ? mWidget.alpha : mPanel != null ? mPanel.alpha : 0f;
		}
		set
		{
			if (mPanel == null && mWidget == null)
				Find();
			if (mWidget != null)
				mWidget.alpha = value;
			else if (mPanel != null)
				mPanel.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}

	// Fades the object from its present alpha to 'alpha' over 'duration' seconds.
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.OnUpdate(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
