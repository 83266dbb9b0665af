// Stand-ins for UnityEngine's audio (Unity engine, not available outside Unity): AudioClip (a
// blank clip with a length), AudioSource (plays for the clip's length, loops, pauses, keeps its
// volume, pitch and time) and AudioListener (the master volume and pause). No sound is made.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public float length = 1f;
		public int frequency = 44100;
		public int channels = 1;

		// A clip that is still downloading (WWW.audioClip) is not ready to play until it has come.
		internal System.Func<bool> ready;

		public bool isReadyToPlay { get { return ready == null || ready(); } }
		public int samples { get { return (int)(length * frequency); } }

		internal static AudioClip Placeholder(string name)
		{
			return new AudioClip { name = name };
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour, Engine.ITick
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerPause;
		public bool ignoreListenerVolume;
		public float panLevel = 1f;
		public float pan;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float dopplerLevel = 1f;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		float position;
		bool playing;
		bool paused;

		public bool isPlaying
		{
			get { return playing && !paused; }
		}

		public float time
		{
			get { return position; }
			set { position = value; }
		}

		internal override void OnAwake()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		public void Play()
		{
			playing = clip != null;
			paused = false;
			position = 0f;
		}

		public void Play(ulong delay)
		{
			Play();
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			position = 0f;
		}

		public void Pause()
		{
			if (playing)
				paused = true;
		}

		public void UnPause()
		{
			paused = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}

		void Engine.ITick.Tick(float deltaTime)
		{
			if (!isPlaying || (AudioListener.pause && !ignoreListenerPause))
				return;
			position += deltaTime * pitch;
			if (clip == null || position < clip.length)
				return;
			if (loop && clip.length > 0f)
				position %= clip.length;
			else
				Stop();
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
