/*
 * Draws a text-to-speech icon button with IMGUI and toggles voice playback for a set of audio ids.
 * The clickable area extends 8 pixels beyond the icon on every side. When active, a click stops
 * the voice if one of the ids is already playing, and otherwise plays the ids as a sequence.
 */
using UnityEngine;

public static class UtilitiesText2Speech
{
    public static void DrawText2SpeechButton(Vector2 position, params string[] audioIds)
    {
        DrawText2SpeechButton(position, true, audioIds);
    }

    public static void DrawText2SpeechButton(Vector2 position, bool active, params string[] audioIds)
    {
        GUIStyle btnStyle = Styles.get.text2SpeechIcon;
        Rect iconBox = new Rect(position.x, position.y, btnStyle.normal.background.width, btnStyle.normal.background.height);
        // For a 32x32 icon at (100, 50), the hit box starts at (92, 42) and is 48x48.
        Rect buttonBox = new Rect(position.x - 8, position.y - 8, btnStyle.normal.background.width + 16, btnStyle.normal.background.height + 16);

        if (GUI.Button(buttonBox, string.Empty, GUIStyle.none))
        {
            if (active)
            {
                bool alreadyPlaying = VoiceController.get.IsAlreadyPlayingOneOfAudioIds(true, audioIds);
                if (alreadyPlaying)
                {
                    VoiceController.get.Stop();
                }
                else
                {
                    VoiceController.get.PlaySequence(true, audioIds);
                }
            }
        }

        // The icon is drawn as a label over the invisible button, so it shows whether or not the
        // button is active.
        GUI.Label(iconBox, btnStyle.normal.background);
    }
}
