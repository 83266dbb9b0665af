/// <summary>
/// The interface sounds AudioController plays by kind (its guiClips).
/// </summary>
public enum SoundEffect
{
	Click,
	Hover,
	Open,
	Close
}
