/*
 * Gates the game behind a license key. Start runs the key saved in PlayerPrefs through
 * ValidateKey, then either loads the next scene or opens LicenseWindow, which calls ValidateKey
 * again on each OK press. ValidateKey puts the cleaned key into the shared LicenseInformation
 * instance, decodes it and then checks product and expiry.
 */
using UnityEngine;

public class LicensePrompt : MonoBehaviour
{
	string key;
	
	public Texture2D backgroundImage;
	
	
    public GUIStyle layout;
	
	/// <summary>
	/// Both accessors use the same PlayerPrefs entry. An absent entry reads as an empty string,
	/// which DecodeKey rejects because it is not 14 characters long.
	/// </summary>
	protected static string GetPlayerPrefsLicense() {string license = PlayerPrefs.GetString("ThePlagueLicense"); return license;}
	protected static void SetPlayerPrefsLicense(string license) {PlayerPrefs.SetString("ThePlagueLicense", license);}
	
	protected static bool ValidateKey(string newKey)
	{
		string old = GetPlayerPrefsLicense();
		// Dashes and spaces are stripped so that a key typed as SSSSS-KKKKK-vvvv reaches DecodeKey
		// as its bare characters, while the unstripped newKey is what gets saved.
		LicenseInformation.get.SetKey(newKey.Replace("-", string.Empty).Replace(" ", string.Empty));
		ProcessStatus status = KeyValidator.DecodeKey(LicenseInformation.get);
		
		// Validate runs only after a successful decode, because it reads the product and
		// expiration that the decode has just set.
		if (status.state == ProcessState.SUCCESS)
			status = KeyValidator.Validate(LicenseInformation.get);
		
		if (status.state == ProcessState.SUCCESS)
		{
			// The key is saved only on Windows and OS X editor or player builds.
			if (Application.platform == RuntimePlatform.WindowsEditor ||
			    Application.platform == RuntimePlatform.WindowsPlayer ||
			    Application.platform == RuntimePlatform.OSXEditor ||
			    Application.platform == RuntimePlatform.OSXPlayer)
			{
				if (newKey != GetPlayerPrefsLicense())
					SetPlayerPrefsLicense(newKey);
			}
			return true;
		}
		else
		{
			SetPlayerPrefsLicense(old);
			return false;
		}
	}
	
	void Start()
	{	

		
		if (ValidateKey(GetPlayerPrefsLicense()))
		{
			LevelLoader.get.Load(Application.loadedLevel + 1);
		}
		else
		{
			GUIController.get.ShowWindow(new LicenseWindow());
		}
	}
	
	void OnGUI()
	{


		if (backgroundImage)
			GUI.DrawTexture(CameraController.get.screenRect, backgroundImage, ScaleMode.ScaleToFit);
	}
	
	protected class LicenseWindow : GUIController.BaseWindow
	{
		protected bool invalid = false;
		protected string key = string.Empty;
		
		protected override void DoWindow(int id)
		{

			GUILayout.BeginHorizontal();
			GUILayout.Space((Screen.width*.6f));
			GUILayout.EndHorizontal();
			
			if (LicenseInformation.get.isExpired)
			{
				GUILayout.Label(Local.STR["LicenseExpired"]);
				GUILayout.Label(Local.STR["LicenseSupport"]);
				GUILayout.Space(20);
			}
			else if (invalid)
				{
					GUILayout.Label(Local.STR["LicenseInvalid"]);
					GUILayout.Label(Local.STR["LicenseSupport"]);
					GUILayout.Space(20);
				}
			GUILayout.Label(Local.STR["EnterKeyPrompt"]);
			// The text is upper-cased because AllowedChars holds only capitals, so a lowercase
			// letter would not be found there.
			key = GUILayout.TextField(key, GUILayout.ExpandWidth(true)).ToUpper();
			GUILayout.BeginHorizontal();	
			if (GUILayout.Button(Local.STR["OK"], GUILayout.ExpandWidth(true)) || 
				GUIUtilities.HotkeyRaw("enter") || GUIUtilities.HotkeyRaw("return"))

			{
				if(LicensePrompt.ValidateKey(key))	
				{
					GUIController.get.CloseWindow(this, 0);		
					LevelLoader.get.Load(Application.loadedLevel + 1);
					invalid = false;
				}							
				else
				{				
				invalid = true;
				
				}

			}
			if (GUILayout.Button(Local.STR["Exit"], GUILayout.ExpandWidth(true)))
			{
				MainController.QuitApplication();
			}

			GUILayout.EndHorizontal();
		}
	}
}
