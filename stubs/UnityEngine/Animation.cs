// Stand-ins for UnityEngine's legacy animation (Unity engine, not available outside Unity):
// Animation, AnimationState, AnimationClip, AnimationEvent and their enums. Nothing is posed: an
// Animation keeps its clips' states (playing, time, speed, weight, wrap mode, layer) and advances
// them with time; Play, CrossFade, Blend and the queued forms change them as Unity's do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
		public float floatParameter;
		public int intParameter;
		public string stringParameter;
	}

	// A blank clip: a name and a length.
	public class AnimationClip : Object
	{
		public float length = 1f;
		public float frameRate = 30f;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt)
		{
			events.Add(evt);
		}
	}

	public class AnimationState
	{
		internal Animation owner;
		internal float targetWeight;
		internal float fadeSpeed;
		internal bool stopWhenFaded;
		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float time;
		public float speed = 1f;
		public float weight;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		internal readonly List<Transform> mixingTransforms = new List<Transform>();

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}

		public void AddMixingTransform(Transform mix)
		{
			AddMixingTransform(mix, true);
		}

		public void AddMixingTransform(Transform mix, bool recursive)
		{
			// Unity's binding refuses a missing transform.
			if (mix == null)
				throw new NullReferenceException("mix");
			mixingTransforms.Add(mix);
		}

		public void RemoveMixingTransform(Transform mix)
		{
			mixingTransforms.Remove(mix);
		}

		internal WrapMode EffectiveWrap
		{
			get { return wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip != null ? clip.wrapMode : WrapMode.Once; }
		}
	}

	public class Animation : Behaviour, IEnumerable, Engine.ITick
	{
		internal List<AnimationState> states = new List<AnimationState>();
		readonly List<AnimationState> queued = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public bool animatePhysics;
		public WrapMode wrapMode;
		// The names of the clips the model brings (placeholders of a second each): inspector data.
		public string[] clipNames = new string[0];

		internal override void OnAwake()
		{
			foreach (string n in clipNames)
				if (this[n] == null)
					AddClip(new AnimationClip { name = n }, n);
			if (clip != null && this[clip.name] == null)
				AddClip(clip, clip.name);
			if (playAutomatically && clip != null)
				Play(clip.name);
		}

		public AnimationState this[string name]
		{
			get { return states.FirstOrDefault(s => s.name == name); }
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		public AnimationClip GetClip(string name)
		{
			return this[name]?.clip;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			states.Add(new AnimationState { owner = this, clip = clip, name = newName, wrapMode = clip.wrapMode });
		}

		/// <summary>
		/// The frame range is ignored in this stub and the whole clip is added under the new name,
		/// unlike Unity, which makes the new clip from just those frames.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame)
		{
			AddClip(clip, newName);
		}

		public void RemoveClip(string clipName)
		{
			states.RemoveAll(s => s.name == clipName);
		}

		public void RemoveClip(AnimationClip clip)
		{
			states.RemoveAll(s => s.clip == clip);
		}

		public bool isPlaying
		{
			get { return states.Any(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		/// <summary>
		/// The mode is ignored in this stub, so PlayMode.StopAll still stops only the default
		/// clip's own layer, unlike Unity, which stops every other animation for StopAll.
		/// </summary>
		public bool Play(PlayMode mode)
		{
			return Play();
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer))
					StopState(o);
			if (!s.enabled)
				s.time = 0f;
			s.enabled = true;
			s.weight = s.targetWeight = 1f;
			s.fadeSpeed = 0f;
			s.stopWhenFaded = false;
			return true;
		}

		public void CrossFade(string animation)
		{
			CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return;
			}
			foreach (AnimationState o in states)
				if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer))
					FadeTo(o, 0f, fadeLength, true);
			if (!s.enabled)
			{
				s.time = 0f;
				s.weight = 0f;
			}
			s.enabled = true;
			FadeTo(s, 1f, fadeLength, false);
		}

		public void Blend(string animation)
		{
			Blend(animation, 1f, 0.3f);
		}

		public void Blend(string animation, float targetWeight)
		{
			Blend(animation, targetWeight, 0.3f);
		}

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = this[animation];
			if (s == null)
				return;
			if (!s.enabled)
			{
				s.enabled = true;
				s.weight = 0f;
			}
			FadeTo(s, targetWeight, fadeLength, false);
		}

		static void FadeTo(AnimationState s, float weight, float fadeLength, bool stop)
		{
			s.targetWeight = weight;
			s.stopWhenFaded = stop;
			if (fadeLength <= 0f)
			{
				s.weight = weight;
				s.fadeSpeed = 0f;
				if (stop)
					s.enabled = false;
			}
			else
				s.fadeSpeed = 1f / fadeLength;
		}

		public AnimationState PlayQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			return PlayQueued(animation, queue, PlayMode.StopSameLayer);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null)
				return null;
			if (queue == QueueMode.PlayNow || !isPlaying)
				Play(animation, mode);
			else
				queued.Add(s);
			return s;
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			return CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			return CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		/// <summary>
		/// The fade length is ignored in this stub: the queued state starts at full weight without
		/// fading, unlike Unity, which cross-fades it in over fadeLength.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode = PlayMode.StopSameLayer)
		{
			return PlayQueued(animation, queue, mode);
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
				StopState(s);
			queued.Clear();
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				StopState(s);
		}

		static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
			s.weight = 0f;
			s.fadeSpeed = 0f;
		}

		public void Rewind()
		{
			foreach (AnimationState s in states)
				s.time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.time = 0f;
		}

		public void Sample()
		{
		}

		internal override void OnCloned()
		{
			states = states.Select(s => new AnimationState { owner = this, clip = s.clip, name = s.name, wrapMode = s.wrapMode, speed = s.speed, layer = s.layer, blendMode = s.blendMode }).ToList();
		}

		// Advances the playing states: fades, time, the end of a clip that plays once (firing its
		// events and starting what was queued).
		void Engine.ITick.Tick(float deltaTime)
		{
			if (!enabled)
				return;
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled)
					continue;
				if (s.fadeSpeed > 0f)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeSpeed * deltaTime);
					if (s.weight == s.targetWeight)
					{
						s.fadeSpeed = 0f;
						if (s.stopWhenFaded)
						{
							StopState(s);
							continue;
						}
					}
				}
				float before = s.time;
				s.time += deltaTime * s.speed;
				if (s.clip != null)
					foreach (AnimationEvent e in s.clip.events)
						if (e.time > before && e.time <= s.time)
							SendMessage(e.functionName, e.stringParameter ?? (object)e.floatParameter, SendMessageOptions.DontRequireReceiver);
				WrapMode wrap = s.EffectiveWrap;
				// A PingPong state is not wrapped in this stub, so its time keeps growing past the
				// clip's length, unlike Unity, which plays it back and forth.
				if (s.length > 0f && s.time >= s.length && (wrap == WrapMode.Once || wrap == WrapMode.Default))
					StopState(s);
				else if (s.length > 0f && wrap == WrapMode.Loop)
					s.time = Mathf.Repeat(s.time, s.length);
			}
			if (queued.Count > 0 && !isPlaying)
			{
				AnimationState next = queued[0];
				queued.RemoveAt(0);
				Play(next.name);
			}
		}
	}
}
