/// <summary>
/// How the camera fits the screen: free, or letterboxed to 4:3, 16:9 or 3:2.
/// </summary>
public enum AspectMode
{
	FREE,
	NORMAL,
	WIDE,
	THREE_TWO
}
