// Stand-ins for the GlowEffect and BlurEffect image effects of Unity's Standard Assets (not
// available here): camera components keeping their settings; nothing is drawn.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
	public float glowIntensity = 1.5f;
	public int blurIterations = 3;
	public float blurSpread = 0.7f;
	public Color glowTint = new Color(1, 1, 1, 0);
	public Shader downsampleShader;
}

public class BlurEffect : MonoBehaviour
{
	public int iterations = 3;
	public float blurSpread = 0.6f;
}
