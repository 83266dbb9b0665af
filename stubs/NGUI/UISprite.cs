// Stand-in for NGUI's UISprite (the game's modified NGUI 2.x, not available here): keeps the name of its sprite, its fill amount and colour; there is no atlas and nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = string.IsNullOrEmpty(value) ? "" : value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
