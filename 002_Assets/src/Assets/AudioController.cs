#pragma warning disable 0414
#pragma warning disable 0219

using UnityEngine;
using System.Collections.Generic;
using System.Collections;

//------------------------------
//		Audio Controller
//------------------------------

// Hack class for storing information of infinite looping sounds and the like.
public class AudioController : MonoBehaviour, IStorable				// Class declaration, inherits from MonoBehaviour
{
	//--------------------------------
	//	INNER CLASSES
	//--------------------------------

	protected class SourceInfo
	{
		public string ID = string.Empty;
		public AudioSource source = null;
		public bool global = false;
		public float volume = 1.0f;
		public bool loop = false;
		public bool pauseable = false;
	}

	//--------------------------------
	//	OPTIONS CLASS
	//--------------------------------

	public class Option
	{
		public enum Type
		{
			NONE,
			PAUSE,
			LOOP,
			VOLUME,
		}
		
		public Type type = Type.NONE;
		public string sValue = string.Empty;
		public float fValue = 1.0f;
		public bool bValue = false;
		public Callback callBack = null;

		public Option(Type type)
		{
			this.type = type;
		}
	}
	
	//--------------------------------
	//	VARIABLES
	//--------------------------------

	public Transform _listener = null;
	public Dictionary<SoundEffect, string[]> guiClips = new Dictionary<SoundEffect, string[]>();

	private List<SoundClip> sounds = new List<SoundClip>();

	private float _masterVolume = 0f;
	private float _environmentalVolume = 1.0f;
	
	private bool registered = false;
	
	protected List<SourceInfo> autonomousSources = new List<SourceInfo>();

	private static AudioController instance = null;

	//--------------------------------
	//	PROPERTIES
	//--------------------------------
	
	public Transform listener 
	{
		get
		{
			if (_listener == null && CameraController.get)
			{
				listener = CameraController.get.transform;
			}

			return _listener;
		}
		protected set
		{
			_listener = value;
		}
	}
	
	/// <summary>
	/// Returns true if AudioController instance is active and exists
	/// </summary>
	/// <value>
	/// Gets instance if instance exists
	/// </value>
	public static AudioController get 
	{
		get
		{
			if(instance == null && !MainController.isApplicationQuitting)
			{				
				instance = Instantiate(Resources.Load("Standard/Instantiated/" + typeof(AudioController).Name, typeof(AudioController))) as AudioController;
				instance.Init();
				DontDestroyOnLoad(instance);
			}

			return instance;
		}
	}

	private void Init()
	{
		if(Application.isEditor)
		{
			for(int i = 0; i < System.Enum.GetValues(typeof(SoundEffect)).Length; i++)
			{
				SoundEffect soundEffect = (SoundEffect) i;

				if(guiClips.ContainsKey(soundEffect))
				{
					string[] clipNames = guiClips[soundEffect];

					foreach(string clipName in clipNames)
					{
						if(AssetController.get.GetAudioClipByName(clipName) == null)
						{
							Debug.LogWarning("Sound effect " + soundEffect + ": Sound clip is missing \"" + clipName + "\"");
						}
					}
				}
				else
				{
					guiClips[soundEffect] = new string[0];
				}
			}
		}
	}

	private void Awake()
	{
		masterVolume = 1f;
	}
	
	/// <summary>
	/// Gets or sets master volume for the game.
	/// </summary>
	/// <value>
	/// Float value 0 - 1
	/// </value>
	public float masterVolume
	{
		get
		{
			return _masterVolume;
		}
		
		set
		{
			_masterVolume = Mathf.Clamp01(value);
			AudioListener.volume = _masterVolume;
		}
	}
	
	/// <summary>
	/// Gets or sets environmental audio volume.
	/// </summary>
	/// <value>
	/// Float value 0 - 1
	/// </value>
	public float environmentalVolume
	{
		get
		{
			return _environmentalVolume;
		}
		
		set
		{
			_environmentalVolume = Mathf.Clamp01(value);
		}
	}
	
