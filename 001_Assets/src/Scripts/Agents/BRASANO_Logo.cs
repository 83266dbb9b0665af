/*
 * Shows an intro movie full screen with its audio, then loads the next scene in build order once
 * the movie stops or if none is assigned.
 */
using UnityEngine;

public class BRASANO_Logo : MonoBehaviour 
{
	public MovieTexture movie;
	
	void Start () 
	{
		if(movie != null)
		{
			movie.Stop();
			movie.Play();
			if(movie.audioClip != null)
			{
				AudioController.get.PlaySound("_intro",movie.audioClip);
			}
		}
	}
	
	void Update () 
	{
		if(movie == null || !movie.isPlaying)
		{
			// This repeats every frame until the load begins, and LoadNextScene skips while a load
			// is already running.
			Invoke("LoadNextScene",0);
		}
	}
	
	void OnGUI()
	{
		
		var rect = CameraController.get.screenRect;
		if(movie != null)
		{	
			GUI.DrawTexture(rect,movie);
		}

		
	}
	
	void LoadNextScene()
	{
		if(!LevelLoader.get.isLoading)
		{
			AudioController.get.StopSound("_intro");
			Application.LoadLevel(Application.loadedLevel + 1);
		}
	}
}
