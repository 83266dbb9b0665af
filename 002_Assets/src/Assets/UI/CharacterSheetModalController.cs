/*
 * Drives the character sheet modal. On the first Toggle or Show it finds each button's
 * "Background" sprite (and, for inventory buttons, a "Count" label) and attaches press handlers.
 * Each Show then fills the god power, fighting skill and inventory slots from InfoController
 * variables and ItemsController, totals coins over seven stored variables, and tweens in the
 * character model that matches Player.get.templateID. Show and Hide share a locked flag that a
 * coroutine sets for 1.3 or 0.3 seconds, so quick repeat requests are dropped. When playing as
 * Sigrid, fixed icons replace the slots that would otherwise be driven by variables.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterSheetModalController : MonoBehaviour, IUIModal
{
    /// <summary>
    /// SetupReferences indexes elements 0 to 2 of the god power and skill arrays and 0 to 3 of the
    /// inventory array directly, so at least that many buttons must be assigned.
    /// </summary>
    public UIButton[] gpButtons = new UIButton[0];
    public UIButton[] fsButtons = new UIButton[0];
    public UIButton[] inventoryButtons = new UIButton[0];

    /// <summary>
    /// Filled by SetupReferences from each button's "Background" child and empty until then, so the
    /// Show methods depend on setup having run first.
    /// </summary>
    private UISprite[] gpImages = new UISprite[0];
    private UISprite[] fsImages = new UISprite[0];
    private UISprite[] inventoryImages = new UISprite[0];
    /// <summary>
    /// Created with four entries in SetupReferences to match the fixed four inventory slots used in
    /// ShowInventoryItems.
    /// </summary>
    private UILabel[] inventoryCounts = new UILabel[0];

    /// <summary>
    /// Invoked with this modal on Show and Hide; they default to no-ops so they can be called
    /// without a null check.
    /// </summary>
    public ModalController.Transition onShow = _ => { };
    public ModalController.Transition onHide = _ => { };

    public Texture2D sigridTyrGodIcon;
    public Texture2D sigridFreyaGodIcon;
    /// <summary>
    /// Indexed by God enum value minus 3, e.g. a stored GodPower value of 4.0 rounds to 4 and picks
    /// element 1.
    /// </summary>
    public Texture2D[] godPowerImages = new Texture2D[0];
    public Texture2D sigridAxeSkillIcon;
    public Texture2D sigridHeavySkillIcon;
    /// <summary>
    /// Indexed by FightSkill enum value minus 2, e.g. a stored FightSkill value of 2.0 picks
    /// element 0.
    /// </summary>
    public Texture2D[] fightSkillImages = new Texture2D[0];
    public Texture2D sigridGiftIcon;
    public CharacterSheetInfoPopup infoPopup;

    public UIPanel panel
    {
        get
        {
            return _panel;
        }
    }

    public GameObject erik;
    public GameObject erikAdult;
    public GameObject sigrid;

    /// <summary>
    /// Set by Show and cleared by Hide; Toggle uses it to pick which of the two to call.
    /// </summary>
    private bool isVisible = false;
    /// <summary>
    /// True while LockForSeconds runs; Show and Hide both return early while it is set.
    /// </summary>
    private bool locked = false;
    private UIPanel _panel;
    public UIImageButton closeBtn;

    /// <summary>
    /// Per-slot flags written in ShowInventoryItems; the press handlers check them before indexing
    /// items, so an empty slot opens no popup.
    /// </summary>
    private bool[] inventorySlotUsed = new bool[0];
    /// <summary>
    /// Inventory snapshot taken at the last non-Sigrid Show; the press handlers read from it, so
    /// popups reflect the inventory as it was when the sheet opened.
    /// </summary>
    private InventoryObject[] items = new InventoryObject[0];

    /// <summary>
    /// Reads the player's current template on every access, so the result can differ between Show
    /// and a later button press.
    /// </summary>
    private bool isPlayingAsSigrid
    {
        get
        {
            return Player.get.templateID == TemplateID.Sigrid;
        }
    }

    private bool sigridHasGift
    {
        get
        {
            return InfoController.get.IsVariableSet("GaveGiftToSigrid");
        }
    }

    void Awake()
    {
    }

    /// <summary>
    /// Guards SetupReferences so it runs only once; both Toggle and Show check this flag.
    /// </summary>
    private bool setup = false;

    /// <summary>
    /// Press handlers are assigned with = and so replace any earlier ones, but closeBtn uses +=,
    /// which is why the setup flag must keep this method from running twice.
    /// </summary>
    private void SetupReferences()
    {
        gpImages = new UISprite[gpButtons.Length];
        fsImages = new UISprite[fsButtons.Length];
        inventoryImages = new UISprite[inventoryButtons.Length];

        for (int i = 0; i < gpButtons.Length; i++)
        {
            // Every slot starts hidden and disabled; ShowGodPowers later enables only the slots
            // that are filled.
            gpImages[i] = gpButtons[i].gameObject.transform.FindChild("Background").GetComponent<UISprite>();
            gpImages[i].enabled = false;
            gpButtons[i].enabled = false;
        }

        // Handlers re-read the stored variables at press time instead of using what Show drew, and
        // they ignore the pressed flag. The stored float is rounded, cast to God to build the
        // localization key prefix, and offset by 3 to index the image.
        gpButtons[0].onPress = pressed =>
        {
            if (!isPlayingAsSigrid)
            {
                bool gp1IsSet = InfoController.get.IsVariableSet("HasGodPower_0");
                if (gp1IsSet)
                {
                    string godName = ((God)(Mathf.RoundToInt(InfoController.get.GetVariable<float>("GodPower_0")))).ToString();

                    string header = Local.STR[godName + "_Choice_Header"];
                    string description = Local.STR[godName + "_Info_ShortDescription"];

                    int godPowerIndex = Mathf.RoundToInt(InfoController.get.GetVariable<float>("GodPower_0")) - 3;

                    infoPopup.Show(header, description, godPowerImages[godPowerIndex].name);
                }
            }
            else
            {
                // As Sigrid, the first two slots always show fixed entries, whatever god powers
                // are stored.
                string header = Local.STR["Tyr_Choice_Sigrid_Header"];
                string description = Local.STR["Tyr_Sigrid_Info_ShortDescription"];

                infoPopup.Show(header, description, sigridTyrGodIcon.name);
            }
        };
        gpButtons[1].onPress = pressed =>
        {
            if (!isPlayingAsSigrid)
            {
                bool gp2IsSet = InfoController.get.IsVariableSet("HasGodPower_1");
                if (gp2IsSet)
                {
                    string godName = ((God)(Mathf.RoundToInt(InfoController.get.GetVariable<float>("GodPower_1")))).ToString();

                    string header = Local.STR[godName + "_Choice_Header"];
                    string description = Local.STR[godName + "_Info_ShortDescription"];

                    int godPowerIndex = Mathf.RoundToInt(InfoController.get.GetVariable<float>("GodPower_1")) - 3;

                    infoPopup.Show(header, description, godPowerImages[godPowerIndex].name);
                }
            }
            else
            {
                string header = Local.STR["Freya_Choice_Sigrid_Header"];
                string description = Local.STR["Freya_Sigrid_Info_ShortDescription"];

                infoPopup.Show(header, description, sigridFreyaGodIcon.name);
            }
        };
        // The third slot has no Sigrid case, so pressing it while playing as Sigrid does nothing.
        gpButtons[2].onPress = pressed =>
        {
            bool gp3IsSet = InfoController.get.IsVariableSet("HasGodPower_2");
            if (gp3IsSet && !isPlayingAsSigrid)
            {
                string godName = ((God)(Mathf.RoundToInt(InfoController.get.GetVariable<float>("GodPower_2")))).ToString();

                string header = Local.STR[godName + "_Choice_Header"];
                string description = Local.STR[godName + "_Info_ShortDescription"];

                int godPowerIndex = Mathf.RoundToInt(InfoController.get.GetVariable<float>("GodPower_2")) - 3;

                infoPopup.Show(header, description, godPowerImages[godPowerIndex].name);
            }
        };

        for (int i = 0; i < fsButtons.Length; i++)
        {
            fsImages[i] = fsButtons[i].gameObject.transform.FindChild("Background").GetComponent<UISprite>();
            fsImages[i].enabled = false;
            fsButtons[i].enabled = false;
        }

        // Uses the same pattern as the god power handlers, but with the FightSkill enum, a
        // "_Skill_" key infix and an offset of 2.
        fsButtons[0].onPress = pressed =>
        {
            if (!isPlayingAsSigrid)
            {
                bool fs1IsSet = InfoController.get.IsVariableSet("HasFightingSkill_0");
                if (fs1IsSet)
                {
                    string fsName = ((FightSkill)(Mathf.RoundToInt(InfoController.get.GetVariable<float>("FightSkill_0")))).ToString();

                    string header = Local.STR[fsName + "_Skill_Choice_Header"];
                    string description = Local.STR[fsName + "_Skill_Info_ShortDescription"];

                    int fightSkillIndex = Mathf.RoundToInt(InfoController.get.GetVariable<float>("FightSkill_0")) - 2;

                    infoPopup.Show(header, description, fightSkillImages[fightSkillIndex].name);
                }
            }
            else
            {
                string header = Local.STR["Throw_Skill_Sigrid_Choice_Header"];
                string description = Local.STR["Throw_Skill_Sigrid_Info_ShortDescription"];

                infoPopup.Show(header, description, sigridAxeSkillIcon.name);
            }
        };
        fsButtons[1].onPress = pressed =>
        {
            if (!isPlayingAsSigrid)
            {
                bool fs2IsSet = InfoController.get.IsVariableSet("HasFightingSkill_1");
                if (fs2IsSet)
                {
                    string fsName = ((FightSkill)(Mathf.RoundToInt(InfoController.get.GetVariable<float>("FightSkill_1")))).ToString();

                    string header = Local.STR[fsName + "_Skill_Choice_Header"];
                    string description = Local.STR[fsName + "_Skill_Info_ShortDescription"];

                    int fightSkillIndex = Mathf.RoundToInt(InfoController.get.GetVariable<float>("FightSkill_1")) - 2;

                    infoPopup.Show(header, description, fightSkillImages[fightSkillIndex].name);
                }
            }
            else
            {
                string header = Local.STR["Heavy_Skill_Sigrid_Choice_Header"];
                string description = Local.STR["Heavy_Skill_Sigrid_Info_ShortDescription"];

                infoPopup.Show(header, description, sigridHeavySkillIcon.name);
            }
        };
        // As with god powers, the third skill slot shows nothing while playing as Sigrid.
        fsButtons[2].onPress = pressed =>
        {
            bool fs3IsSet = InfoController.get.IsVariableSet("HasFightingSkill_2");
            if (fs3IsSet && !isPlayingAsSigrid)
            {
                string fsName = ((FightSkill)(Mathf.RoundToInt(InfoController.get.GetVariable<float>("FightSkill_2")))).ToString();

                string header = Local.STR[fsName + "_Skill_Choice_Header"];
                string description = Local.STR[fsName + "_Skill_Info_ShortDescription"];

                int fightSkillIndex = Mathf.RoundToInt(InfoController.get.GetVariable<float>("FightSkill_2")) - 2;

                infoPopup.Show(header, description, fightSkillImages[fightSkillIndex].name);
            }
        };

        // The inventory always has four slots, whatever the length of inventoryButtons;
        // inventoryCounts is sized to match.
        inventorySlotUsed = new bool[4];
        inventoryCounts = new UILabel[4];
        for (int i = 0; i < inventorySlotUsed.Length; i++)
        {
            inventorySlotUsed[i] = false;
        }

        for (int i = 0; i < inventoryButtons.Length; i++)
        {
            inventoryImages[i] = inventoryButtons[i].gameObject.transform.FindChild("Background").GetComponent<UISprite>();
            inventoryImages[i].enabled = false;
            inventoryButtons[i].enabled = false;

            // Each inventory button also needs a "Count" child label for the stack size; it starts
            // blank and hidden.
            inventoryCounts[i] = inventoryButtons[i].gameObject.transform.FindChild("Count").GetComponent<UILabel>();
            inventoryCounts[i].text = string.Empty;
            inventoryCounts[i].enabled = false;
        }

        inventoryButtons[0].onPress = (pressed) =>
        {
            // Inventory handlers act only on press-down (pressed is true) and only when the slot
            // holds an item.
            if (inventorySlotUsed[0] && pressed && !isPlayingAsSigrid)
            {
                // Keys are built from the item name, e.g. an item named X gives
                // "Inventory_X_Header" and "Inventory_X_Description".
                string header = Local.STR["Inventory_" + items[0].name + "_Header"];
                string description = Local.STR["Inventory_" + items[0].name + "_Description"];

                string iconName = items[0].icon.name;

                infoPopup.Show(header, description, iconName);
            }

            // Only slot 0 has a Sigrid case; it shows the gift entry once the GaveGiftToSigrid
            // variable is set.
            if (isPlayingAsSigrid && sigridHasGift)
            {
                string header = Local.STR["Inventory_Sigrid_SigridGift_Header"];
                string description = Local.STR["Inventory_Sigrid_SigridGift_Description"];

                string iconName = sigridGiftIcon.name;

                infoPopup.Show(header, description, iconName);
            }
        };
        inventoryButtons[1].onPress = (pressed) =>
        {
            if (inventorySlotUsed[1] && pressed && !isPlayingAsSigrid)
            {
                string header = Local.STR["Inventory_" + items[1].name + "_Header"];
                string description = Local.STR["Inventory_" + items[1].name + "_Description"];

                string iconName = items[1].icon.name;

                infoPopup.Show(header, description, iconName);
            }
        };
        inventoryButtons[2].onPress = (pressed) =>
        {
            if (inventorySlotUsed[2] && pressed && !isPlayingAsSigrid)
            {
                string header = Local.STR["Inventory_" + items[2].name + "_Header"];
                string description = Local.STR["Inventory_" + items[2].name + "_Description"];

                string iconName = items[2].icon.name;

                infoPopup.Show(header, description, iconName);
            }
        };
        inventoryButtons[3].onPress = (pressed) =>
        {
            if (inventorySlotUsed[3] && pressed && !isPlayingAsSigrid)
            {
                string header = Local.STR["Inventory_" + items[3].name + "_Header"];
                string description = Local.STR["Inventory_" + items[3].name + "_Description"];

                string iconName = items[3].icon.name;

                infoPopup.Show(header, description, iconName);
            }
        };

        // Show and Hide never change this flag afterwards; they call onShow and onHide instead.
        _panel = GetComponent<UIPanel>();
        _panel.enabled = true;
        // Added with +=, so Hide runs alongside any other handlers already on the close button.
        closeBtn.onPress += Hide;

        setup = true;
    }

    public void Toggle()
    {
        // Ignored while time is stopped (timeScale zero or below), so the sheet cannot be toggled
        // while the game is paused.
        if (Time.timeScale <= 0) return;

        if (!setup)
        {
            SetupReferences();
        }

        if (isVisible)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    public void Show()
    {
        // Returns with no effect while locked or while any of the HUD overlays below is showing,
        // so the sheet never opens on top of them.
        if (locked) return;

        if (HUDController.singleton.showingOptions)
            return;

        if (HUDController.singleton.showingNotification)
            return;

        if (HUDController.singleton.showingLookAt)
            return;

        if (HUDController.singleton.showingInteractionMenu)
            return;

        if (HUDController.singleton.showingSkillsOrGodChoice)
            return;

        if (HUDController.singleton.showingHelp)
            return;

        if (!setup)
        {
            SetupReferences();
        }

        // Runs the lock on HUDController's coroutine runner; a Hide within 1.3 seconds of this
        // Show is ignored.
        HUDController.singleton.StartCoroutine(LockForSeconds(1.3f));
        isVisible = true;

        // The slots are refreshed from current state on every Show, so changes made since the last
        // opening appear.
        ShowGodPowers();
        ShowFightingSkills();
        ShowInventoryItems();

        //Show coins
        var t = panel.transform.FindChild("CoinObject");
        // The coin object is optional; its renderer is turned on here and off in Hide.
        if (t != null)
        {
            t.gameObject.renderer.enabled = true;
        }

        //Show coin label
        UpdateCoinLabel();

        // onShow runs after all slots and the coin label are filled but before the character model
        // is placed.
        onShow(this);

        //Show character
        ShowCharacter();
    }

    /// <summary>
    /// Public so the coin total can be refreshed without reopening the sheet.
    /// </summary>
    public void UpdateCoinLabel()
    {
        int totalCoinAmount = GetTotalCoinsOverAllScenes();
        SetCoinLabel(totalCoinAmount);
    }

    private void SetCoinLabel(int amount)
    {
        // Looked up under this game object, whereas the coin object is looked up under the panel's
        // transform; a missing label is skipped.
        var t = gameObject.transform.FindChild("CoinLabel");
        if (t != null)
        {
            t.gameObject.GetComponent<UILabel>().text = amount.ToString();
        }
    }

    private void ShowGodPowers()
    {
        // As Sigrid, slots 0 and 1 always show the two fixed icons and slot 2 is hidden.
        if(isPlayingAsSigrid)
        {
            gpButtons[0].enabled = true;
            gpImages[0].spriteName = sigridTyrGodIcon.name;
            gpImages[0].enabled = true;

            gpButtons[1].enabled = true;
            gpImages[1].spriteName = sigridFreyaGodIcon.name;
            gpImages[1].enabled = true;

            gpButtons[2].enabled = false;
            gpImages[2].enabled = false;
        }
        else
        {
            // Slot i is shown only when HasGodPower_i is set; e.g. GodPower_1 stored as 5.0 rounds
            // to 5 and uses godPowerImages[2].
            for (int i = 0; i < gpButtons.Length; i++)
            {
                bool gpIsSet = HasGodPowerAt(i);
                if (gpIsSet)
                {
                    gpButtons[i].enabled = true;
                    int godPowerIndex = Mathf.RoundToInt(InfoController.get.GetVariable<float>("GodPower_" + i)); // index at God enum
                    godPowerIndex = godPowerIndex - 3; // index at godPowerImages
                    gpImages[i].spriteName = godPowerImages[godPowerIndex].name;
                    gpImages[i].enabled = true;
                }
                else
                {
                    gpButtons[i].enabled = false;
                    gpImages[i].enabled = false;
                }
            }
        }        
    }

    private void ShowFightingSkills()
    {
        if(isPlayingAsSigrid)
        {
            fsButtons[0].enabled = true;
            fsImages[0].spriteName = sigridAxeSkillIcon.name;
            fsImages[0].enabled = true;

            fsButtons[1].enabled = true;
            fsImages[1].spriteName = sigridHeavySkillIcon.name;
            fsImages[1].enabled = true;

            fsButtons[2].enabled = false;
            fsImages[2].enabled = false;
        }
        else
        {
            // Slot i is shown only when HasFightingSkill_i is set; e.g. FightSkill_0 stored as 3.0
            // uses fightSkillImages[1].
            for (int i = 0; i < fsButtons.Length; i++)
            {
                bool fsIsSet = HasFightingSkillAt(i);
                if (fsIsSet)
                {
                    fsButtons[i].enabled = true;
                    int fightSkillIndex = Mathf.RoundToInt(InfoController.get.GetVariable<float>("FightSkill_" + i)); // index at FightSkill enum
                    fightSkillIndex = fightSkillIndex - 2; // index at fightSkillImages
                    fsImages[i].spriteName = fightSkillImages[fightSkillIndex].name;
                    fsImages[i].enabled = true;
                }
                else
                {
                    fsButtons[i].enabled = false;
                    fsImages[i].enabled = false;
                }
            }
        }        
    }

    private void ShowInventoryItems()
    {
        if(isPlayingAsSigrid)
        {
            // As Sigrid, all four slots are hidden first and then only the gift icon in slot 0 is
            // shown; items and inventorySlotUsed keep their old values, which the handlers ignore
            // while playing as Sigrid.
            for(int i = 0; i < 4; ++i)
            {
                inventoryImages[i].enabled = false;
                inventoryCounts[i].enabled = false;
            }

            if (sigridHasGift)
            {
                inventoryImages[0].spriteName = sigridGiftIcon.name;
                inventoryImages[0].enabled = true;
            }
        }
        else
        {
            items = ItemsController.get.GetCurrentInventory();

            for (int i = 0; i < inventorySlotUsed.Length; i++)
            {
                // A slot counts as used when the inventory has an item at its index; with 2 items,
                // slots 0 and 1 are used and slots 2 and 3 are not.
                inventorySlotUsed[i] = i < items.Length;
            }

            int totalItems = items.Length;
            // More than four items are logged and clamped, so only the first four are drawn.
            if (totalItems > 4)
            {
                Debug.LogError("There are " + totalItems + " items in the inventory!, there is only room for 4\nsome variables are likely not cleared properly");
                totalItems = 4;
            }

            for (int i = 0; i < totalItems; i++)
            {
                inventoryImages[i].spriteName = items[i].icon.name;

                // The count shows only for stacks above one; a single item hides the label.
                if (items[i].count > 1)
                {
                    inventoryCounts[i].text = items[i].count + "";
                    inventoryCounts[i].enabled = true;
                }
                else
                {
                    inventoryCounts[i].enabled = false;
                }

                inventoryImages[i].enabled = true;
            }

            // Slots after the last item are hidden, which clears icons left over from an earlier,
            // larger inventory.
            for (int i = totalItems; i < 4; i++)
            {
                inventoryImages[i].enabled = false;
                inventoryCounts[i].enabled = false;
            }
        }        
    }

    private bool HasGodPowerAt(int index)
    {
        return InfoController.get.IsVariableSet("HasGodPower_" + index);
    }

    private bool HasFightingSkillAt(int index)
    {
        return InfoController.get.IsVariableSet("HasFightingSkill_" + index);
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the lock lasts longer while time is slowed.
    /// </summary>
    private IEnumerator LockForSeconds(float t)
    {
        locked = true;
        yield return new WaitForSeconds(t);
        locked = false;
    }

    /// <summary>
    /// Shows the model that matches the player template and tweens it from 80% scale and a half
    /// turn to its current pose.
    /// </summary>
    private void ShowCharacter()
    {
        // Adult Erik and Sigrid are reset to a local y of -130 on every Show; erik keeps its
        // position.
        erikAdult.transform.localPosition = new Vector3(erikAdult.transform.localPosition.x, -130, erikAdult.transform.localPosition.z);
        sigrid.transform.localPosition = new Vector3(sigrid.transform.localPosition.x, -130, sigrid.transform.localPosition.z);

        // All three models are deactivated first so that only the chosen one ends up active.
        erik.SetActive(false);
        erikAdult.SetActive(false);
        sigrid.SetActive(false);

        GameObject currentCharacter = null;

        bool firstPersonCharacter = false;

        switch (Player.get.templateID)
        {
            case TemplateID.Player:
                currentCharacter = erik;
                firstPersonCharacter = true;
                break;
            case TemplateID.ErikAdult:
                currentCharacter = erikAdult;
                firstPersonCharacter = true;
                break;
            case TemplateID.Sigrid:
                currentCharacter = sigrid;
                break;
            default:
                Debug.LogError("Couldn't determine character model to show on character sheet! " + Player.get.templateID + " has no matches!");
                break;
        }

        // An unmatched template leaves every model hidden and skips the tween.
        if (currentCharacter == null) return;

        currentCharacter.SetActive(true);
        currentCharacter.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;

        // The current transform is the target; e.g. a scale of 1 starts at 0.8, and a yaw of 30
        // starts at -150 and turns into place over one second with expo ease-out.
        var targetScale = currentCharacter.transform.localScale;
        var startScale = currentCharacter.transform.localScale * 0.8f;

        var targetRotation = currentCharacter.transform.localRotation.eulerAngles;
        var startRotation = targetRotation - new Vector3(0, 180, 0);

        Tweening.Tween(this, 1f, Tweening.Type.ExpoEaseOut, (t) =>
        {
            currentCharacter.transform.localScale = t.FromTo(startScale, targetScale);
            currentCharacter.transform.localRotation = t.FromToRotation(startRotation, targetRotation);
        });

        // Only the two Erik templates get the goggles and sword check; those meshes are found by
        // case-insensitive game object name.
        if (firstPersonCharacter == true)
        {
            bool anachronismEnabled = InfoController.get.IsVariableSet("AnachronismEnabled");
            // The sword is shown only for adult Erik and only when HasSword is set.
            bool swordOutside = InfoController.get.IsVariableSet("HasSword") && Player.get.templateID == TemplateID.ErikAdult;

            MeshRenderer[] renderers = currentCharacter.GetComponentsInChildren<MeshRenderer>();

            MeshRenderer goggles = null;
            MeshRenderer sword = null;

            for (int i = 0; i < renderers.Length; ++i)
            {
                if (renderers[i].gameObject.name.ToLower() == "chronogoggles")
                {
                    goggles = renderers[i];
                }
                else if (renderers[i].gameObject.name.ToLower() == "sword")
                {
                    sword = renderers[i];
                }
            }

            // A missing goggles or sword renderer is skipped.
            if (goggles != null)
            {
                goggles.enabled = anachronismEnabled;
            }

            if (sword != null)
            {
                sword.enabled = swordOutside;
            }
        }
    }

    /// <summary>
    /// Fades a sprite in from transparent while sliding it 20 units from the left over half a
    /// second; delay is scaled by 0.4, so a delay of 2 starts it after 0.8 seconds.
    /// </summary>
    private void AnimateLabel(UISprite label, float delay)
    {
        var target = label.transform.localPosition;
        var start = target - new Vector3(20, 0, 0);

        label.alpha = 0;

        Tweening.Tween(this, 0.5f, Tweening.Type.ExpoEaseOut, (t) =>
        {
            label.alpha = t.FromTo(0f, 1f);
            label.transform.localPosition = t.FromTo(start, target);
        }, new TweenConfig()
        {
            delay = delay * 0.4f
        });
    }

    /// <summary>
    /// Obeys the same lock as Show, then sets its own 0.3 second lock and hides all models and the
    /// coin object.
    /// </summary>
    public void Hide()
    {
        if (locked) return;

        HUDController.singleton.StartCoroutine(LockForSeconds(0.3f));
        isVisible = false;
        onHide(this);

        erik.SetActive(false);
        erikAdult.SetActive(false);
        sigrid.SetActive(false);

        //Hide coins
        var t = panel.transform.FindChild("CoinObject");
        if (t != null)
        {
            t.gameObject.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Adds the coin variables of seven scenes, each stored as a float and rounded first; e.g. 3.0
    /// and 4.6 give 3 and 5, for a total of 8.
    /// </summary>
    private int GetTotalCoinsOverAllScenes()
    {
        int coinsInScene1 = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Dannevirke"));
        int coinsInScene2 = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_EnglishBeach"));
        int coinsInScene3 = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Lindisfarne"));
        int coinsInScene4 = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_PrisonBreak"));
        int coinsInScene5 = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Village"));
        int coinsInScene6 = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_VillageNight"));
        int coinsInScene7 = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_VillageWinter"));

        return coinsInScene1 + coinsInScene2 + coinsInScene3 + coinsInScene4 + coinsInScene5 + coinsInScene6 + coinsInScene7;
    }

    /// <summary>
    /// Explicit IUIModal implementation that returns this component's game object.
    /// </summary>
    GameObject IUIModal.gameObject
    {
        get { return this.gameObject; }
    }
}
