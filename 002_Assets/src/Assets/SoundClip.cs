using UnityEngine;

/// <summary>
/// A sound AudioController plays by clip name on an AudioSource of its own.
/// </summary>
public class SoundClip
{
	public string clipName = string.Empty;
	private AudioSource source;

	public bool isPlaying
	{
		get { return source != null && source.isPlaying; }
	}

	public void Init(GameObject gameObject)
	{
		// Play needs this first; source stays null until AudioController adds one.
		source = AudioController.get.AddAudio(this, gameObject);
	}

	public void Play(string clipName)
	{
		this.clipName = clipName;
		source.clip = AssetController.get.GetAudioClipByName(clipName);
		source.Play();
	}
}
