/*
 * Runs a scrolling credits roll. OnGUI lays out each line of a text asset, centred, over an
 * optional stretched background, with one screen height of padding above and below. Update
 * advances the shared vertical scroll offset by speed each second. It leaves for the Menu scene on
 * a mouse click or on escape, space or enter. Mouse scrolling applied in OnGUI moves the same
 * offset.
 */
using UnityEngine;

public class CreditsScreen : MonoBehaviour {
    
    public TextAsset credits;
    public Font font;
    public Texture2D background;
    /// <summary>
    /// Scroll rate in GUI units per second: at 20 and 60 frames a second, each frame moves about
    /// 0.33.
    /// </summary>
    public float speed = 20f;
    private Vector2 creditsScroll = Vector2.zero;
    
////////////////////////////////////////////////////////////////////////////////
//  Runtime GUI methods
////////////////////////////////////////////////////////////////////////////////

    void OnGUI()
    {
        if(background)
        {
            Rect rect = CameraController.get.screenRect;
            GUI.DrawTexture(rect, background, ScaleMode.StretchToFill);
        }
        
        // A fresh copy of the skin's label style, so setting its font does not change
        // GUI.skin.label.
        GUIStyle textStyle = new GUIStyle(GUI.skin.label);
        
        if(font)
        {
            textStyle.font = font;
        }
        
        // Split on '\n' only, so a '\r' from CRLF line endings stays at the end of each line.
        string[] text = credits.text.Split('\n');

        
        GUI.BeginGroup(CameraController.get.screenRect);
        GUILayout.BeginArea(CameraController.get.normalizedScreenRect);

            GUIUtilities.ApplyMouseScroll(ref creditsScroll);

            // The returned position is stored back, so mouse scrolling and Update's advance both
            // act on the same value.
            creditsScroll = GUILayout.BeginScrollView(creditsScroll, Styles.get.noHorizontalScroll, Styles.get.noVerticalScroll);
            // One screen height of leading space puts the first line just below the visible area
            // at offset zero, so the text rolls in from the bottom. The matching space after the
            // last line lets it roll fully off.
            GUILayout.Space(CameraController.get.screenRect.height);
            
            foreach(string line in text)
            {
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.Label(line, textStyle);
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            }
            
            GUILayout.Space(CameraController.get.screenRect.height);        
            GUILayout.EndScrollView();
            
        GUILayout.EndArea();
        GUI.EndGroup();
    }

////////////////////////////////////////////////////////////////////////////////    
//  Unity Functions
////////////////////////////////////////////////////////////////////////////////

    void Awake()
    {
        creditsScroll = Vector2.zero;
    }
    
    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetKeyDown("escape") || Input.GetKeyDown("space") || Input.GetKeyDown("return") || Input.GetKeyDown("enter"))
        {
            // The scene is cleared before Menu is requested. Disabling the component stops further
            // Update and OnGUI calls, so the load is not requested again on the next frame.
            MainController.get.ClearScene();
            
            LevelLoader.get.Load("Menu");
            enabled=false;
        }
        
        // Frame-rate independent: after 3 seconds at speed 20 the offset has grown by 60.
        creditsScroll.y += Time.deltaTime * speed;
    }
}
