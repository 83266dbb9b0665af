using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// All clips play through AudioController under the one sound name "VoiceController", so starting a
/// new voice line always cuts off the previous one.
/// </summary>
public class VoiceController : MonoBehaviour
{
    private static VoiceController instance = null;
    /// <summary>
    /// Builds the instance from the Resources prefab on first access in play mode. Outside play
    /// mode it returns whatever instance exists, which may be null.
    /// </summary>
    public static VoiceController get
    {
        get
        {
     	    if (Application.isPlaying)  // this is required for it to not fire off in edit mode...
     	    {
     		    if (instance == null) 
                {
                    instance = (VoiceController) Instantiate(Resources.Load("Standard/Instantiated/VoiceController", typeof(VoiceController)));
     			    instance.Init();
     			
     			    DontDestroyOnLoad(instance); // if we change scenes, this GO gets carried across automatically
                }
     	    }
     		return instance; 
          }
    }
    
    
    public void Touch(){} // call this to "touch" the VoiceController; if it gets initialized after the scene has loaded, the AudioListener component will determine which camera is perceived as the primary camera (if there's more than one), and chances are it won't be the right camera.
    
    private void Init() // replacement for Awake()
    {
    }
    
    private bool stopSequence = false;
    
    protected string _currentLanguage = "English";   // Ensure that the localization manager uses the same naming convention for languages names.
    public string currentLanguage
    {
        get { return _currentLanguage; }
        set
        {
            // Saves the choice under "CurrentVoiceLanguage" and updates the field at once, so the
            // next localized request uses the new language's table.
            PlayerPrefs.SetString("CurrentVoiceLanguage", value);
            _currentLanguage = value;
        }
    }
    
    public AudioClip temp;
    
    // The voice server's address; the environment variable VOICE_URL (or this field) points it elsewhere.
    public string webURL = System.Environment.GetEnvironmentVariable("VOICE_URL") ?? string.Empty;
    
    /// <summary>
    /// Clips requested with an empty language go here. Each other language gets its own table,
    /// which GetStorageTable creates on first use.
    /// </summary>
    protected Dictionary<string, AudioClip> unlocalizedAudioTable = new Dictionary<string, AudioClip>();
    protected Dictionary<string, Dictionary<string, AudioClip>> localizedAudioTable = new Dictionary<string, Dictionary<string, AudioClip>>();
    
    public void Play(string audioID)
    {
        Play(audioID, false);
    }
    
    public void Play(string audioID, bool localized)
    {
        Play(audioID, localized ? currentLanguage : string.Empty);
    }
    
    /// <summary>
    /// An empty language selects the unlocalized table. Stop runs first so that a sequence still
    /// waiting cannot start after this clip.
    /// </summary>
    public void Play(string audioID, string language)
    {
        Stop();
        
        // CacheAudio's coroutine runs at once up to its first yield, and DoCacheAudio adds the
        // table entry before yielding. So the lookup below always finds the key.
        if (!GetStorageTable(language).ContainsKey(audioID))
        {
            CacheAudio(audioID, language);
        }
        
        PlayWhenReady(GetStorageTable(language)[audioID]);
    }
    
    public void PlaySequence(bool localized, params string[] audioIDs)
    {
        PlaySequence(localized ? currentLanguage : string.Empty, audioIDs);
    }
    
    public void PlaySequence(string language, params string[] audioIDs)
    {
        Stop();
        
        List<AudioClip> clipList = new List<AudioClip>();
        
        for (int i = 0; i < audioIDs.Length; i++)
        {
            if (!GetStorageTable(language).ContainsKey(audioIDs[i]))
            {
                CacheAudio(audioIDs[i], language);
            }
            
            clipList.Add(GetStorageTable(language)[audioIDs[i]]);
        }
        
        PlayWhenReady(clipList.ToArray());
    }
    
    /// <summary>
    /// StopCoroutine by name only stops coroutines started by name. That is why PlayWhenReady
    /// passes the method name as a string.
    /// </summary>
    public void Stop()
    {
		AudioController.get.StopSound("VoiceController");
        StopCoroutine("DoPlayWhenReady");
        stopSequence = true;
    }
    
    protected void PlayWhenReady(params AudioClip[] clips)
    {
        StartCoroutine("DoPlayWhenReady", clips);
    }
    
