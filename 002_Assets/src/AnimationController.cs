/*
 * Drives a character's legacy Animation component from a table of clip settings. Clips are added
 * to the component only when first played. On top of that it layers sounds, idle blinking, eye
 * darts and talking mouth motion. AddAnimations fills the table, and Init must follow it, because
 * Init starts the base face, blink and eye coroutines only when their clips are already in the
 * table. Play, PlayAt, Blend and BlendAt each copy a clip in through InsertAnimationFromTable,
 * record it as its layer's current clip, and start a matching sound on a per-layer audio channel.
 * Speak and the coroutines start clips only through Play and Blend.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationController : MonoBehaviour 
{	
	private AgentTemplate template = null;
	/// <summary>
	/// Settings per clip name, filled by AddAnimations; a name enters the Animation component only
	/// when InsertAnimationFromTable copies it from here.
	/// </summary>
	private Dictionary<string, AUXAnimationState> animations = new Dictionary<string, AUXAnimationState> ();
	
	/// <summary>
	/// For each layer, the instance ID of the clip most recently started on it, read by IsPlaying;
	/// the index is the state's layer, so layers must lie in 0 to 6 or the write throws.
	/// </summary>
	private int[] playing = new int[7];
	
	/// <summary>
	/// States inserted with speed 0; Update pins each of them to its last frame, and
	/// CleanUpAnimationArray drops them when their clips leave the component.
	/// </summary>
	private List<AnimationState> zeroSpeedAnimation = new List<AnimationState>();

	#region Blinking
	private const float minTimeBetweenBlink = 3.0f;
	private const float maxTimeBetweenBlink = 5.0f;
	
	private const float likelihoodForDoubleBlink = 0.2f;
	#endregion
	
	#region EyeMovement
	/// <summary>
	/// Integer seconds passed to the int overload of Random.Range, whose upper bound is exclusive,
	/// so eye moves come 2 or 3 seconds apart.
	/// </summary>
	private int minTimeBetweenEyes = 2;
	private int maxTimeBetweenEyes = 4;
	/// <summary>
	/// Index 0 to 4 of the last eye clip, advanced by DoEyeMovement.
	/// </summary>
	private int lastEyesAnimation;
	#endregion
	
	#region Talking
	private const float articulationTime = 0.08f;
	private const float timeBetweenLetters = 0.06f;
	
	/// <summary>
	/// Last mouth clip DoSpeak blended to, so that repeated letters don't restart it; cleared
	/// whenever the mouth closes.
	/// </summary>
	private string lastSoundAnimation = string.Empty;
	
	/// <summary>
	/// Run once at the end of DoSpeak and then cleared; each Speak call replaces it.
	/// </summary>
	private event Callback speakCallBack;
	#endregion

	public AnimationController()
	{
		cachedMixingTransforms = new Hashtable ();
	}
	/// <summary>
	/// Maps a mixing transform name to the Transform found, or to null when the search failed, so
	/// each name is searched and warned about only once.
	/// </summary>
	private Hashtable cachedMixingTransforms;
	
	public void Init()
	{
		Init(null);
	}
	
	/// <summary>
	/// template may be null; then PlayAnimationSound looks sounds up only by the bare state name.
	/// </summary>
	public void Init(AgentTemplate template)
	{
		this.template = template;
		animation.Stop ();

		animation.wrapMode = WrapMode.ClampForever;
		animation.playAutomatically = false;
		
		if(HasAnimation("BaseFace"))
			Play ("BaseFace");
		
		if(HasBlinkAnimations())
			StartCoroutine ("DoBlinking");
		
		if(HasEyeAnimations())
			StartCoroutine ("DoEyeMovement");
	}
	
	/// <summary>
	/// Resets every zero-speed state to normalizedTime 1 each frame, which holds it on its final
	/// frame as a static pose.
	/// </summary>
	void Update()
	{
		foreach(AnimationState state in zeroSpeedAnimation)
		{
			state.normalizedTime = 1.0f;	
		}
	}
	
	/// <summary>
	/// Stops the sound channel of every Layer value; the enum is read as int so the IDs match the
	/// ones Play builds from state.layer, such as the instance ID followed by L2.
	/// </summary>
	void OnDisable()
	{
		foreach(int layer in System.Enum.GetValues(typeof(Layer)))
		{
			AudioController.get.StopSound(GetInstanceID() + "L" + layer);	
		}
	}
	
	public AnimationState GetState(string animationName)
	{
		// The component's indexer gives null for an unknown name, so callers still receive null
		// after the warning.
		if(animation[animationName] == null)
		{
			Debug.LogWarning("Animation " + animationName + " not found");
		}
		
		return animation[animationName];
	}
	
	public void Play (string animationName)
	{
		Play (animationName, PlayMode.StopSameLayer, false);
	}
	
	public void Play(string animationName, bool loopAnimation)
	{
		Play (animationName, PlayMode.StopSameLayer, loopAnimation);
	}

	/// <summary>
	/// Core of Play and PlayAt. A looping clip that is already running is replayed without
	/// restarting its sound; any other case restarts the sound and syncs it to the animation time.
	/// </summary>
	private void Play(string animationName, PlayMode animationMode, bool loopAnimation)
	{
		if (animation)
		{
			// False only when this clip is its layer's current, enabled, looping state; then the
			// running sound is left untouched.
			bool distinctPlay = !(IsPlaying(animationName) && animation[animationName].wrapMode == WrapMode.Loop);

			InsertAnimationFromTable(animationName);

			AnimationState newState = animation[animationName];

			if (newState == null)
			{
				Debug.LogError (string.Format ("AnimationController does not contain an animation named {0}", animationName), this);
				return;
			}
			
			animation.clip = GetClip(animationName);
			// Passing false restores the table's wrap mode, undoing a loop set by an earlier call.
			newState.wrapMode = loopAnimation ? WrapMode.Loop : animations [animationName].wrapMode;
			if(newState.wrapMode != WrapMode.Loop)
				animation.Rewind(animationName);
			playing[newState.layer] = newState.clip.GetInstanceID();
			animation.Play (animationName, animationMode);
			
			if(distinctPlay)
			{
				PlayAnimationSound(newState);
				// Divides clip time by speed to get playback seconds: at time 1.0 and speed 2 the
				// sound is set to 0.5 seconds.
				AudioController.get.SetSoundTime(GetInstanceID() + "L" + newState.layer, newState.time / newState.speed);
			}
		}
		else
		{
			Debug.LogError (string.Format ("GameObject {0} does not have an animation component attached", new object[]{ this.gameObject.name }), this);
		}
	}
	
	public void PlayAt (string animationName, bool loopAnimation, float position)
	{
		if (animation)
		{
			Play(animationName, PlayMode.StopSameLayer, loopAnimation);
			AnimationState animation = this.animation[animationName];
			if(animation != null)
			{
				// Repeat wraps position into 0 to 1, so 1.25 becomes 0.25 and -0.25 becomes 0.75;
				// the sound is then resynced to that point.
				animation.normalizedTime = Mathf.Repeat(position, 1);
				AudioController.get.SetSoundTime(GetInstanceID() + "L" + animation.layer, animation.time / animation.speed);
			}
		}
		else
		{
			Debug.LogError (string.Format ("GameObject {0} does not have an animation component attached", new object[]{ this.gameObject.name }), this);
		}
	}
	
	public void Blend(string animationName, float blendTime)
	{
		Blend(animationName, blendTime, false);
	}
	
	/// <summary>
	/// Cross-fades into a clip. When a non-looping clip is requested while it still plays, a second
	/// state named with _COPY is used, so the fade runs from the old instance to a fresh one
	/// instead of onto itself.
	/// </summary>
	public void Blend(string animationName, float blendTime, bool loopAnimation)
	{
		if (animation)
		{
			// The sound is left alone only when the looping clip is already running and its _COPY
			// is not.
			bool distinctPlay = !IsPlaying(animationName) || 
							    animation[animationName].wrapMode != WrapMode.Loop || 
							    (IsPlaying(animationName + "_COPY") && animation[animationName].wrapMode == WrapMode.Loop);
			bool duplicatePlay = IsPlaying(animationName) && !(animation[animationName].wrapMode == WrapMode.Loop);
			
			string animationAppendix = duplicatePlay ? "_COPY" : string.Empty;

			InsertAnimationFromTable(animationName, duplicatePlay);
			AnimationState newState = animation[animationName + animationAppendix];
			
			if (newState == null)
			{
				Debug.LogError (string.Format ("AnimationController does not contain an animation named {0}", animationName + animationAppendix), this);
				return;
			}
			
			// The component's clip is set to the base table clip even when the _COPY state is the
			// one started.
			animation.clip = GetClip(animationName);
			newState.wrapMode = loopAnimation ? WrapMode.Loop : animations [animationName].wrapMode;
			if(newState.wrapMode != WrapMode.Loop)
				animation.Rewind(animationName + animationAppendix);
			playing[newState.layer] = newState.clip.GetInstanceID();
			animation.CrossFade(animationName + animationAppendix, blendTime);
			
			if(distinctPlay)
			{
				PlayAnimationSound(newState);
				AudioController.get.SetSoundTime(GetInstanceID() + "L" + newState.layer, newState.time / newState.speed);
			}
		}
		else
		{
			Debug.LogWarning (string.Format ("GameObject {0} does not have an animation component attached", new object[]{ this.gameObject.name }), this);
		}
	}
	
	/// <summary>
	/// Repeats Blend's _COPY decision before calling it, so the state positioned afterwards is the
	/// same one Blend started.
	/// </summary>
	public void BlendAt(string animationName, float blendTime, bool loopAnimation, float position)
	{
		if (animation)
		{
			bool duplicatePlay = IsPlaying(animationName) && !(this.animation[animationName].wrapMode == WrapMode.Loop);
			string animationAppendix = duplicatePlay ? "_COPY" : string.Empty;
			
			Blend(animationName, blendTime, loopAnimation);
			
			AnimationState animation = this.animation[animationName + animationAppendix];
			if(animation != null)
			{
				animation.normalizedTime = Mathf.Repeat(position, 1);
				AudioController.get.SetSoundTime(GetInstanceID() + "L" + animation.layer, animation.time / animation.speed);
			}
		}
		else
		{
			Debug.LogError (string.Format ("GameObject {0} does not have an animation component attached", new object[]{ this.gameObject.name }), this);
		}
	}
	
	public void Stop()
	{
		if (animation)
		{
			animation.Stop ();
		}
		else
		{
			Debug.LogWarning (string.Format ("GameObject {0} does not have an animation component attached", new object[]{ this.gameObject.name }), this);
		}
	}

	/// <summary>
	/// Requires the state to exist, be enabled, and have its clip recorded as its layer's current
	/// clip. A _COPY state shares its clip, so starting either one marks both as current.
	/// </summary>
	public bool IsPlaying(string animationName)
	{
		AnimationState state = animation [animationName];
		
		return state != null && 
			   playing[state.layer] == state.clip.GetInstanceID() && 
			   state.enabled;
	}
	
	/// <summary>
	/// Plays the first sound found for the state, trying templateID@name, then rigID@name, then the
	/// bare name, and skipping the template ids when template is null. The layer's channel is
	/// stopped first, so a state without a sound still silences the previous one.
	/// </summary>
	protected void PlayAnimationSound(AnimationState state)
	{
		AudioController.get.StopSound(GetInstanceID() + "L" + state.layer);
		
		string sound = string.Empty;

		if(template != null && AssetController.get.HasAudioClip(template.templateID + "@" + state.name))
			sound = template.templateID + "@" + state.name;
		else if(template != null && AssetController.get.HasAudioClip(template.rigID + "@" + state.name))
			sound = template.rigID + "@" + state.name;
		else if(AssetController.get.HasAudioClip(state.name))
			sound = state.name;
		
		if (sound != string.Empty)
		{
			AudioController.get.PlaySound(GetInstanceID() + "L" + state.layer, 
											   sound, 
											   AudioController.Loop(state.wrapMode == WrapMode.Loop),
											   AudioController.Pauseable(true));
		}
	}
	
	#region Animation Structure Interface
	private void InsertAnimationFromTable(string animationName)
	{
		InsertAnimationFromTable(animationName, false);
	}
	
	/// <summary>
	/// Copies a table entry into the component unless a state with that name, or with its _COPY
	/// name, is already there. Table keys come from clip names in AddAnimations, so state.clip.name
	/// matches animationName here.
	/// </summary>
	private void InsertAnimationFromTable(string animationName, bool copy)
	{
		if(animation[animationName + (copy ? "_COPY" : string.Empty)] == null)
		{
			if(animations.ContainsKey(animationName))
			{
				// AnimationArray can not handle more than 32 animation in one gameobject at once
				if(animation.GetClipCount() >= 32)
				{
					// Frees room by removing disabled states before the new clip is added.
					CleanUpAnimationArray();
				}
				
				AUXAnimationState state = animations[animationName];
				animation.AddClip (state.clip, state.clip.name + (copy ? "_COPY" : string.Empty));
				AnimationState newState = animation [state.clip.name + (copy ? "_COPY" : string.Empty)];
				newState.layer = state.layer;
				newState.speed = state.speed;
				// Start position copied from the table; Update still holds zero-speed states at 1
				// regardless.
				newState.normalizedTime = state.normalizedTime;
				newState.blendMode = state.blendMode;
				newState.wrapMode = state.wrapMode;
				
				if(newState.speed == 0.0f)
				{
					zeroSpeedAnimation.Add(newState);	
				}
				
				foreach(Transform t in state.mixingTransforms)
				{
					newState.AddMixingTransform(t);	
				}
			}
			else
			{
				Debug.LogError (string.Format ("GameObject {0} does not contain a animation named {1}", new object[]{this.gameObject.name, animationName}), this);
			}
		}
	}
	#endregion
	
	#region Blinking
	/// <summary>
	/// Waits 3 to 5 seconds, blinks for one clip length and, with 20 percent odds, blinks again; it
	/// loops until StopCoroutine ends it.
	/// </summary>
	private IEnumerator DoBlinking()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(minTimeBetweenBlink, maxTimeBetweenBlink));
			Play ("Blink");
			yield return new WaitForSeconds(animation["Blink"].clip.length);

			if(Random.value < likelihoodForDoubleBlink)
			{
				Play ("Blink");
				yield return new WaitForSeconds(animation["Blink"].clip.length);
			}
		}
	}
	
	/// <summary>
	/// As an iterator, this body runs only when started through StartCoroutine; it then stops the
	/// blink loop and plays one last blink.
	/// </summary>
	public IEnumerator StopBlinking()
	{
		StopCoroutine("DoBlinking");
		Play("Blink");
		yield return new WaitForSeconds(animation["Blink"].clip.length);
	}
	#endregion
	
	#region EyeMovement
	private IEnumerator DoEyeMovement()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(minTimeBetweenEyes, maxTimeBetweenEyes));
			
			string eyesAnimation = string.Empty;
			
			// Adding 1 to 4 modulo 5 never lands on the previous index: from 3, adding 4 gives 7 %
			// 5 = 2.
			lastEyesAnimation = (lastEyesAnimation + Random.Range (1, 5)) % 5;
			switch(lastEyesAnimation)
			{
			case 0:
				eyesAnimation = "LookDown";	
				break;
			case 1:
				eyesAnimation = "LookUp";	
				break;
			case 2:
				eyesAnimation = "LookSmallDart1";	
				break;
			case 3:
				eyesAnimation = "LookSmallDart2";	
				break;
			case 4:
				eyesAnimation = "LookSmallDart3";	
				break;
			default:
				break;
			}
			
			Play(eyesAnimation);
			yield return new WaitForSeconds(animation[eyesAnimation].clip.length);
		}
	}
	#endregion
	
	#region Talking
	public void Speak(string dialog)
	{
		Speak(dialog, null);
	}
	
	/// <summary>
	/// Does nothing when Closed or Mouth is missing. Otherwise any running DoSpeak is cut off and
	/// restarted with the new text, and the callback is replaced.
	/// </summary>
	public void Speak(string dialog, Callback callBack)
	{
		if(HasSoundAnimations())
		{
			StopCoroutine("DoSpeak");
			StartCoroutine("DoSpeak", dialog);
			speakCallBack = callBack;
		}
	}
	
	/// <summary>
	/// Closes the mouth without calling the stored callback.
	/// </summary>
	public void StopSpeaking()
	{
		if(HasSoundAnimations())
		{
			StopCoroutine("DoSpeak");
			Blend ("Closed", articulationTime);
			lastSoundAnimation = string.Empty;
		}
	}
	
	/// <summary>
	/// Every 0.06 seconds, takes the next character and cross-fades over 0.08 seconds to its mouth
	/// clip. It skips a clip equal to the last one chosen or already running on the mouth layer. A
	/// 10-character line takes about 0.6 seconds before the mouth closes and the callback runs.
	/// </summary>
	private IEnumerator DoSpeak(string dialog)
	{
		while(dialog.Length > 0)
		{
			string soundAnimation = GetSoundAnimation(dialog[0]);

			if(soundAnimation != string.Empty && 
				lastSoundAnimation != soundAnimation &&
				GetRunningAnimation(Layer.MOUTH) != soundAnimation)
			{
				Blend(soundAnimation, articulationTime);
				lastSoundAnimation = soundAnimation;
			}
			
			dialog = dialog.Remove(0, 1);
			yield return new WaitForSeconds(timeBetweenLetters);
		}
		Blend ("Closed", articulationTime);
		lastSoundAnimation = string.Empty;
		
		if(speakCallBack != null)
		{
			speakCallBack();
			speakCallBack = null;
		}
	}
	
	/// <summary>
	/// Ignores which letter it is given and picks Closed or Mouth with equal odds.
	/// </summary>
	private string GetSoundAnimation(char letter)
	{
		char c = char.ToLower(letter);
		return 
			Random.value < 0.5f ? "Closed" : "Mouth"; 
	}
	#endregion
	
	#region Interface
	/// <summary>
	/// Length of the clip last assigned by Play or Blend.
	/// </summary>
	public float currentLength
	{
		get { return animation.clip.length; }
	}
	
	/// <summary>
	/// Table length scaled by speed: a 2-second clip at speed 0.5 gives 4 seconds. Unknown names
	/// give 0, and a speed of 0 gives infinity for a positive length.
	/// </summary>
	public float GetAnimationLength(string animationName)
	{
		float length = 0f;
		AUXAnimationState state = animations.ContainsKey(animationName) ? animations[animationName] : null;
		
		if(state != null)
		{
			length = state.clip.length / state.speed;
		}
		
		return length;
	}
	
	/// <summary>
	/// Returns the clip name of the first enabled state on the layer, so a _COPY state reports its
	/// base name; returns empty when no state there is enabled.
	/// </summary>
	public string GetRunningAnimation(Layer layer)
	{
		foreach(AnimationState state in animation)
		{
			if(state.layer == (int) layer && state.enabled)
			{
				return state.clip.name;
			}
		}
		
		return string.Empty;
	}
	
	public bool HasAnimation(string clipName)
	{
		return animations.ContainsKey(clipName);
	}
	
	public bool HasBlinkAnimations()
	{
		return HasAnimation ("Blink");
	}
	
	public bool HasEyeAnimations()
	{
		return HasAnimation ("LookDown") && 
			HasAnimation ("LookUp") && 
			HasAnimation ("LookSmallDart1") && 
			HasAnimation ("LookSmallDart2") && 
			HasAnimation ("LookSmallDart3");
	}
	
	public bool HasSoundAnimations()
	{
		return HasAnimation ("Closed") && HasAnimation ("Mouth");
	}
	
	public AnimationClip GetClip (string clipName)
	{
		if (animations.ContainsKey (clipName))
		{
			return animations [clipName].clip;
		}
		else
		{
			Debug.LogError (string.Format ("AnimationController on {0} does not contain a clip name {1}", new object[]{ this.gameObject.name, clipName}), this);
			return null;
		}
	}
	#endregion
	
	/// <summary>
	/// Resolves the collection's mixing transform names under this object and drops blank or
	/// unfound ones. It then adds every non-null clip not yet in the table, all sharing the
	/// collection's wrap mode, speed, start time, layer, blend mode and transforms. A name already
	/// in the table keeps its first settings.
	/// </summary>
	public void AddAnimations (AnimationCollection c)
	{
		Transform[] transforms = new Transform[c.mixingTransforms.Length];
		for (int i = 0; i < c.mixingTransforms.Length; i++)
		{
			string s = c.mixingTransforms [i];
			// Names made only of spaces are never searched or cached; the Hashtable indexer then
			// gives null for them, and the filter below removes it.
			if (!cachedMixingTransforms.ContainsKey (s) && s.Replace (" ", string.Empty) != string.Empty)
			{
				Transform t = Utilities.FindTransformByName (transform, s);
				cachedMixingTransforms [s] = t;

				if (cachedMixingTransforms [s] == null)
				{
					Debug.LogWarning (string.Format ("Could not find transform named: {0} in hierachy", new object[]{ s}), this);
				}
			}
			transforms [i] = cachedMixingTransforms [s] as Transform;
		}
		transforms = System.Array.FindAll (transforms, t => t != null);
		
		foreach (AnimationClip anim in c.animations)
		{
			if (anim != null && !HasAnimation (anim.name))
			{
				animations.Add (anim.name, 
								new AUXAnimationState(c.wrapMode, 
													  c.speed, 
													  c.normalizedTime, 
													  (int) c.layer, 
													  anim, 
													  c.blendMode,
													  transforms));	
			}
		}
	}
	
	/// <summary>
	/// Collects, then removes, every disabled state except the first one enumerated, which the flag
	/// spares. Removal waits until enumeration ends so the component's collection is not changed
	/// mid-loop.
	/// </summary>
	private void CleanUpAnimationArray()
	{
		List<AnimationState> removeList = new List<AnimationState>();
		
		bool animationNotCovered = true;
		
		foreach(AnimationState state in animation)
		{
			if(!state.enabled && !animationNotCovered)
			{
				removeList.Add(state);
			}
			animationNotCovered = false;
		}
		
		foreach(AnimationState state in removeList)
		{
			animation.RemoveClip(state.clip);
			
			if(state.speed == 0.0f)
			{
				zeroSpeedAnimation.Remove(state);
			}
		}
	}
	
	#region Debug Methods
	/// <summary>
	/// ContextMenu exposes this in the component's inspector menu; it logs only enabled states.
	/// </summary>
	[ContextMenu ("Print Running Animations")]
	public void PrintRunningAnimation()
	{
		string dump = "Animations playing \n";
		foreach(AnimationState state in animation)
		{
			if(state.enabled)
			{
				dump += string.Format ("{0} [{5}] wrapMode is {1}, layer is {2}, blendMode is {3}, weight is {4}, normalizedTime is {6}, , speed is {7}\n", (state.name + ":").PadRight(25), state.wrapMode, state.layer, state.blendMode, state.weight, state.enabled ? "Running" : "Stopped", state.normalizedTime, state.speed);
			}
		}
		
		Debug.Log (dump);
	}
	
	/// <summary>
	/// Logs every state in the component, enabled or not.
	/// </summary>
	[ContextMenu ("Print Animation Array")]
	private void PrintAnimationArray()
	{
		string dump = "Animations in animation array \n";
		foreach(AnimationState state in animation)
		{
			dump += string.Format ("{0} [{5}] wrapMode is {1}, layer is {2}, blendMode is {3}, weight is {4}, normalizedTime is {6}, , speed is {7}\n", (state.name + ":").PadRight(25), state.wrapMode, state.layer, state.blendMode, state.weight, state.enabled ? "Running" : "Stopped", state.normalizedTime, state.speed);
		}
		
		Debug.Log (dump);
	}

	[ContextMenu ("Print Animation Table")]
	public void PrintAnimationTable()
	{
		string dump = "Animations in animation table \n";
		foreach(KeyValuePair<string, AUXAnimationState> state in animations)
		{
			dump += (state.Key + ":").PadRight(35) + state.Value + "\n";
		}
		
		Debug.Log (dump);
	}
	#endregion
	
	/// <summary>
	/// Logs both the component's states and the settings table.
	/// </summary>
	private void FullAnimationDebug()
	{
		PrintAnimationArray();
		PrintAnimationTable();
	}
}

/// <summary>
/// Plain settings record for one table entry, copied onto a component state when the clip is
/// inserted.
/// </summary>
public class AUXAnimationState
{
    public WrapMode wrapMode;
    public float speed;
    public float normalizedTime;
    public int layer;
    public AnimationClip clip;
    public AnimationBlendMode blendMode;
	public Transform[] mixingTransforms;

    /// <summary>
    /// Leaves mixingTransforms empty, so InsertAnimationFromTable adds none for this entry.
    /// </summary>
    public AUXAnimationState(WrapMode wrapMode, float speed, float normalizedTime, int layer, AnimationClip clip, AnimationBlendMode blendMode)
		: this(wrapMode, speed, normalizedTime, layer, clip, blendMode, new Transform[]{})
	{
	}
	
	public AUXAnimationState(WrapMode wrapMode, float speed, float normalizedTime, int layer, AnimationClip clip, AnimationBlendMode blendMode, Transform[] mixingTransforms)
    {
        this.wrapMode = wrapMode;
        this.speed = speed;
        this.normalizedTime = normalizedTime;
        this.layer = layer;
        this.clip = clip;
        this.blendMode = blendMode;
		this.mixingTransforms = mixingTransforms;
    }
	
	public override string ToString ()
	{
		string s = string.Empty;
		
		s += string.Format ("wrapMode: {0}, speed: {1}, normalizedTime: {2}, layer: {3}, clip: {4}, blendMode: {5}", this.wrapMode, this.speed, this.normalizedTime, this.layer, clip != null ? clip.name : "null", this.blendMode);
		s += " mixingTransforms: [ ";
		foreach(Transform t in this.mixingTransforms)
		{
			s += t.name + " ";
		}
		s += "]";
		
		return s;
	}
}
