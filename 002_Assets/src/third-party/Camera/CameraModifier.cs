using UnityEngine;

/// <summary>
/// This class controls specific rendering properties of the game camera such as fade
/// screen overlay. Add this script to the camera you want to have these effects.
/// </summary>
public class CameraModifier : MonoBehaviour {
	public Material black;
	
	void Awake () {
		// A minimal alpha-blended pass. The actual colour comes from GL.Color, so fadeColor's
		// alpha sets the fade strength.
		black = new Material ("Shader \"\" { SubShader { Pass { Blend SrcAlpha OneMinusSrcAlpha Fog { Mode Off } Color (0,0,0,0) } } }");
	}
	
	/// <summary>
	/// Blend various properties in the camera
	/// </summary>
	void OnPostRender () {
		if(CameraController.get.drawFade) {
			GL.PushMatrix ();
			GL.LoadIdentity ();
			// The pixel matrix puts vertices in screen pixels, so the quad spans the whole screen.
			GL.LoadPixelMatrix ();
			black.SetPass (0);
			GL.Color (CameraController.get.fadeColor);
			
			float width = Screen.width;
			float height = Screen.height;
			
			GL.Begin (GL.QUADS);
			GL.Vertex3 (0, height, 1);
			GL.Vertex3 (width, height, 1);
			GL.Vertex3 (width, 0, 1);
			GL.Vertex3 (0, 0, 1);
			GL.End ();
			GL.PopMatrix ();
		}
	}
}
