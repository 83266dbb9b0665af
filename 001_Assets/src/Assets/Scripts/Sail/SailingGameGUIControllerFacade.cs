/*
 * Runs the sailing game's HUD flow as a singleton. An intro modal is chosen by which sailing-done
 * variables are set, and the modal's start, proceed and retry callbacks start the matching route,
 * load the next scene or restart. It tells IO whether clicks may reach the game and shows an outro
 * when the game ends. Each frame it pushes the elapsed time, food time and modifier text to the
 * HUD.
 */
using UnityEngine;

public class SailingGameGUIControllerFacade : MonoBehaviour {

    static SailingGameGUIControllerFacade _singleton;

    ModifiersGUI modifiersGUI;
    GameObject anchorIntroModal;
    GameObject anchorDebriefModal;
    UIImageButton sailButton;
    UIImageButton mapButton;
    UILabel timeLabel;
    UIImageButton redoButton;
    UIImageButton proceedButton;
    bool sendMessageOnMapHide;

    public int onStartCalledTimes = 0;

    public static SailingGameGUIControllerFacade singleton {
        get {
            return _singleton;
        }
    }

    public bool allowsGameInput {
        get {
            // Input is blocked while a modal is open or while any UI widget is under the pointer,
            // so clicks on HUD buttons do not also steer the ship.
            return !HUDController.singleton.sailingGUI.modal.modalIsActive && UICamera.hoveredObject == null;
        }
    }

    void Awake() {
        if (_singleton != null) {
            Debug.LogError("Class should be treated as a singleton");
        }
        _singleton = this;

        BindListeners();
    }

    void Start() {
        var gui = HUDController.singleton.sailingGUI;

        gui.Show();

        // The modifier labels are found by child path under the sailing GUI; a renamed child makes
        // FindChild return null, and the GetComponent call on it then throws.
        modifiersGUI = new ModifiersGUI(gui.transform.FindChild("TimerAnchor/Panel/Modifiers").GetComponent<UILabel>(), gui.transform.FindChild("TimerAnchor/Panel/ModifiersExpiration").GetComponent<UILabel>());
        GameEvents.modifierPickedUp += modifiersGUI.RefreshModifiers;
        GameEvents.modifierExpired += modifiersGUI.RefreshModifiers;
        GameEvents.modifierExpirationChanged += modifiersGUI.ModifierExpirationChanged;

        ShowIntroModal();

        gui.modal.onStart = () => {
            // The counter lets only the first start press launch a game; later presses just hide
            // the modal until onRetry resets the counter to zero.
            onStartCalledTimes ++;

            // Workaround for issue #320
            if (onStartCalledTimes == 1) {
                // When a prototype game logic exists, its intro map is closed instead. Otherwise
                // the first unset sailing-done variable picks the route, falling back to England
                // to Seeland once both are set.
                if (GameLogic.singleton != null) {
                    // The prototype's intro map closes: its game runs
                    CommandInterpreter.ProceedFromIntroMap();
                } else if (!InfoController.get.IsVariableSet("FirstSailingGameDone")) {
                    SailingGameController.get.StartGame(SailingGameController.SailingRoute.SeelandJutland);
                } else if (!InfoController.get.IsVariableSet("SecondSailingGameDone")) {
                    SailingGameController.get.StartGame(SailingGameController.SailingRoute.JutlandEngland);
                } else {
                    SailingGameController.get.StartGame(SailingGameController.SailingRoute.EnglandSeeland);
                }
            }
            
            gui.modal.Hide();
        };
        gui.modal.onProceed = () => {
            HUDController.singleton.sailingGUI.modal.Hide();
            // The scene-load signal is sent before the leg is marked done, so the next session
            // starts on the following route; the third leg sets no variable and sends the same
            // signal every time.
            if (!InfoController.get.IsVariableSet("FirstSailingGameDone")) {
                // Done from seeland
                MainController.get.SendSignal("s_Load_DannevirkeFromSailing");
                InfoController.get.SetVariable("FirstSailingGameDone");
            } else if (!InfoController.get.IsVariableSet("SecondSailingGameDone")) {
                // Done from jutland
                MainController.get.SendSignal("s_Load_EnglishBeachFromSailing");
                InfoController.get.SetVariable("SecondSailingGameDone");
            } else {
                // Done from england, but leads back to seeland..
                MainController.get.SendSignal("s_Load_VillageWinterFromSailing");
            }
            
        };
        gui.modal.onRetry = () => {
            // Retry does nothing before a game has been started. Otherwise it restarts the game
            // and reshows the intro, whose Start press launches a route again because the counter
            // is back at zero.
            if (onStartCalledTimes != 0) {
                onStartCalledTimes = 0;

                SailingGameController.get.RestartGame();

                ShowIntroModal();
            }
        };
    }

    void ShowIntroModal() {
        if (!InfoController.get.IsVariableSet("FirstSailingGameDone")) {
            // Showing an intro also moves QuestState to 70, 74 or 78 for the first, second and
            // third leg.
            HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Intro_1"], SailingGameModalController.ButtonConfig.Start);

            // Next state cutscene!
            InfoController.get.SetVariable("QuestState", 70);

        } else if (!InfoController.get.IsVariableSet("SecondSailingGameDone")) {
            HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Intro_2"], SailingGameModalController.ButtonConfig.Start);

            InfoController.get.SetVariable("QuestState", 74);
        } else {
            HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Intro_3"], SailingGameModalController.ButtonConfig.Start);

            InfoController.get.SetVariable("QuestState", 78);
        }
    }

    void BindListeners() {
        GameEvents.gameStarted += delegate(GameState state) {
            
        };

        GameEvents.gameEnded += delegate(GameState state) {
            if (!InfoController.get.IsVariableSet("FirstSailingGameDone")) {
                HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Outro_1"], SailingGameModalController.ButtonConfig.RetryProceed);
            } else if (!InfoController.get.IsVariableSet("SecondSailingGameDone")) {
                HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Outro_2"], SailingGameModalController.ButtonConfig.RetryProceed);
            } else {
                HUDController.singleton.sailingGUI.modal.ShowMessage(Local.STR["GUI_SailingGame_Outro_3"], SailingGameModalController.ButtonConfig.RetryProceed);
            }
        };
    }

    void Update() {
        // Elapsed seconds are formatted as mm:ss with one leading zero. For 125.7, minutes 2
        // becomes "02" and seconds (int)5.7 = 5 becomes "05", giving "02:05".
        string minutes = string.Empty + (int)(SailingGameController.get.TimeSinceGameStart / 60);
        minutes = minutes.Length >= 2 ? minutes : "0" + minutes;
        string seconds = string.Empty + (int)(SailingGameController.get.TimeSinceGameStart % 60);
        seconds = seconds.Length >= 2 ? seconds : "0" + seconds;

        var time = minutes + ":" + seconds;

        HUDController.singleton.sailingGUI.SetTime(time);
        HUDController.singleton.sailingGUI.SetBread(SailingGameController.get.FoodTimeRemaining);
        modifiersGUI.Refresh();
    }
}
