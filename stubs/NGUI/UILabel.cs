// Stand-in for NGUI's UILabel (the game's modified NGUI 2.x, not available here): keeps its text, colour and line limits; there is no font and nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mMaxLineWidth;
	[SerializeField] int mMaxLineCount;

	// As in NGUI, a null text is kept as an empty one.
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public int lineWidth
	{
		get { return mMaxLineWidth; }
		set { mMaxLineWidth = value; }
	}

	// 0 means any number of lines.
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = value; }
	}
}