	public Vector2 listenerPosition 
	{
		get
		{
			if(listener != null)
			{
				return _listener.position.Vector3ToVector2();
			}
			
			if(CameraController.get)
			{
				return CameraController.get.position.Vector3ToVector2();
			}

			return Vector2.zero;
		}
	}

	//--------------------------------
	//	PUBLIC FUNCTIONS
	//--------------------------------

	protected virtual void OnEnable()
	{
		if(MainController.exist && registered == false)
		{
			MainController.get.pauseEvent += new Callback(OnPause);
			MainController.get.unpauseEvent += new Callback(OnUnpause);
			
			registered = true;
		}
	}
	
	protected virtual void OnDisable()
	{
		if(MainController.exist)
		{
			MainController.get.pauseEvent -= new Callback(OnPause);
			MainController.get.unpauseEvent -= new Callback(OnUnpause);
			
			registered = false;
		}
	}
	
	public AudioSource AddAudio(SoundClip soundClip, GameObject gameObject)
	{
		GameObject go = new GameObject("SoundClip");
		go.transform.parent = gameObject.transform;
		go.transform.position = gameObject.transform.position;
		
		AudioSource source = go.AddComponent(typeof(AudioSource)) as AudioSource;
		source.playOnAwake = false;

		if(soundClip.clipName != string.Empty)
		{
			source.clip = AssetController.get.GetAudioClipByName(soundClip.clipName);
		}

		return source;
	}

	public void Play(SoundEffect sound)
	{
		if(guiClips.ContainsKey(sound))
		{
			Play(guiClips[sound]);
		}
	}

	public void Play(string[] clipNames)
	{
		if (clipNames != null && clipNames.Length > 0)
		{
			Play(clipNames[UnityEngine.Random.Range(0, clipNames.Length)]);
		}
		else
		{
			Debug.LogWarning("Unable to play a random sound clip when the array of clip names is " + (clipNames == null?"null":"empty"));
		}
	}
	
	public void Play(string clipName)
	{
		SoundClip soundClip = null;
		
		for (int i = 0; soundClip == null && i < sounds.Count; i++)
		{
			if (!sounds[i].isPlaying)
			{
				soundClip = sounds[i];
			}
		}
		
		if (soundClip == null)
		{
			soundClip = new SoundClip();
			soundClip.Init(gameObject);
			sounds.Add(soundClip);
		}
		
		if (soundClip != null)
		{
			soundClip.Play(clipName);
		}
	}
	
	//--------------------------------
	//	OPTIONS
	//--------------------------------

	/// <summary>
	/// Returns Option
	/// </summary>
	/// <param name="value">
	/// A <see cref="System.Boolean"/>
	/// </param>
	/// <returns>
	/// A <see cref="Option"/>
	/// </returns>
	public static Option Pauseable(bool value)
	{
		return new Option(Option.Type.PAUSE) {bValue = value};
	}

	/// <summary>
	/// Returns Option
	/// </summary>
	/// <param name="value">
	/// A <see cref="System.Boolean"/>
	/// </param>
	/// <returns>
	/// A <see cref="Option"/>
	/// </returns>
	public static Option Loop(bool value)
	{
		return new Option(Option.Type.LOOP) {bValue = value};
	}

	/// <summary>
	/// Returns Option
	/// </summary>
	/// <param name="value">
	/// A <see cref="System.Single"/>
	/// </param>
	/// <returns>
	/// A <see cref="Option"/>
	/// </returns>
	public static Option Volume(float value)
	{
		return new Option(Option.Type.VOLUME) {fValue = value};
	}
	
	/// <summary>
	/// Returns true if audio clip of input name exists in resources.
	/// </summary>
	/// <param name="clipName">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool HasSound(string clipName)
	{
		return AssetController.get.HasAudioClip(clipName);
	}
	
	public void PlaySound(AudioClip clip, params Option[] options)
	{
		PlaySound((clip != null)?clip.name:string.Empty, clip, options); 
	}
	
