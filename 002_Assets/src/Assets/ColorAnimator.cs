/*
 * Animates the color of the target's mesh materials, or of this object's light when isUnityLight
 * is set, through the colors array, forever. Start caches the target's materials and starts Run,
 * which waits a randomized pause, then plays a randomized number of effects, each blended by
 * LerpColor over a randomized time. The mode picks each next color index; in FROM_FIRST every
 * effect fades out to the chosen color, holds, and fades back.
 */
#pragma warning disable 0219
#pragma warning disable 0168
#pragma warning disable 0414

using UnityEngine;
using System.Collections;

public class ColorAnimator : MonoBehaviour 
{
	public enum SelectionMode { FROM_FIRST, RANDOM, SEQUENCE }

	public Transform target;
	public Color[] colors = new Color[0];
	public bool isUnityLight;

	public string shaderColorName = "_Color";

	public float timeBetweenSequences = 5f;

	public int numberOfEffects = 3;
	public float timeBetweenEffects = 3f;

	public float lerpTime = 1f;
	public float holdTime = 0.1f;

	public float randomSequenceTimeModifier;
	public int randomEffectsNumberModifier;
	public float randomEffectsTimeModifier;
	public float randomLerpModifier;
	public float randomHoldTimeModifier = 0.01f;

	public SelectionMode mode;

	private Material[] cachedMaterials;
	private Transform t_target;

	void Start () 
	{
		if(target)
		{
			t_target = target.transform;
			MeshRenderer t_meshRenderer = t_target.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
			if(t_meshRenderer)
			{
				// Reading materials gives this renderer its own material copies, so the
				// sharedMaterials cached next hold those copies and color changes stay on this
				// renderer.
				t_meshRenderer.materials = t_meshRenderer.materials;
				cachedMaterials = t_meshRenderer.sharedMaterials;
			}
			else
			{
				Debug.LogError("No MeshRenderer attached", this);
			}
		}
		else
		{
			Debug.LogError("No target attached", this);
		}
		StartCoroutine(Run());
		return;
	}

	IEnumerator Run()
	{
		int t_colorIndex = 0;
		int t_previousColorIndex = 0;

		while(true)
		{
			yield return new WaitForSeconds(GetRandomValue(timeBetweenSequences, randomSequenceTimeModifier));

			// The count is kept at least 1; with numberOfEffects 3 and modifier 1 the integer
			// Range yields -1 to 1, giving 2 to 4 effects.
			int t_nrOfEffects = (int) Mathf.Clamp(numberOfEffects + Random.Range(-randomEffectsNumberModifier, randomEffectsNumberModifier + 1), 1, Mathf.Infinity);
			int t_currentEffect = 1;

			while(t_currentEffect <= t_nrOfEffects)
			{
				t_previousColorIndex = t_colorIndex;
				
				switch(mode)
				{
					case SelectionMode.FROM_FIRST:
						// Index 0 is never chosen, and since the index is restored afterwards,
						// each FROM_FIRST effect starts from colors[0].
						t_colorIndex = Random.Range(1, colors.Length);
						break;
					
					case SelectionMode.RANDOM:
						// The offset of 1 to Length-1 wraps around, so the color always changes;
						// with 4 colors, index 3 plus offset 2 gives 1.
						t_colorIndex = (int) Mathf.Repeat(t_previousColorIndex + Random.Range(1, colors.Length), colors.Length);
						break;
						
					case SelectionMode.SEQUENCE:
						t_colorIndex = (int) Mathf.Repeat(t_previousColorIndex + 1, colors.Length);
						break;
				}
				
				float t_lerp = GetRandomValue(lerpTime, randomLerpModifier);

				yield return StartCoroutine(LerpColor(colors[t_previousColorIndex], colors[t_colorIndex], t_lerp));

				switch(mode)
				{
					case SelectionMode.FROM_FIRST:
						yield return new WaitForSeconds(holdTime);
						yield return StartCoroutine(LerpColor(colors[t_colorIndex], colors[t_previousColorIndex], t_lerp));
						t_colorIndex = t_previousColorIndex;
						break;

					case SelectionMode.RANDOM:
						break;

					case SelectionMode.SEQUENCE:
						break;
				}
				
				if(t_currentEffect < t_nrOfEffects)
				{
					yield return new WaitForSeconds(GetRandomValue(timeBetweenEffects, randomEffectsTimeModifier));
				}
				
				t_currentEffect++;
			}
		}
	}

	IEnumerator LerpColor(Color from, Color to, float time)
	{
		float t_startTime = Time.time;
		float t_lerp = 0;

		while(t_lerp < 1)
		{
			// A zero or negative time jumps straight to the end color, avoiding a division by
			// zero; alpha is always written as 1.
			t_lerp = (time > 0f) ? Mathf.Clamp01((Time.time - t_startTime) / time) : 1f;

			Color t_color = new Color(Mathf.Clamp01(Mathf.Lerp(from.r, to.r, t_lerp)), Mathf.Clamp01(Mathf.Lerp(from.g, to.g, t_lerp)), Mathf.Clamp01(Mathf.Lerp(from.b, to.b, t_lerp)), 1);

			if(!isUnityLight)
			{
				foreach(Material t_material in cachedMaterials)
				{
					t_material.SetColor(shaderColorName, t_color);
				}
			}
			else
			{
				light.color = t_color;
			}
			
			yield return 0;
		}
	}

	void OnValidate()
	{
		// Fewer than two colors is replaced by a two-entry array, so Random.Range(1, Length) in
		// Run has a valid index.
		if(colors.Length < 2)
		{
			colors = new Color[2];
		}
	}

	private float GetRandomValue(float value, float randomValue)
	{
		// Float range is symmetric around value and clamped at 0; 5 with modifier 1 gives 4 to 6.
		return Mathf.Clamp(value + Random.Range(-randomValue, randomValue), 0f, Mathf.Infinity);
	}
}
