/*
 * Shows and hides a help panel whose six labels are refilled from localized strings each time it
 * opens. Show fills the labels, enables the panel and the close button's collider, restyles the
 * close sprite and wires it to Hide; Hide turns the panel and collider back off. Up to three speak
 * buttons each toggle voice playback of a header and text pair, and are destroyed unless the game
 * runs in a web player with Danish selected. The panel and the close button are looked up lazily
 * through properties that cache the first result.
 */
using UnityEngine;

/// <summary>
/// Controls the help panel
/// </summary>
public class HelpPanel : MonoBehaviour {
    #region private variables
    private UIPanel _myPanel;
    private UIImageButton cameraSpeakButton;
    private UIImageButton chronoSpeakButton;
    private UIImageButton weaponsSpeakButton;
    private UIImageButton _closeButton;
    #endregion

    #region public methods
    /// <summary>
    /// Current UIPanel.
    /// </summary>
    public UIPanel myPanel {
        // On first access the UIPanel on this same GameObject is fetched and cached; a value
        // assigned through the setter replaces the cache.
        get {
            if (_myPanel == null) {
                _myPanel = gameObject.GetComponent<UIPanel>();
            }
            return _myPanel;
        }
        set {
            _myPanel = value;
        }
    }

    /// <summary>
    /// Shows the panel
    /// </summary>
    public void Show() {
        SetLabels();
        
        myPanel.enabled = true;
        // Reading closeButton here fills _closeButton through its lazy getter, so the next two
        // lines, which use the field directly, depend on this line running first.
        closeButton.collider.enabled = true;

        _closeButton.GetComponentInChildren<UISprite>().spriteName = "Character_Sheet_Close_Normal";
        _closeButton.GetComponentInChildren<UISprite>().transform.localScale = new Vector3(26, 22, 1);
        
        // Assigning with = replaces any earlier handler, so repeated Show calls still leave a
        // single close action.
        closeButton.onPress = () => {
            Hide();
        };

        var tmpObj = transform.FindChild("Speak_Camera");
        if(tmpObj != null) {
            cameraSpeakButton = tmpObj.GetComponent<UIImageButton>();
            // Pressing acts as a toggle: if either clip of this pair is already playing, the voice
            // stops; otherwise both clips play in order, header first.
            cameraSpeakButton.onPress = delegate() {
              string[] audioIds = new string[]{"Help_Camera_Header", "Help_Camera_Text"};
              
              if(VoiceController.get.IsAlreadyPlayingOneOfAudioIds(true, audioIds)){
                  VoiceController.get.Stop();
              }else{
                  VoiceController.get.PlaySequence(true, audioIds);
              }
           };
        }
        
        tmpObj = transform.FindChild("Speak_Chrono");
        if(tmpObj != null) {
            chronoSpeakButton = tmpObj.GetComponent<UIImageButton>();
            chronoSpeakButton.onPress = delegate() {
              string[] audioIds = new string[]{"Help_Chrono_Header", "Help_Chrono_Text"};
              
              if(VoiceController.get.IsAlreadyPlayingOneOfAudioIds(true, audioIds)){
                  VoiceController.get.Stop();
              }else{
                  VoiceController.get.PlaySequence(true, audioIds);
              }
           };
        }
        
        tmpObj = transform.FindChild("Speak_Weapons");
        if(tmpObj != null) {
            weaponsSpeakButton = tmpObj.GetComponent<UIImageButton>();
            weaponsSpeakButton.onPress = delegate() {
              string[] audioIds = new string[]{"Help_Weapons_Header", "Help_Weapons_Text"};
              
              if(VoiceController.get.IsAlreadyPlayingOneOfAudioIds(true, audioIds)){
                  VoiceController.get.Stop();
              }else{
                  VoiceController.get.PlaySequence(true, audioIds);
              }
           };
        }
        
        // By De Morgan's law, the speak buttons survive only when the platform is the Windows or
        // OSX web player and the language is Danish; in every other case each button that was
        // found is destroyed.
        if((Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer) || LocalizationController.currentLanguage != "Danish") {
            if(cameraSpeakButton != null) {
                Destroy(cameraSpeakButton.gameObject);
            }
            if(chronoSpeakButton != null) {
                Destroy(chronoSpeakButton.gameObject);
            }
            if(weaponsSpeakButton != null) {
                Destroy(weaponsSpeakButton.gameObject);
            }
       }
    }

    /// <summary>
    /// Hides the panel
    /// </summary>
    public void Hide() {
        // Disabling the collider too keeps the close button from catching presses while the panel
        // is hidden.
        myPanel.enabled = false;
        closeButton.collider.enabled = false;
    }
    #endregion

    #region private methods
    /// <summary>
    /// Sets the labels in the panel to localized texts.
    /// </summary>
    private void SetLabels() {
        // Tag names
        var cameraHeader = Local.STR["Help_Camera_Header"];
        var cameraText = Local.STR["Help_Camera_Text"];
        var chronoHeader = Local.STR["Help_Chrono_Header"];
        var chronoText = Local.STR["Help_Chrono_Text"];
        var weaponsHeader = Local.STR["Help_Weapons_Header"];
        var weaponsText = Local.STR["Help_Weapons_Text"];
        
        // These localization keys are the same strings Show passes as voice audio ids, so each
        // label and its spoken clip share a name.
        gameObject.transform.FindChild("CameraHeader").GetComponent<UILabel>().text = cameraHeader;
        gameObject.transform.FindChild("CameraText").GetComponent<UILabel>().text = cameraText;

        gameObject.transform.FindChild("ChronoHeader").GetComponent<UILabel>().text = chronoHeader;
        gameObject.transform.FindChild("ChronoText").GetComponent<UILabel>().text = chronoText;
        
        gameObject.transform.FindChild("WeaponsHeader").GetComponent<UILabel>().text = weaponsHeader;
        gameObject.transform.FindChild("WeaponsText").GetComponent<UILabel>().text = weaponsText;
    }
    #endregion
    
    #region properties
    /// <summary>
    /// Gets or sets the close button
    /// </summary>
    private UIImageButton closeButton {
        get {
            // The child named CloseButton is searched for only on first access, and the result is
            // cached for later calls.
            if(_closeButton == null) {
                _closeButton = gameObject.transform.FindChild("CloseButton").GetComponent<UIImageButton>();
            }
            return _closeButton;
        }
        set {
            _closeButton = value;
        }
    }
	#endregion
}