	public void PlaySound(string ID, AudioClip clip, params Option[] options)
	{
		PlaySound(ID, clip, null, options); 
	}
	
	public void PlaySound(string clipName, params Option[] options)
	{
		PlaySound(clipName, clipName, options); 
	}
	
	public void PlaySound(string ID, string clipName, params Option[] options) 
	{
		PlaySound(ID, clipName, null, options); 
	}
	
	/// <summary>
	/// Plays the sound file in resources with the filename of input clipName.
	/// </summary>
	/// <param name="ID">
	/// <see cref="System.String"/>
	/// </param>
	/// <param name="options">
	/// <see cref="Option"/>
	/// </param>
	public void PlaySound(string ID, string clipName, OnSoundStarted callBack, params Option[] options) 
	{
		PlaySound(ID, AssetController.get.GetAudioClipByName(clipName), callBack, options); 
	}
	
	/// <summary>
	/// Plays the assigned AudioClip, use ID to identify the sound.
	/// </summary>
	/// <param name="ID">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="clip">
	/// A <see cref="AudioClip"/>
	/// </param>
	/// <param name="options">
	/// <see cref="Option"/>
	/// </param>
	public void PlaySound(string ID, AudioClip clip, OnSoundStarted callBack, params Option[] options) 
	{
		if(clip) 
		{
			StartCoroutine(DoPlaySound(ID, clip, callBack, options)); 
		}
	}
	
	/// <summary>
	/// Developer method, plays the assigned AudioClip, use ID to identify the sound.
	/// </summary>
	/// <param name="ID">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="clip">
	/// A <see cref="AudioClip"/>
	/// </param>
	/// <param name="options">
	/// <see cref="Option"/>
	/// </param>
	private IEnumerator DoPlaySound(string ID, AudioClip clip, OnSoundStarted callBack, params Option[] options) 
	{
		if(clip)
		{
			float startTime = Time.time;	
			
			// Create a new info class
			SourceInfo info = new SourceInfo();
			info.ID = ID;
			info.global = false;

			// Apply options
			ApplyOptions(ref info, options);

			// Remember info
			autonomousSources.Add(info);
			
			// Wait for clip to load
			while(clip.isReadyToPlay == false)
			{
				yield return 0;
			}
			
			if(IsPlaying(ID))
			{
				AudioSource source = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;

				source.clip = clip;
				source.loop = info.loop;
				source.volume = info.volume;
				source.playOnAwake = false;
				source.panLevel = 0f;
				source.Play();

				info.source = source;
			
				if(callBack != null)
				{
					callBack(ID, startTime);
				}
				
				// If no loop, stop and remove source and info
				if(source.loop == false)
				{
					StartCoroutine(StopSound(info, clip.length));
				}
			}
		}
	}
	
