/*
 * Sets fullscreen at the last listed screen resolution, then waits for Steam to be ready, picks
 * Danish or English localization from the Steam game language and loads the next scene.
 */
using UnityEngine;
using System.Collections;

public class SteamLanguageSelector : MonoBehaviour {

	private bool setResolution;

	void Awake(){
		Resolution res = Screen.resolutions[Screen.resolutions.Length - 1];
		Screen.SetResolution(res.width,res.height,true);
		setResolution = true;
	}

	IEnumerator WaitForSteam(){
		// Polls each frame until Steam reports initialized and Awake has set the resolution.
		while(!SteamManager.Initialized || !setResolution)
			yield return 0;

		string languageCode = Steamworks.SteamApps.GetCurrentGameLanguage();

		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(0.5f);

		if(languageCode.ToLower() == "danish"){
			LocalizationController.get.ChangeLanguage("Danish","Danish");
		}else{
			LocalizationController.get.ChangeLanguage("English","English");
		}

		yield return new WaitForSeconds(1);

		LevelLoader.get.Load(Application.loadedLevel+1);

	}

	// Use this for initialization
	void Start () {
		StartCoroutine("WaitForSteam");
	}
}
