using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controls on center game panel.
/// </summary>
public class CenterPanelController: MonoBehaviour {
    #region private variables
    /// <summary>
    /// Holds all buttons in the center panel.
    /// </summary>
    private List<GameObject> buttons;
    /// <summary>
    /// Holds all NGUI  element that are attached to these buttons
    /// </summary>
    private List<UIButton> uiButtons;
    /// <summary>
    /// Confirmation modal window control.
    /// </summary>
    private UIPanel confirmationModal;
    /// <summary>
    /// Yes button control.
    /// </summary>
    private UIButton confirm;
    /// <summary>
    /// No button control.
    /// </summary>
    private UIButton cancel;
    /// <summary>
    /// Mute icon when option is on.
    /// </summary>
    private UISprite muteOn;
    /// <summary>
    /// Mute icon when option is off.
    /// </summary>
    private UISprite muteOff;
    /// <summary>
    /// Confirmation modal window tween state.
    /// </summary>
    private TweenState confirmationTween;
    /// <summary>
    /// Confirmation modal window position.
    /// </summary>
    private Vector3 confirmationModalPosition;
    /// <summary>
    /// All quality symbols.
    /// </summary>
    private List<UISprite> qualitySprites;
    /// <summary>
    /// Quality label.
    /// </summary>
    private UILabel qualityLabel;
    /// <summary>
    /// Low quality index.
    /// </summary>
    private int qualityLowIndex;
    /// <summary>
    /// Medium quality index.
    /// </summary>
    private int qualityMediumIndex;
    /// <summary>
    /// High quality index.
    /// </summary>
    private int qualityHighIndex;
    /// <summary>
    /// Close button.
    /// </summary>
    private UIImageButton closeButton;
    #endregion

    #region public variables
    /// <summary>
    /// The instance of right panel controller, where we show the trophies.
    /// </summary>
    public RightPanelController trophyPanel;
    #endregion

    #region private methods
    /// <summary>
    /// Execute after object has been created. 
    /// </summary>
    private void Start() {
        // determine which index corresponds to which setting
        var configuredQualities = QualitySettings.names;
        // Maps quality names to their level indices. Other names are ignored. An index whose name
        // is absent stays 0 and so matches level 0.
        for (var i = 0; i < configuredQualities.Length; i++) {
            switch (configuredQualities[i]) {
                case "Fast": {
                        qualityLowIndex = i;
                        break;
                    }
                case "Good": {
                        qualityMediumIndex = i;
                        break;
                    }
                case "Fantastic": {
                        qualityHighIndex = i;
                        break;
                    }
            }
        }

        // Tested Low, then Medium, then High, so if two indices are equal (both left at 0), Low is
        // chosen.
        var q = QualitySettings.GetQualityLevel();
        if (q == qualityLowIndex) {
            SetQualitySymbol(Settings.Quality.Low);
        } else if (q == qualityMediumIndex) {
            SetQualitySymbol(Settings.Quality.Medium);
        } else if (q == qualityHighIndex) {
            SetQualitySymbol(Settings.Quality.High);
        } else {
            Debug.LogWarning("Current quality setting is with index " + q + ", haven't set this up!");
        }
        
        // The label is driven by the raw level number, not by the name-derived indices used for
        // the symbol.
        SetQualityLabel(q);

        // check if we have enabled mute option
        SetMuteSymbol(InfoController.get.IsVariableSet("Mute") ? Settings.Audio.Muted : Settings.Audio.On);
    }

    /// <summary>
    /// Set graphic quality.
    /// </summary>
    /// <param name='value'>
    /// Quality setting.
    /// </param>
    private void SetQuality(int value) {
        // apply the quality level without the expensive changes
        QualitySettings.SetQualityLevel(value, false);
    }