	/// <summary>
	/// Applies user defined sound options
	/// </summary>
	/// <param name="sourceInfo">
	/// A <see cref="SourceInfo"/>
	/// </param>
	/// <param name="options">
	/// <see cref="Option"/>
	/// </param>
	private void ApplyOptions(ref SourceInfo sourceInfo, params Option[] options)
	{
		foreach(Option option in options)
		{
			if(option != null)
			{
				switch(option.type)
				{
				case Option.Type.LOOP:
					sourceInfo.loop = option.bValue;
						break;
				
				case Option.Type.PAUSE:
					sourceInfo.pauseable = option.bValue;
						break;
				
				case Option.Type.VOLUME:
					sourceInfo.volume = option.fValue;
						break;
				
				default:
					Debug.LogWarning(string.Format("Unknow Audio options type {0}", option.type));
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Stops and removes the sound.
	/// </summary>
	/// <param name="info">
	/// A <see cref="SourceInfo"/>
	/// </param>
	/// <param name="time">
	/// A <see cref="System.Single"/>
	/// </param>
	private IEnumerator StopSound(SourceInfo info, float time)
	{
		yield return new WaitForSeconds(time);
		
		if(info != null)
		{
			if(info.source)
			{
				Destroy(info.source);
			}
			
			autonomousSources.Remove(info);
		}
	}
	
	/// <summary>
	/// Stops sound with input ID.
	/// </summary>
	/// <param name="ID">
	/// A <see cref="System.String"/>
	/// </param>
	public void StopSound(string ID)
	{
		new List<SourceInfo>(autonomousSources).ForEach( delegate(SourceInfo info)
		                          {
			if(info.ID == ID)
			{
				if(info.source)
				{
					Destroy(info.source);
				}
				
				autonomousSources.Remove(info);
			}
		}
		);
	}
	
	/// <summary>
	/// Sets the sound volume, volume is cliped between 0 and 1.
	/// </summary>
	/// <param name="ID">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="volume">
	/// A <see cref="System.Single"/>
	/// </param>
	public void SetSoundVolume(string ID, float volume)
	{
		autonomousSources.ForEach( delegate(SourceInfo info)
		{
			if(info.ID == ID)
			{
				if(info.source)
				{
					info.source.volume = Mathf.Clamp01(volume);
				}
			}
		}
		);
	}
	
	/// <summary>
	/// Sets the sound time.
	/// </summary>
	/// <param name="ID">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="time">
	/// A <see cref="System.Single"/>
	/// </param>
	public void SetSoundTime(string ID, float time)
	{
		autonomousSources.ForEach( delegate(SourceInfo info)
		                          {
			if(info.ID == ID)
			{
				if(info.source)
				{
					info.source.time = Mathf.Repeat(time, info.source.clip.length);	
				}
			}
		}
		);
	}
	
	/// <summary>
	/// Returns true if sound with input ID is currently playing
	/// </summary>
	/// <param name="ID">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool IsPlaying(string ID)
	{
		foreach(SourceInfo info in autonomousSources)
		{
			if(info != null && info.ID == ID)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool IsPlayingAudioClip(string ID, AudioClip clip)
	{
		foreach(SourceInfo info in autonomousSources)
		{
			if(info != null && info.ID == ID && info.source != null && info.source.clip != null && info.source.clip == clip)
			{
				return true;
			}
		}
		
		return false;
	}
	
	//------------------------------ 
	// Delegate methods
	//------------------------------ 
	
	/// <summary>
	/// Pause all loaded sources
	/// </summary>
	private void OnPause()
	{
		foreach(SourceInfo info in autonomousSources)
		{
			if(info != null && info.pauseable && info.source)
			{
				info.source.Pause();
			}
		}
	}
	
	/// <summary>
	/// Play all loaded sources
	/// </summary>
	private void OnUnpause()
	{
		foreach(SourceInfo info in autonomousSources)
		{
			if(info != null && info.pauseable && info.source)
			{
				info.source.Play();
			}
		}
	}
	
	/// <summary>
	/// Runs on level load, removes all local/non global sounds
	/// </summary>
	private void OnLevelWasLoaded()
	{		
		List<SourceInfo> toBeRemoved = new List<SourceInfo>();
		
		autonomousSources.ForEach( delegate(SourceInfo info)		
		{
			if(info.global == false)
			{
				if(info.source)
				{
					Destroy(info.source);
				}
				
				toBeRemoved.Add(info);
			}
		}
		);

		foreach(SourceInfo info in toBeRemoved)
		{
			autonomousSources.Remove(info);
		}
	}

	public string storageID
	{
		get
		{
			return GetType().ToString();
		}
	}
	
	public virtual Hashtable storageData
	{
		get
		{
			Hashtable table = new Hashtable();
			
			table["masterVolume"] = masterVolume;
			table["environmental"] = environmentalVolume;
			
			return table;
		}
		set
		{
			masterVolume = (float) value["masterVolume"];
			environmentalVolume = (float) value["environmental"];
		}
	}
	
	public virtual Hashtable storageDataDefaults
	{
		get
		{
			Hashtable table = new Hashtable();
			
			table["masterVolume"] = 1f;
			table["environmental"] = 1f;
			
			return table;	
		}
	}
}
