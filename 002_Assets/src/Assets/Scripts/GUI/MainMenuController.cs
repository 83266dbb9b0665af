/*
 * Runs the main menu's load-game panel and the shared yes/no popup that confirms starting a new
 * game or loading a save. Awake labels three save-slot objects and collects their UIButton
 * components into one list, in which each slot contributes two entries, so slot n starts at index
 * n*2. Opening the load menu fetches the save list from SaveController and copies its keys into
 * keysList in enumeration order. It then labels the slots with save names or default text and
 * enables only the slots that hold a save. Pressing a slot opens the popup, and its Yes handler
 * disables the play and load buttons before calling SaveController.Load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuController : MonoBehaviour
{
    public UIImageButton playButton;
    public UIImageButton loadButton;
    public UIImageButton quitButton;
    public UIPanel loadPanel;
    public UIPanel popupPanel;

    GameObject btnSlot1;
    GameObject btnSlot2;
    GameObject btnSlot3;
    /// <summary>
    /// Holds the UIButton components of the three slot objects in order; the indexing below relies
    /// on each slot object contributing exactly two.
    /// </summary>
    List<UIButton> saveSlotButtons;

    Hashtable savedGames = new Hashtable();
    string[] keysList = new string[0];
    int saveCount = 0;

    public UIImageButton closeButton;
    public UILabel loadGameHeader;

    private void Awake()
    {
        saveSlotButtons = new List<UIButton>();

        btnSlot1 = loadPanel.transform.FindChild("BtnSaveSlot1").gameObject;
        btnSlot1.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_SaveSlot1"];
        btnSlot2 = loadPanel.transform.FindChild("BtnSaveSlot2").gameObject;
        btnSlot2.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_SaveSlot2"];
        btnSlot3 = loadPanel.transform.FindChild("BtnSaveSlot3").gameObject;
        btnSlot3.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_SaveSlot3"];

        saveSlotButtons.AddRange(btnSlot1.GetComponents<UIButton>());
        saveSlotButtons.AddRange(btnSlot2.GetComponents<UIButton>());
        saveSlotButtons.AddRange(btnSlot3.GetComponents<UIButton>());

        // Indices 0, 2 and 4 are the first buttons of slots one to three, and loading is triggered
        // only on the press-down edge.
        saveSlotButtons[0].GetComponent<UIButton>().onPress = delegate(bool pressed)
        {
            if(pressed)
                LoadGameAtSlot(0);
        };
        saveSlotButtons[2].GetComponent<UIButton>().onPress = delegate(bool pressed)
        {
            if(pressed)
                LoadGameAtSlot(1);
        };
        saveSlotButtons[4].GetComponent<UIButton>().onPress = delegate(bool pressed)
        {
            if (pressed)
                LoadGameAtSlot(2);
        };
    }

    public void ToggleLoadMenu()
    {
        // The loadPanel's enabled flag serves as the menu's open or closed state.
        if (loadPanel.enabled)
            CloseLoadMenu();
        else
            OpenLoadMenu();
    }

    void OpenLoadMenu()
    {
        //re-adjust load menu to show any recently created save games
        NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, false);

        // The order matters here: LoadSavedGames fills saveCount and keysList, which the labelling
        // and the enabling loop below both read.
        LoadSavedGames();
        LoadSavedGameNames();

        loadGameHeader.text = Local.STR["LoadGame_Button"];

        for (int i = 0; i < 3; ++i)
        {
            // With two saves, slots one and two are enabled and coloured as active, while slot
            // three is disabled and loses its collider so it cannot be pressed.
            if (i < saveCount)
            {
                saveSlotButtons[i*2].enabled = true;
                saveSlotButtons[i*2].UpdateColor(true, true);
                saveSlotButtons[i*2].gameObject.collider.enabled = true;

                saveSlotButtons[i*2+1].enabled = true;
                saveSlotButtons[i*2+1].UpdateColor(true, true);
                saveSlotButtons[i*2+1].gameObject.collider.enabled = true;
            }
            else
            {
                saveSlotButtons[i*2].enabled = false;
                saveSlotButtons[i*2].UpdateColor(false, true);
                saveSlotButtons[i*2].gameObject.collider.enabled = false;

                saveSlotButtons[i*2+1].enabled = false;
                saveSlotButtons[i*2+1].UpdateColor(false, true);
                saveSlotButtons[i*2+1].gameObject.collider.enabled = false;
            }
        }

        // The close handler is reassigned on every open, replacing the previous one; it clears the
        // login loading flag and shows the login options before closing the menu.
        closeButton.onPress = delegate()
        {
            LoginAndVersionHandling login = GameObject.Find("LoginAndVersioning").GetComponentInChildren<LoginAndVersionHandling>();
            login.loading = false;
            login.ShowLoginOptions();
            CloseLoadMenu();
        };

        loadPanel.enabled = true;
    }

    void LoadSavedGames()
    {
        // Every key of the returned table is used as a save name and must be a string for the
        // foreach below.
        savedGames = SaveController.get.GetSavegameList();
        saveCount = savedGames.Count;
        // All saves are copied, but only the first three keys in enumeration order are assigned to
        // a slot.
        keysList = new string[saveCount];

        int i = 0;
        foreach (string k in savedGames.Keys)
        {
            keysList[i] = k;
            i++;
        }
    }

    void LoadSavedGameNames()
    {
        for (int i = 0; i < 3; ++i)
        {
            if (i < saveCount)
            {
                string saveName = string.Empty;
                saveName += keysList[i];

                // Only the first button of each slot gets its label rewritten.
                UIButton button = saveSlotButtons[i * 2];
                SetLabelOnButton(ref button, saveName);
            }
            else
            {
                UIButton button = saveSlotButtons[i * 2];
                // Empty slots fall back to localised default text; for example, slot index 2 uses
                // the key GUI_OptionsPanel_SaveSlot3.
                SetLabelOnButton(ref button, Local.STR["GUI_OptionsPanel_SaveSlot" + (i + 1).ToString()]);
            }
        }
    }

    private void SetLabelOnButton(ref UIButton button, string text)
    {
        // A button without a child label is left unchanged.
        UILabel label = button.GetComponentInChildren<UILabel>();

        if (label != null)
        {
            label.text = text;
        }
    }
    
    void CloseLoadMenu()
    {
        // Closing disables the panel and its buttons through the helper, so ToggleLoadMenu then
        // treats the menu as closed.
        NGUIHacks.SetEnabledStateOnPanelAndButtons(loadPanel, false);
    }

    void AttemptLoad(string saveName)
    {
        Debug.Log("Loading game " + saveName);
        SaveController.get.Load(saveName);
    }
    
    public void SetMainMenuButtonState(bool state)
    {
        gameObject.SetActive(state);
    }
    
    /// <summary>
    /// Reuses the popup for the new-game question. Its Yes handler blocks further menu input and
    /// then sends a scene-load signal that depends on the IsRunningBetaVersion variable, setting
    /// NewGame only on the non-beta path.
    /// </summary>
    void StartNewGamePrompt()
    {
        NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, true);

        CloseLoadMenu();

        //setup labels
        UILabel action = popupPanel.transform.FindChild("Action").GetComponentInChildren<UILabel>();
        action.text = Local.STR["StartNewGame"];

        // yes button
        UIButton[] confirmButton = popupPanel.transform.FindChild("BtnYes").GetComponentsInChildren<UIButton>();
        UILabel confirmButtonLabel = popupPanel.transform.FindChild("BtnYes/Label").GetComponentInChildren<UILabel>();
        confirmButtonLabel.text = Local.STR["Yes"];
        // onPress is reassigned each time the prompt opens, so only the most recent prompt's
        // action runs.
        confirmButton[0].onPress = delegate(bool pressed)
        {
          if(pressed)
          {
                playButton.enabled = false;
                playButton.gameObject.collider.enabled = false;

                loadButton.enabled = false;
                loadButton.gameObject.collider.enabled = false;

                CloseLoadMenu();
                NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, false);
                
                if(InfoController.get.GetVariable<bool>("IsRunningBetaVersion"))
                {
                    MainController.get.SendSignal("s_Load_VillageFromLindi");
                }
                else
                {
                    MainController.get.SendSignal("s_Load_Lindisfarne");
                    InfoController.get.SetVariable("NewGame");
                }
              
          }
        };
        
        // No button
        UIButton[] denyButton = popupPanel.transform.FindChild("BtnNo").GetComponentsInChildren<UIButton>();
        UILabel denyButtonLabel = popupPanel.transform.FindChild("BtnNo/Label").GetComponentInChildren<UILabel>();
        denyButtonLabel.text = Local.STR["No"];
        denyButton[0].onPress = delegate(bool pressed)
        {
          if(pressed)
          {
              NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, false);
          }
        };
        
        NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, true);
    }

    void LoadGameAtSlot(int slot)
    {
        // Presses are ignored unless the load menu is open, because the slot buttons keep their
        // handlers after the menu closes.
        if (!loadPanel.enabled)
        {
            return;
        }

        string saveName = string.Empty;
        // Slots without a save have their buttons disabled when the menu opens, so a press from an
        // open menu has slot below saveCount.
        saveName = keysList[slot];

        LoadGamePrompt(saveName);
    }

    void LoadGamePrompt(string saveName)
    {
        NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, true);
        
        //setup labels
        UILabel action = popupPanel.transform.FindChild("Action").GetComponentInChildren<UILabel>();
        // The LoadGame localised string is a format pattern that receives the save name as {0}.
        action.text = string.Format(Local.STR["LoadGame"], saveName);
        
        // yes button
        UIButton[] confirmButton = popupPanel.transform.FindChild("BtnYes").GetComponentsInChildren<UIButton>();
        UILabel confirmButtonLabel = popupPanel.transform.FindChild("BtnYes/Label").GetComponentInChildren<UILabel>();
        confirmButtonLabel.text = Local.STR["Yes"];
        // The closure captures saveName, so each prompt loads the save it was opened for.
        confirmButton[0].onPress = delegate(bool pressed)
        {
          if(pressed)
          {
              // inactivate buttons
              playButton.enabled = false;
              playButton.gameObject.collider.enabled = false;

              loadButton.enabled = false;
              loadButton.gameObject.collider.enabled = false;

              CloseLoadMenu();
              NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, false);
              
              AttemptLoad(saveName);
          }
        };
        
        // No button
        UIButton[] denyButton = popupPanel.transform.FindChild("BtnNo").GetComponentsInChildren<UIButton>();
        UILabel denyButtonLabel = popupPanel.transform.FindChild("BtnNo/Label").GetComponentInChildren<UILabel>();
        denyButtonLabel.text = Local.STR["No"];
        denyButton[0].onPress = delegate(bool pressed)
        {
            if (pressed)
            {
                NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, false);
            }
        };
        
        NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, true);
    }
    
    void QuitApplication()
    {
        Application.Quit();
    }
}