    /// <summary>
    /// Sets quality label.
    /// </summary>
    /// <param name='value'>
    /// Low/Medium/High.
    /// </param>
    private void SetQualityLabel(int value) {
        // Only levels 1, 3 and 5 produce text; any other level leaves the label empty.
        var s = string.Empty;
        switch (value) {
            case 1: {
                    s = Local.STR["GUI_OptionsPanel_Quality_Low"];
                    break;
                }
            case 3: {
                    s = Local.STR["GUI_OptionsPanel_Quality_Medium"];
                    break;
                }
            case 5: {
                    s = Local.STR["GUI_OptionsPanel_Quality_High"];
                    break;
                }
        }
        // Looks the label up again on every call and overwrites the reference cached in Awake.
        var objLabel = transform.FindChild("BtnQuality").gameObject;
        qualityLabel = objLabel.transform.FindChild("Label").GetComponent<UILabel>();
        
        qualityLabel.text = s;
    }

    /// <summary>
    /// Execute before first Start() and also after object is being activated for the first time. 
    /// </summary>
    private void Awake() {
        // prepare all buttons
        buttons = new List<GameObject>();
        // The order of Add calls below fixes each button's list position, which the event wiring
        // relies on.
        var helpButton = transform.FindChild("BtnHelp").gameObject;
        helpButton.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_Help"];
        buttons.Add(helpButton);

        var saveButton = transform.FindChild("BtnLoadSave").gameObject;
        saveButton.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_LoadSave"];
        buttons.Add(saveButton);

        var muteButton = transform.FindChild("BtnMute").gameObject;
        buttons.Add(muteButton);

        var qualityButton = transform.FindChild("BtnQuality").gameObject;
        buttons.Add(qualityButton);

        var quitButton = transform.FindChild("BtnQuit").gameObject;
        quitButton.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_Quit"];
        buttons.Add(quitButton);

        var trophiesButton = transform.FindChild("BtnTrophies").gameObject;
            trophiesButton.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_Trophies"];
        buttons.Add(trophiesButton);

        // wire events
        var idx = 0;

        // idx walks the list by position, so these lines must stay in the same order as the Add
        // calls above, or a button gets another button's action.
        buttons[idx++].GetComponent<UIButton>().onPress = (down) => { BtnClicked(down, OnHelp); };
        buttons[idx++].GetComponent<UIButton>().onPress = (down) => { BtnClicked(down, OnLoadSave); };
        buttons[idx++].GetComponent<UIButton>().onPress = (down) => { BtnClicked(down, OnMute); };
        buttons[idx++].GetComponent<UIButton>().onPress = (down) => { BtnClicked(down, OnQuality); };
        buttons[idx++].GetComponent<UIButton>().onPress = (down) => { BtnClicked(down, OnQuit); };
        buttons[idx++].GetComponent<UIButton>().onPress = (down) => { BtnClicked(down, OnTrophies); };

        // collect all button components
        uiButtons = new List<UIButton>();
        // GetComponents rather than GetComponent, because one button object may carry several
        // UIButton components and all of them must be toggled together.
        buttons.ForEach(b=> uiButtons.AddRange(b.GetComponents<UIButton>()));

        // prepare confirmation modal window
        confirmationModal = transform.FindChild("Modal").GetComponent<UIPanel>();
        // The panel is enabled and its resting position recorded before the modal is deactivated
        // further down. That position is the tween's end point.
        confirmationModal.GetComponent<UIPanel>().enabled = true;
        confirmationModalPosition = confirmationModal.transform.localPosition;

        confirm = confirmationModal.transform.FindChild("BtnYes").GetComponent<UIButton>();
        confirm.transform.FindChild("Label").GetComponent<UILabel>().text = Local.STR["GUI_OptionsPanel_Yes"];
        confirm.onPress = (down) => { BtnClicked(down, OnConfirm); };

        cancel = confirmationModal.transform.FindChild("BtnNo").GetComponent<UIButton>();
        cancel.transform.FindChild("Label").GetComponent<UILabel>().text = Local.STR["GUI_OptionsPanel_No"];
        cancel.onPress = (down) => { BtnClicked(down, OnCancel); };

        // cache mute related sprites
        muteOn = muteButton.transform.FindChild("MuteOn").GetComponent<UISprite>();
        // MuteOn is shown while muted and MuteOff while sound is on.
        muteOff = muteButton.transform.FindChild("MuteOff").GetComponent<UISprite>();
        
        // cache quality related sprites
        qualitySprites = new List<UISprite>();
        // Added in Low, Medium, High order. All start hidden until Start picks one.
        qualitySprites.Add(qualityButton.transform.FindChild("Low").GetComponent<UISprite>());
        qualitySprites.Add(qualityButton.transform.FindChild("Medium").GetComponent<UISprite>());
        qualitySprites.Add(qualityButton.transform.FindChild("High").GetComponent<UISprite>());
        qualitySprites.ForEach(qs => { qs.enabled = false; });
        qualityLabel = qualityButton.transform.FindChild("Label").GetComponent<UILabel>();

        // Settings events are static, so this subscription is paired with UnbindListeners in
        // OnDestroy. Without it, a destroyed controller would stay subscribed.
        BindListeners();

        // remove the modal
        confirmationModal.gameObject.SetActive(false);
        
        // hiding the close button
        var tmpObj = gameObject.transform.FindChild("CloseButton");
        // The close button is optional; without it no close handler is wired.
        if(tmpObj != null) {
            var go = tmpObj.gameObject;
            
            closeButton = go.GetComponent<UIImageButton>();
            closeButton.onPress = () => {
                HUDController.singleton.optionsPanel.Toggle();
            };
        }
        
        // if we're on iOS, disable the change quality button
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            // On iOS every UIButton under the quality button is disabled. OnQuality also returns
            // early there.
            var button = transform.FindChild("BtnQuality").gameObject;
            if(button != null) {
                var qualityButtons = button.GetComponentsInChildren<UIButton>();
                for(var i = 0; i < qualityButtons.Length; i++){
                    qualityButtons[i].isEnabled = false;
                }
            }
        }
    }
    
    /// <summary>
    /// Enables the save button
    /// </summary>
    public void EnableSaveButton(bool enable) {
        // Assumes BtnLoadSave exists and has a UIButton in its children.
        var btnSave = transform.FindChild("BtnLoadSave").gameObject;
        var btnComp = btnSave.GetComponentInChildren<UIButton>();
        btnComp.isEnabled = enable;
    }
    
    /// <summary>
    /// Binds the listeners to the different setting events
    /// </summary>
    private void BindListeners() {
        Settings.onAudioChanged += SetMuteSymbol;
        Settings.onQualityChanged += SetQualitySymbol;
    }
    
    /// <summary>
    /// Unbinds the listeners from the different setting events.
    /// </summary>
    private void UnbindListeners() {
        Settings.onAudioChanged -= SetMuteSymbol;
        Settings.onQualityChanged -= SetQualitySymbol;
    }

    /// <summary>
    /// Set button state to pressed or to released.
    /// </summary>
    /// <param name='val'>
    /// true = able to press, false = disable from being pressed.
    /// </param>
    private void AllButtonsEnabled(bool val) {
        // Acts on every component gathered in uiButtons, including several UIButton components on
        // one object.
        NGUIHacks.SetEnabledStateOnMultipleUIButtonsOnSameGameObject(uiButtons, val);
    }

    /// <summary>
    /// Button clicked event handler.
    /// </summary>
    /// <param name='down'>
    /// Is the button pressed, as opposed to released (reverse time event).
    /// </param>
    /// <param name='action'>
    /// Which action to invoke.
    /// </param>
    private void BtnClicked(bool down, System.Action action) {
        // Actions fire on press-down only; the release event is ignored.
        if (down) {
            action();
        }
    }

    /// <summary>
    /// Clicked on cancel when we're about to quite the game by going to main menu.
    /// </summary>
    private void OnCancel() {
        // Ignored while a modal tween is still running, so two transitions never overlap. With no
        // tween yet, the hide proceeds.
        if (confirmationTween != null && !confirmationTween.Complete()) {
            return;
        }
        ModalTransition(false);
    }

    /// <summary>
    /// Clicked on confirm when we're about to quite the game by going to main menu.
    /// </summary>
    private void OnConfirm() {
        // The scene is cleared before the menu level is requested.
        MainController.get.ClearScene();
        LevelLoader.get.Load("Menu");
        // Only the first character of the text on the object named "Action" is tested, so that
        // label must hold at least one character.
        if (GameObject.Find("Action").GetComponentInChildren<UILabel>().text.Substring(0,1) == "I") {
            GameObject.Find("Action").GetComponentInChildren<UILabel>().text = "Stop it, you're hurting me!";
        }
        else if (GameObject.Find("Action").GetComponentInChildren<UILabel>().text.Substring(0,1) == "D") {
            GameObject.Find("Action").GetComponentInChildren<UILabel>().text = "I'm sorry, Dave, I'm afraid I can't do that.";
        }
    }
    
    /// <summary>
    /// Shows the help panel
    /// </summary>
    private void OnHelp() {
        // GameObject.Find returns only active objects, so HelpPanel must be active here.
        // Afterwards the options panel is toggled away.
        HelpPanel helpPanel = GameObject.Find("HelpPanel").GetComponent<HelpPanel>();
        helpPanel.Show();
        HUDController.singleton.optionsPanel.Toggle();
    }

    /// <summary>
    /// Clicked on load/save button.
    /// </summary>
    private void OnLoadSave() {
        HUDController.singleton.optionsPanel.SwitchTo(OptionsPanelController.Target.Left);
    }

    /// <summary>
    /// Clicked on mute button.
    /// </summary>
    private void OnMute() {
        // varMute holds the state before the toggle. The event therefore reports the new state:
        // previously muted sends On.
        var varMute = InfoController.get.IsVariableSet("Mute");
        if(varMute) {
            InfoController.get.ClearVariable("Mute");
        } else {
            InfoController.get.SetVariable("Mute");
        }
        // Volume follows the variable after the toggle: 0 when muted, 1 otherwise.
        AudioController.get.masterVolume = InfoController.get.IsVariableSet("Mute") ? 0.0f : 1.0f;
        Settings.onAudioChanged(varMute ? Settings.Audio.On : Settings.Audio.Muted);
    }

    /// <summary>
    /// Set symbol for audio status.
    /// </summary>
    /// <param name='audio'>
    /// Muted/OnOff.
    /// </param>
    private void SetMuteSymbol(Settings.Audio audio) {
        // Any Audio value other than Muted or On hides both sprites.
        muteOn.enabled = (audio == Settings.Audio.Muted);
        muteOff.enabled = (audio == Settings.Audio.On);
    }

    /// <summary>
    /// Clicked on quality button.
    /// </summary>
    private void OnQuality() {
        // No quality change on iOS.
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            return;
        }
        
        // get current quality index
        var current = QualitySettings.GetQualityLevel();
        SwitchToNextQuality(ref current);

        // Any index that is neither low nor medium maps to High. This includes a value
        // SwitchToNextQuality left unchanged.
        var quality = (current == qualityLowIndex) ? Settings.Quality.Low :
            ((current == qualityMediumIndex) ? Settings.Quality.Medium : Settings.Quality.High);
        // The level is applied before listeners are notified, so they observe the new setting.
        SetQuality(current);
        Settings.onQualityChanged(quality);
        SetQualityLabel(current);

        Debug.Log(string.Format("Switched quality to {0}", quality));
    }

    /// <summary>
    /// Switches to next quality.
    /// </summary>
    /// <param name='value'>
    /// Current value.
    /// </param>
    private void SwitchToNextQuality(ref int value) {
        // Cycles low → medium → high → low. An unrecognised level is left unchanged and only a
        // warning is logged.
        if (value == qualityLowIndex) {
            value = qualityMediumIndex;
            return;
        }
        if (value == qualityMediumIndex) {
            value = qualityHighIndex;
            return;
        }
        if (value == qualityHighIndex) {
            value = qualityLowIndex;
            return;
        }

        Debug.LogWarning("Unhandled quality setting!");
    }

    /// <summary>
    /// Set quality symbols.
    /// </summary>
    /// <param name='quality'>
    /// Low/Medium/High.
    /// </param>
    private void SetQualitySymbol(Settings.Quality quality) {
        // Everything is hidden first so at most one symbol stays visible. The children are looked
        // up by name, the same ones cached in qualitySprites.
        qualitySprites.ForEach(qs => { qs.enabled = false; });
        var qBtn = transform.FindChild("BtnQuality").gameObject;
        var qLow = qBtn.transform.FindChild("Low").GetComponent<UISprite>();
        var qMedium = qBtn.transform.FindChild("Medium").GetComponent<UISprite>();
        var qHigh = qBtn.transform.FindChild("High").GetComponent<UISprite>();
        switch (quality) {
            case Settings.Quality.Low: {
                    qLow.enabled = true;
                    break;
                }
            case Settings.Quality.Medium: {
                    qMedium.enabled = true;
                    break;
                }
            case Settings.Quality.High: {
                    qHigh.enabled = true;
                    break;
                }
        }
    }

    /// <summary>
    /// Clicked on quit to main menu.
    /// </summary>
    private void OnQuit() {
        // Same guard as OnCancel: no new transition while one is running.
        if (confirmationTween != null && !confirmationTween.Complete()) {
            return;
        }
        ModalTransition(true);
    }

    /// <summary>
    /// Shows/Hides the confirmation modal with a tween animation.
    /// </summary>
    /// <param name='show'>
    /// Show/hide.
    /// </param>
    private void ModalTransition(bool show) {
        // Always activated first so the tween is visible even when hiding. onComplete then applies
        // the final active state.
        confirmationModal.gameObject.SetActive(true);
        
        if(show) {
            var tmpObj = gameObject.transform.FindChild("Modal/Action");
            if(tmpObj != null) {
                var tmpGO = tmpObj.gameObject;
                
                if(tmpGO != null) { 
                    tmpGO.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_QuitAlert"];
                }
            }
        }
        // The other buttons are disabled while the modal is up and re-enabled as soon as hiding
        // starts.
        AllButtonsEnabled(!show);
        var to = confirmationModalPosition;
        // The modal slides in from 10 units above its resting position. When hiding, the tween
        // runs reversed, moving back up while fading to 0.
        var from = to + new Vector3(0.0f, 10.0f, 0.0f);
        // 0.3 second cubic ease; t interpolates both alpha and position.
        confirmationTween = Tweening.Tween(this, 0.3f, Tweening.Type.CubicEaseInOut, t => {
            confirmationModal.alpha = t.FromTo(0.0f, 1.0f);
            confirmationModal.transform.localPosition = t.FromTo(from, to);
        }, new TweenConfig() { onComplete = () => { confirmationModal.gameObject.SetActive(show); }, reversed = !show });
    }

    /// <summary>
    /// Called when trophies are being shown.
    /// </summary>
    private void OnTrophies() {
        HUDController.singleton.optionsPanel.SwitchTo(OptionsPanelController.Target.Right);
        // The panel is switched before the trophies are filled in.
        trophyPanel.ShowTrophies();
    }

    /// <summary>
    /// Override for the default behaviour on any link press
    /// </summary>
    /// <param name="isDown">Is the link clicked</param>
    private void OnPress(bool isDown) {
        // Any press on this object returns the options panel to the center view.
        if (isDown) {
            HUDController.singleton.optionsPanel.SwitchTo(OptionsPanelController.Target.Center);
        }
    }

    /// <summary>
    /// Called on script destroy.
    /// </summary>
    private void OnDestroy() {
        // Detaches from the static Settings events bound in Awake.
        UnbindListeners();
    }
	#endregion
}
