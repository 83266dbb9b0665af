/*
 * Declares the audio and quality setting choices and static callbacks for their changes. The
 * default handlers only log an error, so other code must assign its own handlers to react.
 */
using JsonFx.Json;
using UnityEngine;

public class Settings
{
    public enum Audio
    {
        On,
        Muted
    }

    public enum Quality
    {
        Low,
        Medium,
        High
    }

    public delegate void AudioSettingsChanged(Audio audio);
    public delegate void QualitySettingsChanged(Quality quality);

    public static AudioSettingsChanged onAudioChanged = delegate(Audio a)
    {
        Debug.LogError("Handle audio change from here");
    };

    public static QualitySettingsChanged onQualityChanged = delegate(Quality a)
    {
        Debug.LogError("Handle quality change from here");
    };
}
