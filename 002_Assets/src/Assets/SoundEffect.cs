/// <summary>
/// The kinds of interface sound AudioController plays from its guiClips; the game names none yet.
/// </summary>
public enum SoundEffect
{
}
