// Stand-in for UnityEngine.ParticleSystem (Unity engine, not available outside Unity): no particles
// are drawn; it keeps whether it plays and emits, its time and its settings.
namespace UnityEngine
{
	public class ParticleSystem : Component, Engine.ITick
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startLifetime = 5f;
		public Color startColor = Color.white;
		public float playbackSpeed = 1f;
		public float time;
		bool playing;
		bool paused;
		bool started;

		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing; } }
		public int particleCount { get { return isPlaying && enableEmission ? Mathf.RoundToInt(emissionRate * Mathf.Min(time, startLifetime)) : 0; } }

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			started = true;
			if (!paused)
				time = 0f;
			playing = true;
			paused = false;
			if (withChildren)
				foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>())
					if (p != this)
						p.Play(false);
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			started = true;
			playing = false;
			paused = false;
			if (withChildren)
				foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>())
					if (p != this)
						p.Stop(false);
		}

		public void Pause()
		{
			if (playing)
				paused = true;
		}

		public void Clear()
		{
			time = 0f;
		}

		/// <summary>
		/// No particles are added here, unlike Unity, which spawns count particles at once;
		/// particleCount takes no account of Emit calls.
		/// </summary>
		public void Emit(int count)
		{
		}

		public bool IsAlive()
		{
			return isPlaying;
		}

		void Engine.ITick.Tick(float deltaTime)
		{
			if (!started)
			{
				started = true;
				if (playOnAwake)
					playing = true;
			}
			if (!isPlaying)
				return;
			time += deltaTime * playbackSpeed;
			if (!loop && time >= duration)
				playing = false;
		}
	}
}