    protected IEnumerator DoPlayWhenReady(params AudioClip[] clips)
    {
        yield return 0;     // Just to make sure that current stopSequence is ignored.
        
        stopSequence = false;
        
        int i = 0;      // instead of incrementing i every cycle, we'll increment it either when a clip is playing, or when we find an unplayable clip, so we get stuck on that index until the clip has passed.
        
        while (i < clips.Length)
        {
            while (clips[i] != null && !clips[i].isReadyToPlay)      // Normally clip should be ready by the time it's on the list; we've had issues with this because the coroutine wasn't always able to communicate back with caching coroutine
            {
                yield return 0;
            }
            
            if (clips[i] != null)
            {
	            // Waits for any voice clip still sounding, so the clips in a sequence play back to
	            // back instead of cutting each other off.
	            while (AudioController.get.IsPlaying("VoiceController"))
	            {
	                yield return 0;
	            }
	            
	            if (stopSequence)       // Stop method has made our AudioController stop happen, usually because of changing scenes.
	            {
	                stopSequence = false;
	                break;  // Breaks out of the while loop and ends the coroutine
	            }
	            
	            AudioController.get.PlaySound("VoiceController", clips[i]);
			}
			else
			{
			    Debug.LogWarning(string.Format("AudioClip became null, this should only happen if a www error occured"));
			}
			// Also advances past null clips, so a failed download is skipped instead of stalling
			// the sequence.
			i++;
        }
    }
    
    public void CacheAudio(string audioID, bool localized)
    {
        StartCoroutine(DoCacheAudio(audioID, localized ? currentLanguage : string.Empty));
    }
    
    public void CacheAudio(string audioID, string language)
    {
        StartCoroutine(DoCacheAudio(audioID, language));
    }
    
    /// <summary>
    /// Side effect: any id not yet in the table is cached, which may start a download, just to get
    /// its clip reference.
    /// </summary>
    public bool IsAlreadyPlayingOneOfAudioIds(bool localized, params string[] audioIDs)
    {
        string language = localized ? currentLanguage : string.Empty;

        List<AudioClip> clipList = new List<AudioClip>();

        for (int i = 0; i < audioIDs.Length; i++)
        {
            if (!GetStorageTable(language).ContainsKey(audioIDs[i]))
            {
                CacheAudio(audioIDs[i], language);
            }

            clipList.Add(GetStorageTable(language)[audioIDs[i]]);
        }
        
        for (int i = 0; i < clipList.Count; i++)
        {
            if (AudioController.get.IsPlayingAudioClip("VoiceController", clipList[i]))
            {
                return true;
            }
        }
        return false;
    }
    
    protected IEnumerator DoCacheAudio(string audioID, string language)
    {
        // The base URL and language are lowercased but the id is not. For example, webURL "Root",
        // language "English" and id "Hello" give "root/english/Hello.ogg". With no language the
        // result is "root/Hello.ogg".
        string path = webURL.ToLower() + (language != string.Empty ? "/" + language.ToLower() : string.Empty) + "/" + audioID + ".ogg"; // Ensure that the localization manager uses the same naming convention for languages names.
        
        Dictionary<string, AudioClip> storageTable = GetStorageTable(language);
        
        if (!storageTable.ContainsKey(audioID))
        {
            // A clip that LocalizationController already holds is used as it is, and no download
            // starts.
            if (LocalizationController.get.HasAudioClip(audioID))               // if localization controller has an audio clip...
            {
                storageTable.Add(audioID, LocalizationController.get.GetAudioClipByName(audioID));          // add in localization controller cache
            }
            else
            {
                WWW www = new WWW(path);
                // The entry goes in before the first yield. A second request for the same id
                // during the download finds it and does not start another one.
                storageTable.Add(audioID, www.audioClip);           // This sets up a reference to an audio clip that should be loaded and set for us once we've done waiting.
            
                while (!www.isDone) 
                {
                    yield return 0;
                }
                
                if (www.error != null)
                {
                    Debug.Log(string.Format("WWW error ({0}), couldn't load {1} (language: {2})", www.error, audioID, language));
                    // Once the entry is removed, the next Play of this id starts a fresh download.
                    storageTable.Remove(audioID);       // in the event of a www error, remove the name we registered in place of the audio clip from the storage table
                    www.Dispose();      // Prevents a memory leak, because the audioclip returned by www is created in memory
                }
            }
        }
        else
        {
            Debug.LogWarning(string.Format("The audio name {0} is already cached in the table for {1}", audioID, (language != string.Empty ? language : "globals")));
        }
    }
    
    protected Dictionary<string, AudioClip> GetStorageTable(string language)
    {
        if (language == string.Empty)
        {
            return unlocalizedAudioTable;
        }
        
        if (!localizedAudioTable.ContainsKey(language))
        {
            localizedAudioTable.Add(language, new Dictionary<string, AudioClip>());
        }
        
        return localizedAudioTable[language];
    }
}
