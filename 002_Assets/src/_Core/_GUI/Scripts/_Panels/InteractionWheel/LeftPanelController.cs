/*
 * Drives the save/load side panel of the options wheel. Start localizes the labels, wires the
 * Load, Save and three slot buttons, then fills keysList from SaveController and writes the slot
 * labels. Pressing Load or Save sets saveMode and enables the matching slots. Pressing a slot
 * opens popupPanel, whose Yes handler saves or loads using that slot index into keysList. Slot i
 * is handled through saveSlotButtons entries i*2 and i*2+1, so each slot object is expected to
 * carry exactly two UIButton components. Reset and ResetSaveButtons restore the button states when
 * the wheel changes panel or hides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeftPanelController : MonoBehaviour
{
    private GameObject btnLoad;
    private GameObject btnSave;
    private GameObject btnSlot1;
    private GameObject btnSlot2;
    private GameObject btnSlot3;
    /// <summary>
    /// Every UIButton component on the three slot objects, two per slot in slot order; the even
    /// entries carry the press handlers and labels.
    /// </summary>
    private List<UIButton>  saveSlotButtons;
    /// <summary>
    /// All UIButton components on BtnSave and BtnLoad, toggled together so that one mode's button
    /// greys out while the other mode's slots are open.
    /// </summary>
    private List<UIButton>  saveUIButtons;
    private List<UIButton>  loadUIButtons;
    /// <summary>
    /// Confirmation popup shared by save and load; its Yes and No handlers are reassigned on every
    /// slot press.
    /// </summary>
    public UIPanel popupPanel;


    /// <summary>
    /// Save name to save data as returned by SaveController; only the keys are used here, copied
    /// into keysList.
    /// </summary>
    private Hashtable savedGames = new Hashtable();
    /// <summary>
    /// Number of existing saves. It decides which slots show a save name and which slots can be
    /// loaded from or written to.
    /// </summary>
    private int saveCount;
    /// <summary>
    /// Save names in the enumeration order of savedGames. Slot i refers to keysList[i] for labels,
    /// loading and overwriting.
    /// </summary>
    private string[] keysList = new string[]{};

    /// <summary>
    /// True after Save was pressed, false after Load. AttemptSaveOrLoad and its Yes handler read it
    /// to pick the action.
    /// </summary>
    private bool saveMode = false;

    void Start () 
    {
        saveSlotButtons = new List<UIButton>();
        saveUIButtons = new List<UIButton>();
        loadUIButtons = new List<UIButton>();

        btnLoad = transform.FindChild("BtnLoad").gameObject;
        btnLoad.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_Load"];

        btnSave = transform.FindChild("BtnSave").gameObject;
        btnSave.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_Save"];

        btnSlot1 = transform.FindChild("BtnSaveSlot1").gameObject;
        btnSlot1.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_SaveSlot1"];

        btnSlot2 = transform.FindChild("BtnSaveSlot2").gameObject;
        btnSlot2.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_SaveSlot2"];

        btnSlot3 = transform.FindChild("BtnSaveSlot3").gameObject;
        btnSlot3.GetComponentInChildren<UILabel>().text = Local.STR["GUI_OptionsPanel_SaveSlot3"];

        // Create a lis to easier control components
        saveSlotButtons.AddRange(btnSlot1.GetComponents<UIButton>());
        // GetComponents returns every UIButton on the object. With two per slot, slot 2 starts at
        // index 2 and slot 3 at index 4.
        saveSlotButtons.AddRange(btnSlot2.GetComponents<UIButton>());
        saveSlotButtons.AddRange(btnSlot3.GetComponents<UIButton>());

        //Adding different press actions for each save/load slot
        saveSlotButtons[0].GetComponent<UIButton>().onPress = (bool pressed) => {
            if (pressed) AttemptSaveOrLoad(0);
        };

        saveSlotButtons[2].GetComponent<UIButton>().onPress = (bool pressed) => {
            if (pressed) AttemptSaveOrLoad(1);
        };                      

        saveSlotButtons[4].GetComponent<UIButton>().onPress = (bool pressed) => {
            if (pressed) AttemptSaveOrLoad(2);
        };
        //Disable the individual game save/load buttons on the side, because only save/load slots should work
        NGUIHacks.SetEnabledStateOnMultipleUIButtonsOnSameGameObject(saveSlotButtons, false);

        // Load and Save react only on press-down, filtered by BtnClicked.
        btnLoad.GetComponent<UIButton>().onPress = (bool down) => {
            BtnClicked(down, OnLoad);
        };

        btnSave.GetComponent<UIButton>().onPress = (bool down) => {
            BtnClicked(down, OnSave);
        };

        loadUIButtons.AddRange(btnLoad.GetComponents<UIButton>());
        saveUIButtons.AddRange(btnSave.GetComponents<UIButton>());

        // Must run after saveSlotButtons is filled, because LoadSavedGameNames writes labels
        // through it.
        LoadSavedGames();
        LoadSavedGameNames();
    }

    /// <summary>
    /// Looks BtnSave up again by name instead of using the btnSave field. This works even if called
    /// before Start has run. OptionsPanelController calls it each time the wheel is shown.
    /// </summary>
    public void EnableSaveButton(bool enable)
    {
        GameObject btnSave = transform.FindChild("BtnSave").gameObject;
        UIButton button = btnSave.GetComponentInChildren<UIButton>();
        button.isEnabled = enable;
    }

    /// <summary>
    /// Replaces savedGames with the current list from SaveController and rebuilds keysList to the
    /// same length. For example, two saves give saveCount 2 and keysList of length 2.
    /// </summary>
    private void LoadSavedGames()
    {
        savedGames = SaveController.get.GetSavegameList();

        saveCount = savedGames.Count;
        keysList = new string[saveCount];
        int n = 0;
        foreach (string key in savedGames.Keys)
        {
            keysList[n] = key;
            n++;
        }
    }

    /// <summary>
    /// Labels exactly three slots. Slot i shows keysList[i] when a save exists for it; otherwise it
    /// shows its default localized name. For example, with saveCount 1, slot 1 shows the save name
    /// and slots 2 and 3 show their defaults.
    /// </summary>
    private void LoadSavedGameNames()
    {
        for (int i=0; i<3; i++)
        {
            if (i < saveCount)
            {
                string buttonText = string.Empty;
                buttonText += keysList[i];
                UIButton button = saveSlotButtons[i*2];
                SetLabelOnButton(ref button, buttonText);
            }
            else
            {
                UIButton button = saveSlotButtons[i*2];
                SetLabelOnButton(ref button, Local.STR["GUI_OptionsPanel_SaveSlot" + (i+1).ToString()]);
            }
        }
    }

    /// <summary>
    /// Changes only the first UILabel found under the button, and silently does nothing if there is
    /// none.
    /// </summary>
    private void SetLabelOnButton(ref UIButton button, string text)
    {
        UILabel label = button.GetComponentInChildren<UILabel>();

        if (label != null)
        {
            label.text = text;
        }
    }

    /// <summary>
    /// Hide save/load slots
    /// </summary>
    public void Reset()
    {
        // Both mode buttons come back and every slot is disabled, returning the panel to its idle
        // state. OptionsPanelController calls this when a switch back to Center finishes.
        NGUIHacks.SetEnabledStateOnMultipleUIButtonsOnSameGameObject(saveUIButtons, true);
        NGUIHacks.SetEnabledStateOnMultipleUIButtonsOnSameGameObject(loadUIButtons, true);

        NGUIHacks.SetEnabledStateOnMultipleUIButtonsOnSameGameObject(saveSlotButtons, false);
    }

    void BtnClicked(bool down, System.Action action)
    {
        if (!down) 
            return;

        action();
    }

    /// <summary>
    /// Load mode greys out Save and enables only slots that hold a save, so LoadFromSlot can index
    /// keysList directly.
    /// </summary>
    void OnLoad()
    {
        saveMode = false;

        NGUIHacks.SetEnabledStateOnMultipleUIButtonsOnSameGameObject(saveUIButtons, false);
        NGUIHacks.SetEnabledStateOnMultipleUIButtonsOnSameGameObject(saveSlotButtons, true);

        // Enable for all slots that have actual save games
        for (int i=0; i<3; i++)
        {
            if (i < saveCount)
            {
                // Buttons
                saveSlotButtons[i*2].enabled = true;
                // Colour and collider are changed along with enabled, so a disabled slot looks
                // inactive and cannot receive clicks. Both components of the slot are handled.
                saveSlotButtons[i*2].UpdateColor(true, true);
                saveSlotButtons[i*2].gameObject.collider.enabled = true;

                saveSlotButtons[(i*2)+1].enabled = true;
                saveSlotButtons[(i*2)+1].UpdateColor(true, true);
                saveSlotButtons[(i*2)+1].gameObject.collider.enabled = true;
            }
            else
            {
                saveSlotButtons[i*2].enabled = false;
                saveSlotButtons[i*2].UpdateColor(false, true);
                saveSlotButtons[i*2].gameObject.collider.enabled = false;

                saveSlotButtons[(i*2)+1].enabled = false;
                saveSlotButtons[(i*2)+1].UpdateColor(false, true);
                saveSlotButtons[(i*2)+1].gameObject.collider.enabled = false;
            }
        }
    }

    /// <summary>
    /// Save mode greys out Load and opens the filled slots plus one free slot, up to three in
    /// total.
    /// </summary>
    void OnSave()
    {
        saveMode = true;

        NGUIHacks.SetEnabledStateOnMultipleUIButtonsOnSameGameObject(loadUIButtons, false);
        NGUIHacks.SetEnabledStateOnMultipleUIButtonsOnSameGameObject(saveSlotButtons, true);

        // Enable the next available save slot
        int slotToEnable = 0;
        // For example, saveCount 0 opens slot 1 only, saveCount 1 opens slots 1 and 2, and
        // saveCount 3 or more is capped to all three.
        slotToEnable += (saveCount + 1);

        if (slotToEnable > 3)
            slotToEnable = 3;

        // Every slot is disabled first, so slots beyond the limit stay off even if OnLoad had
        // enabled them.
        foreach (UIButton button in saveSlotButtons)
        {
            button.enabled = false;
            button.UpdateColor(false, true);
            button.gameObject.collider.enabled = false;
        }

        for (int i=0; i<slotToEnable; i++)
        {
            saveSlotButtons[i*2].enabled = true;
            saveSlotButtons[i*2].UpdateColor(true, true);
            saveSlotButtons[i*2].gameObject.collider.enabled = true;

            saveSlotButtons[(i*2)+1].enabled = true;
            saveSlotButtons[(i*2)+1].UpdateColor(true, true);
            saveSlotButtons[(i*2)+1].gameObject.collider.enabled = true;
        }
    }

    /// <summary>
    /// Shows the confirmation popup for a slot. fileName stays empty for a slot without a save, and
    /// it only appears in the load text.
    /// </summary>
    private void AttemptSaveOrLoad(int slotIndex)
    {
        NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, true);
        string fileName = string.Empty;
        if (slotIndex < keysList.Length) fileName = keysList[slotIndex];
        
        // An empty sType means save mode. Load mode fills the save name into the localized
        // LoadGame format string.
        string sType = saveMode ? string.Empty : "load";
        if (string.IsNullOrEmpty(sType))
        {
            popupPanel.transform.FindChild("Action").GetComponentInChildren<UILabel>().text = Local.STR["SaveGame"];
        }
        else
        {
            popupPanel.transform.FindChild("Action").GetComponentInChildren<UILabel>().text = string.Format(Local.STR["LoadGame"], fileName);
        }

        // Yes
        UIButton[] btnYesList =  popupPanel.transform.FindChild("BtnYes").GetComponentsInChildren<UIButton>();
        // Yes is wired through the first UIButton under BtnYes. Assigning onPress replaces the
        // handler from the previous slot press, so only the latest slot index is acted on.
        UILabel yesBtnLabel = popupPanel.transform.FindChild("BtnYes/Label").GetComponentInChildren<UILabel>();
        yesBtnLabel.text = Local.STR["Yes"];
        btnYesList[0].onPress = (bool pressed) => 
        {
            if (pressed)
            {
                NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, false);

                // saveMode is read when Yes is pressed, not when the popup opened.
                if (saveMode)
                {
                    SaveAtSlot(slotIndex);
                }
                else
                {
                    LoadFromSlot(slotIndex);
                }
            }
        };

        // No
        UIButton[] btnNoList =  popupPanel.transform.FindChild("BtnNo").GetComponentsInChildren<UIButton>();
        // No only hides the popup. The slot buttons keep whatever state the current mode gave
        // them.
        UILabel noBtnLabel = popupPanel.transform.FindChild("BtnNo/Label").GetComponentInChildren<UILabel>();
        noBtnLabel.text = Local.STR["No"];
        btnNoList[0].onPress = (bool pressed) => 
        {
            if (pressed)
            {
                NGUIHacks.SetEnabledStateOnPanelAndButtons(popupPanel, false);
            }
        };
    }

    /// <summary>
    /// Overwrites an occupied slot by deleting its save before writing a new one. Writing to an
    /// empty slot adds a save.
    /// </summary>
    void SaveAtSlot(int slotIndex)
    {
        Debug.Log("Saving game at slot " + slotIndex);

        bool deleteSlot = false;
        if (slotIndex < keysList.Length)
        {
            deleteSlot = true;
        }

        string sceneName = Application.loadedLevelName;

        if (deleteSlot)
        {
            SaveController.get.Delete(keysList[slotIndex]);
        }

        // The save name is the scene name, a newline and the current time. This name becomes the
        // slot label after the refresh below.
        SaveController.get.Save(sceneName + "\n" + System.DateTime.Now);

        // Reload the key list and labels, then rerun OnSave so the next free slot opens. For
        // example, after the first save saveCount becomes 1 and slots 1 and 2 become enabled.
        LoadSavedGames();
        LoadSavedGameNames();

        OnSave();
    }

    /// <summary>
    /// Re-enables only the Load and Save buttons and leaves the slots as they are. Used when the
    /// whole wheel hides.
    /// </summary>
    public void ResetSaveButtons()
    {
        NGUIHacks.SetEnabledStateOnMultipleUIButtonsOnSameGameObject(saveUIButtons, true);
        NGUIHacks.SetEnabledStateOnMultipleUIButtonsOnSameGameObject(loadUIButtons, true);
    }

    void LoadFromSlot(int slotIndex)
    {
        Debug.Log("Loading game from slot " + slotIndex);
        // Relies on OnLoad having enabled only slots with an index below keysList.Length.
        SaveController.get.Load(keysList[slotIndex]);
    }

    /// <summary>
    /// Pressing anywhere on this panel rotates the wheel so the left panel comes to the front.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            HUDController.singleton.optionsPanel.SwitchTo(OptionsPanelController.Target.Left);
        }
    }
}
