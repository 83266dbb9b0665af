// Stand-in for NGUI's UIRoot (the game's modified NGUI 2.x, not available here): the height of the UI in virtual pixels, and each frame the root's scale that maps them onto a UI camera of orthographic size 1.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
		FixedSizeOnMobiles,
	}

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get
		{
			int height = Mathf.Max(2, Screen.height);
			if (scalingStyle == Scaling.FixedSize)
				return manualHeight;
			if (height < minimumHeight)
				return minimumHeight;
			if (height > maximumHeight)
				return maximumHeight;
			return height;
		}
	}

	void Update()
	{
		float size = 2f / activeHeight;
		Vector3 ls = transform.localScale;
		if (ls.x != size || ls.y != size || ls.z != size)
			transform.localScale = new Vector3(size, size, size);
	}
}
