/*
 * Turns game events into HUD reactions: string signals from MainController and changes to named
 * InfoController variables become popups, achievement records and stored counters. Clicking a
 * trigger box, conversation agent or bystander opens a context menu. Its grab, talk, anachronism
 * and look callbacks act on the target stored when the menu opened, and closing the menu drops
 * that target. A chrono attempt keeps its agent or trigger box in a separate cache, so the later
 * success handling can test it, fade it out and record it. Quest text is shown at start and
 * refreshed one frame after the quest state changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameGUI : IngameGUI
{
    #region Members


    /// <summary>
    /// Handle of the registered main GUI block; null means it is not shown, which ShowMainBlock and
    /// HideMainBlock use as their guard.
    /// </summary>
    protected GUIController.GUIBlock mainBlock;

    // for checking id the player has changed their choice of fighting skill
    private float lastFS;

    // context menu
    private ContextMenuConfig contextMenu;
    /// <summary>
    /// Backing flag that ClearContextMenu checks, so clearing an already closed menu changes
    /// nothing, not even the busy window.
    /// </summary>
    private bool _showingContextMenu;
    /// <summary>
    /// Time.time deadline set one second after the menu closes; contextMenuIsBusy reads it.
    /// </summary>
    private float lastBusyTime;

    // triggerbox (variable interaction) stuff
    IClickable clickableTriggerBoxTarget;
    
    // conversation stuff
    Agent conversationAgentTarget;
    /// <summary>
    /// Passed unchanged to Player.TalkTo when the talk option is picked.
    /// </summary>
    bool conversationAgentTargetRun;
    
    // chrono stuff
    Agent cachedAnachronisticAgent;
    /// <summary>
    /// DoAnachronistic fills these two, and at most one is non-null. ClearContextMenu does not
    /// reset them, so they outlive the menu for the chrono success handling.
    /// </summary>
    TriggerBox cachedAnachronisticTriggerBox;
	
    // thing the player is currently inspecting
    InspectionID currentInspectionTargetID;
    /// <summary>
    /// Prefab that SpawnChronoParticlesAt instantiates; if it is unassigned, no particles spawn and
    /// no sound plays.
    /// </summary>
    public GameObject chronoParticles; // when the object disappears
    
    /// <summary>
    /// Last GodPowerChoice value handled, so GodChosen skips repeated notifications of the same
    /// value.
    /// </summary>
    private float lastGP;
    #endregion    
    #region Public Properties


    /// <summary>
    /// Casts the shared IngameGUI instance; this is null while the active instance is another
    /// subclass such as MenuGUI.
    /// </summary>
    public static GameGUI get { get { return IngameGUI.instance as GameGUI; } }

    #endregion
    #region MonoBehaviour Methods
    
    private void Start()
    {	
        ShowQuest();
    }
    #endregion    
    #region Public Methods
    #endregion    
    #region Overrides
    /// <summary>
    /// Registers the main GUI block once the base setup has run.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        ShowMainBlock();
    }
    public override void Clear()
    {
        base.Clear();
        HideMainBlock();
    }
    /// <summary>
    /// Every variable callback gets the old and new value as floats; OnDisable removes the same
    /// subscriptions.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        MainController.get.signalEvent += Signal;
        InfoController.get.SubscribeToVariable("CutsceneActive", CanMoveChanged);
        InfoController.get.SubscribeToVariable("QuestState", QuestStateChanged);
        InfoController.get.SubscribeToVariable("GodPowerChoice", GodChosen);
        InfoController.get.SubscribeToVariable("FightSkillChoice", FightingSkillChosen);
    }
    /// <summary>
    /// The subscriptions are removed only while GUIController still exists.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        if (GUIController.exist)
        {
            MainController.get.signalEvent -= Signal;
            InfoController.get.UnsubscribeFromVariable("CutsceneActive", CanMoveChanged);
            InfoController.get.UnsubscribeFromVariable("QuestState", QuestStateChanged);
            InfoController.get.UnsubscribeFromVariable("GodPowerChoice", GodChosen);
            InfoController.get.UnsubscribeFromVariable("FightSkillChoice", FightingSkillChosen);
        }
    }	
    #endregion
    #region Methods


    /// <summary>
    /// Every signal passes through all four checks in this order, and each check ignores names it
    /// does not match. Achievements are checked first, so a signal that is also an achievement id
    /// is recorded before any popup it triggers.
    /// </summary>
    protected void Signal(string signal)
    {
        CheckForAchievements(signal);
        CheckForFightingSkillsPopup(signal);
        CheckForHammerPickup(signal);
        CheckForFinalReligionChoice(signal);
    }

    /// <summary>
    /// Both counters are stored as floats and rounded. Example: with a total of 5, the pickup makes
    /// 6. That is a multiple of three, so the tier 6/3 = 2 choice opens, and the panel shows 6 of
    /// 9. Totals 3, 6 and 9 give tiers 1, 2 and 3. The popups and signals run before the new counts
    /// are written back.
    /// </summary>
    private void CheckForHammerPickup(string s)
    {
        if (s == "s_PickedUpHammer")
        {
            int maxHammerCount = 9;
            int gatheredHammerCount = Mathf.RoundToInt(InfoController.get.GetVariable<float>("TotalGatheredHammerCount"));
            int gatheredHammerCountNew = gatheredHammerCount + 1;
			
            int hammerCount = Mathf.RoundToInt(InfoController.get.GetVariable<float>("HammerCount"));
            int hammerCountNew = hammerCount + 1;
			
            if(gatheredHammerCountNew == 1)
            {
				// first hammer
                HUDController.singleton.modal.notification.Show(Local.STR["HammerIntro_Header"], Local.STR["HammerIntro_Text"]);
                MainController.get.SendSignal("Achievement_HammerTime");
            }

            if(gatheredHammerCountNew%3 == 0)
            {
                int tier = gatheredHammerCountNew/3;
                get.ShowReligionTierChoice(tier);

            }

            if(gatheredHammerCountNew == 5)
            {
				// got all hammers
                MainController.get.SendSignal("Achievement_HammerFive");
            }

                    
            InfoController.get.SetVariable("HammerCount", hammerCountNew);
            InfoController.get.SetVariable("TotalGatheredHammerCount", gatheredHammerCountNew);
			// Shows the running total against the fixed maximum of nine.
			HUDController.singleton.statsPanel.SetItem(gatheredHammerCountNew, maxHammerCount, true);
        }
    }
	
	
	#endregion

	#region GUI


	/// <summary>
	/// Does nothing if the block is already shown; the menu block in MenuGUI uses depth 20.
	/// </summary>
	protected void ShowMainBlock()
	{
		if (mainBlock == null)
			{
			mainBlock = GUIController.get.ShowBlock(DrawMainGUI);
			mainBlock.depth = 19;
		}
	}

	protected void HideMainBlock()
	{
		if (mainBlock != null && GUIController.exist)
			{
			GUIController.get.CloseBlock(mainBlock);
			mainBlock = null;
		}
	}

	/// <summary>
	/// Draw callback of the main block; it renders nothing, so the block only holds its place in
	/// GUIController.
	/// </summary>
	protected void DrawMainGUI(GUIController.GUIBlock block)
	{
	}

	#endregion
	
    #region Achievements
    
    /// <summary>
    /// Each call starts its own four-second timer that hides the panel.
    /// </summary>
    public void ShowAchievement(string header, string description, string textureName)
    {
        HUDController.singleton.achievementsPanel.Show(header, description, textureName);
        StartCoroutine(AutoHideAchievement());
    }
    System.Collections.IEnumerator AutoHideAchievement()
    {
        yield return new WaitForSeconds(4);
        HUDController.singleton.achievementsPanel.Hide();
    }
    
    /// <summary>
    /// Every signal name is looked up as an achievement id and, if found, doubles as the Steam
    /// achievement id. Example: with NumAchievements at 2, the entry goes to "Achievement3" as
    /// "icon|description", the count becomes 3 and Stat_Score rises by 10. In scenes whose name
    /// contains "Ending", the popup is skipped but the record is still kept.
    /// </summary>
    void CheckForAchievements(string s)
    {
        // Steam callbacks are pumped on every signal, matched or not.
        Steamworks.SteamAPI.RunCallbacks();
        
        Achievement findAchievement = AchievementsController.get.GetAchievement(s);
        if (findAchievement != null)
        {
            string aHeader = Local.STR[findAchievement.headerLookup];
            string aDescr = Local.STR[findAchievement.descriptionLookup];
            string aTxtName = findAchievement.icon.name;
            
            if(!Application.loadedLevelName.Contains("Ending"))
                ShowAchievement(aHeader, aDescr, aTxtName);
            
            AddAchievementOnSteam(s);
            
            // Standard
            int achievementCount = Mathf.RoundToInt(InfoController.get.GetVariable<float>("NumAchievements"))+1;
            
            InfoController.get.SetVariable("Achievement"+achievementCount,
                                           aTxtName+"|"+aDescr);
            
            InfoController.get.SetVariable("NumAchievements",achievementCount);
            InfoController.get.ModifyVariable("Stat_Score",10);
        }
    }
    
    /// <summary>
    /// Stores the stats right away and again one second later. If Steam is not initialized, it only
    /// logs an error, while the caller still keeps the local record.
    /// </summary>
    void AddAchievementOnSteam(string id)
    {
        if (SteamManager.Initialized)
        {
            Steamworks.SteamUserStats.SetAchievement(id);
            Steamworks.SteamUserStats.StoreStats();
            
            // Invoke finds the method by its name string, so renaming SteamStoreStats stops the
            // delayed store without a compile error.
            Invoke("SteamStoreStats", 1f);
        }
        else
        {
            Debug.LogError("SteamManager not initialized");
        }
    }
    void SteamStoreStats()
    {
        Steamworks.SteamUserStats.StoreStats();
    }
    
    #endregion
    
    #region FightingSkills
    
    // tier 1
    // njord & tyr
    // tier 2 
    // freya & thor
    // tier 3
    // frigg & frey
    // breifly : divination & warcraft
    
    public void ShowFightingSkillsChoice(int tier)
    {
        // Tiers 1 to 3 give fixed pairs. Any other tier, such as the 4 sent after the Olaf fight,
        // builds the pair from the skills already held: Divination if Frigg is held, else
        // Warcraft, and Thunder if Thor is held, else Thor.
        FightSkill fs1;
        FightSkill fs2;
        
        if(tier == 1)
        {
            fs1 = FightSkill.Njord;
            fs2 = FightSkill.Tyr;
        }
        else if(tier == 2)
        {
            fs1 = FightSkill.Freya;
            fs2 = FightSkill.Thor; 
        }
        else if(tier == 3)
        {
            fs1 = FightSkill.Frigg;
            fs2 = FightSkill.Frey;
        }
        else
        {
            
            bool fs1HasFrigg = FightSkillsController.get.HasFightSkill(FightSkill.Frigg);
            fs1 = fs1HasFrigg ? FightSkill.Divination : FightSkill.Warcraft;
            
            bool fs2HasThor = FightSkillsController.get.HasFightSkill(FightSkill.Thor);
            fs2 = fs2HasThor ? FightSkill.Thunder : FightSkill.Thor;
        }
		
        FightSkillChoice fsC1 = FightSkillsController.get.GetFightSkillChoice(fs1);
        FightSkillChoice fsC2 = FightSkillsController.get.GetFightSkillChoice(fs2);
        
        // A choice without an image passes an empty image name.
        HUDController.singleton.modal.fighting.ShowFightSkillChoice((int)fsC1.skill, fsC1.header, fsC1.description, (fsC1.image != null) ? fsC1.image.name : string.Empty,
                                             (int)fsC2.skill, fsC2.header, fsC2.description, (fsC2.image != null) ? fsC2.image.name : string.Empty);
    }
	
    /// <summary>
    /// Values below 2 are ignored, and so is a repeat of lastFS. FSCount rises on each new choice,
    /// and counts 1 and 4 send achievement signals. The skill slot is 2 if HasFightingSkill_1 is
    /// set, else 1 if HasFightingSkill_0 is set, else 0, so the slot index never goes past 2 and
    /// later choices reuse slot 2.
    /// </summary>
    public void FightingSkillChosen(float old, float changed)
    {
        int newVal = (int)changed;

        if (changed >= 2f)
        {
            if(changed == lastFS)
            {
                return;
            }
            lastFS = changed;
            
            int count = Mathf.RoundToInt(InfoController.get.GetVariable<float>("FSCount"))+1;
            if(count == 1)
            {
                MainController.get.SendSignal("Achievement_TrainingTjorvi");
            }
            else if(count == 4)
            {
                MainController.get.SendSignal("Achievement_TrainingOlaf");
            }
			
            InfoController.get.SetVariable("FSCount", count);


            // The float is cut to an int before the cast to the enum.
            FightSkill skill = (FightSkill)newVal;
            FightSkillsController.get.SetFightSkill(skill);
            
            // now add a dynamic fightSkill
            int fsCount = 0;
            if(InfoController.get.IsVariableSet("HasFightingSkill_0"))
                fsCount = 1;
            if(InfoController.get.IsVariableSet("HasFightingSkill_1"))
                fsCount = 2;
            
            InfoController.get.SetVariable("HasFightingSkill_"+fsCount);
            InfoController.get.SetVariable("FightSkill_"+fsCount, changed);
        }
    }
    
    /// <summary>
    /// Fight-end signals map to tiers: Tjorvi 1, Bjorn1 2, Lothar 3, Olaf 4. The choice opens
    /// whether or not the fight was won. Bjorn2 opens no choice and only sends its achievement when
    /// Fighting_BeatBjorn2 is set.
    /// </summary>
    void CheckForFightingSkillsPopup(string s)
    {
        if(s == "s_FinishedTjorviFight")
        {
            get.ShowFightingSkillsChoice(1);
        }
        if(s == "s_FinishedOlafFight")
        {
            get.ShowFightingSkillsChoice(4);
        }
        if(s == "s_FinishedLotharFight")
        {
            get.ShowFightingSkillsChoice(3);
            if(InfoController.get.IsVariableSet("Fighting_BeatLothar"))
            {
                MainController.get.SendSignal("Achievement_Defeated_Lothar");
            }
        }
        if(s == "s_FinishedBjorn1Fight")
        {
            get.ShowFightingSkillsChoice(2);
            if(InfoController.get.IsVariableSet("Fighting_BeatBjorn1"))
            {
                MainController.get.SendSignal("Achievement_Defeated_Bjorn1");
            }
        }
        if(s == "s_FinishedBjorn2Fight")
        {
            if(InfoController.get.IsVariableSet("Fighting_BeatBjorn2"))
            {
                MainController.get.SendSignal("Achievement_Defeated_Bjorn2");
            }
        }
    }
    
    #endregion
	
    #region Context Menu
   
    public bool showingContextMenu
    {
        get
        {
            return _showingContextMenu;
        }
        set
        {
            _showingContextMenu = value;
        }
    }
    
    // call so that GUI doesn't conflict
    public bool contextMenuIsBusy 
    {
        // True from the moment the menu closes until one second later, with the end included.
        get
        {
            return Time.time <= lastBusyTime;	
        }
    }
    
    /// <summary>
    /// Needs the AnachronismEnabled variable set and a player template other than CHRISTIAN_VIKING.
    /// </summary>
    bool anachronismsEnabled
    {
        get
        {
            return InfoController.get.IsVariableSet("AnachronismEnabled") &&
                (Player.get.templateID != TemplateID.CHRISTIAN_VIKING);
        }
    }

    /// <summary>
    /// Subscribed to CutsceneActive, so a cutsce starting (value 1) closes any open menu.
    /// </summary>
    public void CanMoveChanged(float oldValue, float newValue)
    {
        if (newValue == 1)
        {
            ClearContextMenu();
        }
    }

    /// <summary>
    /// The anachronistic argument is replaced, so whether the option appears depends only on
    /// anachronismsEnabled. Callers clear any old menu before calling this.
    /// </summary>
    void ShowContextMenu(Vector2 screenPos, bool interact, bool talk, bool anachronistic, bool look)
    {
        anachronistic = anachronismsEnabled;

        contextMenu = ContextMenuConfig.Factory(screenPos, interact, talk, anachronistic, look);
        contextMenu.onGrab = DoInteract;
        contextMenu.onTalk = DoTalk;
        contextMenu.onAnachronism = DoAnachronistic;
        contextMenu.onLookAt = DoLook;

        HUDController.singleton.contextMenuPanel.Show(contextMenu);
        showingContextMenu = true;
    }

    /// <summary>
    /// Nulls only the live targets. currentInspectionTargetID and the chrono caches are kept, which
    /// is why each Do callback acts first and clears last.
    /// </summary>
    public void ClearContextMenu()
    {
        if (showingContextMenu)
        {
            HUDController.singleton.contextMenuPanel.Hide(false);
            showingContextMenu = false;
            lastBusyTime = Time.time+1f;
            
            // clear out the current target reference
            clickableTriggerBoxTarget = null;
            conversationAgentTarget = null;
            
        }
        
    }
    #endregion
    #region TiggerBox Interaction


    /// <summary>
    /// Clears first, because clearing would wipe the new target if it ran later. For clickables
    /// that are not pickup boxes, the screen position stays zero and currentInspectionTargetID
    /// keeps its earlier value.
    /// </summary>
    public void InteractWithTriggerBoxItem(IClickable clickable)
    {
        ClearContextMenu();
        clickableTriggerBoxTarget = clickable;
        
        InteractionPickupTriggerBox ipi = clickable as InteractionPickupTriggerBox;
        Vector2 screenPos = Vector2.zero;
        if (ipi != null)
        {
            currentInspectionTargetID = ipi.inspectionID;
            
            // we also need this for top right corner of look window
            screenPos = CameraController.main.WorldToScreenPoint(ipi.gameObject.transform.position);
        }
        
        // Grab is offered only on pickupable boxes; look is always offered.
        if (ipi != null && ipi.isPickupable)
        {
            // check for pickup
            ShowContextMenu(screenPos, true, false, false, true);
        }
        else
        {
            ShowContextMenu(screenPos, false, false, false, true);
        }
    }
    /// <summary>
    /// Clicks before clearing, since clearing nulls the target.
    /// </summary>
    void DoInteract()
    {
        if(clickableTriggerBoxTarget != null)
            clickableTriggerBoxTarget.Click();
        ClearContextMenu();
    }
    #endregion
    #region Conversation Interaction


    /// <summary>
    /// Offers talk and look; the agent is treated as a GameConversationAgent to read its inspection
    /// id.
    /// </summary>
    public void InteractWithConversationAgent(Puppet puppet, bool run)
    {
        ClearContextMenu();
        conversationAgentTarget = puppet.agent;
        conversationAgentTargetRun = run;
        
        GameConversationAgent gca = puppet.agent as GameConversationAgent;
        currentInspectionTargetID = gca.inspectionID;
        
        Vector2 screenPos = CameraController.main.WorldToScreenPoint(puppet.transform.position);

        ShowContextMenu(screenPos, false, true, false, true);
    }
    void DoTalk()
    {
        if (conversationAgentTarget != null)
        {
            Player.get.TalkTo(conversationAgentTarget.name, conversationAgentTargetRun);
        }
        else
            Debug.LogWarning("conversationAgentTarget was null! can't start a conversation");
        ClearContextMenu();
    }
    
    /// <summary>
    /// An agent target wins over a trigger box. A trigger box that is not a pickup box starts the
    /// attempt at the zero vector. The target is copied into the chrono cache before
    /// ClearContextMenu nulls the live references.
    /// </summary>
    void DoAnachronistic()
    {
        Vector3 pos = Vector3.zero;
        
        if (conversationAgentTarget != null)
        {
            pos = conversationAgentTarget.position;
            cachedAnachronisticAgent = conversationAgentTarget;
            cachedAnachronisticTriggerBox = null;
        }
        else if(clickableTriggerBoxTarget != null)
        {
            InteractionPickupTriggerBox ipi = clickableTriggerBoxTarget as InteractionPickupTriggerBox;
            if (ipi != null)
            {
                pos = ipi.gameObject.transform.position;
            }
            
            cachedAnachronisticAgent = null;
            cachedAnachronisticTriggerBox = (clickableTriggerBoxTarget as TriggerBox);
        }
        
        GamePlayer.get.StartChronoAttempt(pos);
        
        ClearContextMenu();
    }
    
    /// <summary>
    /// An unknown inspection id shows an empty header and description. InsCount rises on every
    /// look, and counts 1 and 20 send achievement signals.
    /// </summary>
    void DoLook()
    {
        InspectionItem ins = InspectionController.get.GetItem(currentInspectionTargetID);
        string header = string.Empty;
        string desc = string.Empty;
        GameObject obj = null;
        
        if (ins != null)
        {
            header = ins.header;
            desc = ins.description;
            obj = ins.obj;
        }
        
        HUDController.singleton.modal.lookAt.Show(header, desc, obj);
        
        
        int newLookCount = Mathf.RoundToInt(InfoController.get.GetVariable<float>("InsCount"))+1;
        if(newLookCount == 1)
        {
			MainController.get.SendSignal("Achievement_Inspect_One");
        }
		else if(newLookCount == 20)
		{
            MainController.get.SendSignal("Achievement_Inspect_Twenty");
		}
        InfoController.get.SetVariable("InsCount", newLookCount);
        
        ClearContextMenu();
    }
    #endregion

    #region Bystander Interaction


    /// <summary>
    /// Like the conversation path but offers only look; the run flag is left unchanged.
    /// </summary>
    public void InteractWithBystander(Puppet puppet, bool run)
    {
        ClearContextMenu();
        GameConversationAgent gca = puppet.agent as GameConversationAgent;
        
        conversationAgentTarget = puppet.agent;
        currentInspectionTargetID = gca.inspectionID;
        
        Vector2 screenPos = CameraController.main.WorldToScreenPoint(puppet.transform.position);

        ShowContextMenu(screenPos, false, false, false, true);
    }
	
    #endregion

	
    #region Chrono

    /// <summary>
    /// The cached agent is checked first. A cached trigger box that is not a pickup box, or no
    /// cache at all, gives false.
    /// </summary>
    public bool CurrentTargetIsAnachronistic()
    {
        if (cachedAnachronisticAgent != null)
        {
            GameConversationAgent gConvAgent = cachedAnachronisticAgent as GameConversationAgent;
            
            return (gConvAgent.isAnachronistic);
        }
        else if (cachedAnachronisticTriggerBox != null)
        {
            InteractionPickupTriggerBox ipt = cachedAnachronisticTriggerBox as InteractionPickupTriggerBox;
            
            if (ipt != null)
            {
                return (ipt.isAnachronistic);
            }
        }

        return false;
    }
    
    /// <summary>
    /// Must run as a coroutine and waits 1.5 seconds. CCount then rises, and counts 1, 4 and 6 send
    /// achievement signals. For a cached pickup box with a known inspection item, the look window
    /// then opens.
    /// </summary>
    public System.Collections.IEnumerator ShowChronoSuccessPopup()
    {
        yield return new WaitForSeconds(1.5f);
        
        int newChronoSuccessCount = Mathf.RoundToInt(InfoController.get.GetVariable<float>("CCount"))+1;
		if(newChronoSuccessCount == 1)
			MainController.get.SendSignal("Achievement_ChronoOne");
		else if(newChronoSuccessCount == 4)
			MainController.get.SendSignal("Achievement_ChronoFour");
		else if(newChronoSuccessCount == 6)
			MainController.get.SendSignal("Achievement_ChronoAll");
		
        InfoController.get.SetVariable("CCount", newChronoSuccessCount);
        
        if(cachedAnachronisticTriggerBox != null)
        {
            InteractionPickupTriggerBox iptb = cachedAnachronisticTriggerBox as InteractionPickupTriggerBox;
            if(iptb != null)
            {
                InspectionItem item = InspectionController.get.GetItem(iptb.inspectionID);
                if(item != null)
                {
                    string header = item.header;
                    string description = item.description;
                    GameObject obj = item.obj;
                    HUDController.singleton.modal.lookAt.Show(header, description, obj);
                }
            }
        }
    }
    
    /// <summary>
    /// Fades the cached target, disables all its child colliders so it can no longer be clicked,
    /// and spawns particles. Agents fade SkinnedMeshRenderers and pickup boxes fade MeshRenderers.
    /// A pickup box with a non-empty chronoSuccessVariable sets that variable, and any cached
    /// trigger box marks "trigger_&lt;object name&gt;_fired".
    /// </summary>
    public void HandleChronoObject()
    {
        if (cachedAnachronisticAgent != null)
        {
            GameConversationAgent gca = cachedAnachronisticAgent as GameConversationAgent;
            
            SpawnChronoParticlesAt(gca.puppet.position);
            StartCoroutine(DisableRenderers(gca.puppet.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>()));
            
            Collider[] cols = gca.puppet.gameObject.GetComponentsInChildren<Collider>();
            for (int i = 0; i < cols.Length; i++)
            {
                cols[i].enabled = false;
            }
        }
        else if (cachedAnachronisticTriggerBox != null)
        {
            InteractionPickupTriggerBox ipt = cachedAnachronisticTriggerBox as InteractionPickupTriggerBox;
            
            if (ipt != null)
            {
                SpawnChronoParticlesAt(ipt.transform.position);
                StartCoroutine(DisableRenderers(ipt.gameObject.GetComponentsInChildren<MeshRenderer>()));
                Collider[] cols = ipt.gameObject.GetComponentsInChildren<Collider>();
                for (int i = 0; i < cols.Length; i++)
                {
                    cols[i].enabled = false;
                }
            }
            if (ipt != null && ipt.chronoSuccessVariable != string.Empty)
                InfoController.get.SetVariable(ipt.chronoSuccessVariable, ipt.chronoSuccessValue);
        }
        if(cachedAnachronisticTriggerBox != null)
            InfoController.get.SetVariable("trigger_"+cachedAnachronisticTriggerBox.gameObject.name+"_fired");
    }
    
    /// <summary>
    /// Plays the blast sound and spawns the particles rotated 270 degrees about x, but only when
    /// the prefab is assigned.
    /// </summary>
    private void SpawnChronoParticlesAt(Vector3 pos)
    {
        if (chronoParticles)
        {
            AudioController.get.PlaySound("_chrono_BlastShockwave_BWU");
            GameObject go = Object.Instantiate(chronoParticles, pos, Quaternion.identity) as GameObject;
            go.transform.eulerAngles = new Vector3(270, 0, 0);
        }
    }
    
    /// <summary>
    /// Alpha falls linearly over 0.15 seconds; at 0.075 seconds elapsed it is 0.5, and Lerp clamps
    /// it at 0 after that. The do-while runs at least one frame. Only materials with a _Color
    /// property are changed. At the end, each renderer's main material gets alpha 0 and the
    /// renderer is turned off.
    /// </summary>
    System.Collections.IEnumerator DisableRenderers(MeshRenderer[] renderers)
    {
        float fadeTime = .15f;
        float start = Time.time;
        float elapsed;
        do
        {
            elapsed = Time.time - start;

            float alpha = Mathf.Lerp(1, 0, elapsed / fadeTime);
            for (int i = 0; i < renderers.Length; i++)
            {
                for (int j = 0; j < renderers[i].materials.Length; j++)
                {
                    if (renderers[i].materials[j].HasProperty("_Color"))
                    {
                        renderers[i].materials[j].color = new Color(
                            renderers[i].materials[j].color.r,
                            renderers[i].materials[j].color.g,
                            renderers[i].materials[j].color.b,
                            alpha);
                    }
                }
            }
            yield return 0;
        }
        while (elapsed < fadeTime);
        
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].material.HasProperty("_Color"))
            {
            renderers[i].material.color = new Color(
                renderers[i].material.color.r,
                renderers[i].material.color.g,
                renderers[i].material.color.b,
                0);
            }
            renderers[i].enabled = false;
        }
    }
    
    /// <summary>
    /// Same fade as the MeshRenderer version, but every material's color is set without checking
    /// for a _Color property.
    /// </summary>
    System.Collections.IEnumerator DisableRenderers(SkinnedMeshRenderer[] renderers)
    {
        float fadeTime = .15f;
        float start = Time.time;
        float elapsed;
        do
        {
            elapsed = Time.time - start;

            float alpha = Mathf.Lerp(1, 0, elapsed / fadeTime);
            for (int i = 0; i < renderers.Length; i++)
            {
                for (int j = 0; j < renderers[i].materials.Length; j++)
                {
                    renderers[i].materials[j].color = new Color(
                        renderers[i].materials[j].color.r,
                        renderers[i].materials[j].color.g,
                        renderers[i].materials[j].color.b,
                        alpha);
                }
            }
            yield return 0;
        }
        while (elapsed < fadeTime);
        
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.color = new Color(
                renderers[i].material.color.r,
                renderers[i].material.color.g,
                renderers[i].material.color.b,
                0);
            renderers[i].enabled = false;
        }
    }
    #endregion

    #region Quest
    /// <summary>
    /// Outside the Menu and Ending scenes, quest text is shown at once and again two frames later.
    /// In Lindisfarne, a NewGame flag seen two frames later is cleared and the quest bar is
    /// emptied.
    /// </summary>
    void ShowQuest()
    {
        // we should check if this is a load game, if so print out some quest text for the player
        if (Application.loadedLevelName != "Menu" &&
            Application.loadedLevelName != "Ending" && !Application.loadedLevelName.Contains("Ending"))
        {
            string qText = QuestController.get.GetCurrentQuestText();
            HUDController.singleton.questbar.ShowInstant(qText);
            
            StartCoroutine(CheckForLoadedGame());
        }
        
        // check for a new game in the starting level, clear quest UI if so
        if(Application.loadedLevelName == "Lindisfarne")
        {
            StartCoroutine(CheckNewGameQuest());
        }
    }
    /// <summary>
    /// The two-frame wait lets the loaded variables settle before the NewGame flag is read.
    /// </summary>
    System.Collections.IEnumerator CheckNewGameQuest()
    {
        yield return 0;
        yield return 0;
        
        if(InfoController.get.IsVariableSet("NewGame"))
        {
            InfoController.get.ClearVariable("NewGame");
            HUDController.singleton.questbar.ShowInstant(string.Empty);
        }
    }
    
    System.Collections.IEnumerator CheckForLoadedGame()
    {
        yield return 0;
        yield return 0;
        
        string qText = QuestController.get.GetCurrentQuestText();
        HUDController.singleton.questbar.ShowInstant(qText);
    }
    
    /// <summary>
    /// The text is read one frame later rather than inside the variable callback.
    /// </summary>
    public void QuestStateChanged(float oldValue, float newValue)
    {
    	StartCoroutine(DoQuestTextChange());
    }
    System.Collections.IEnumerator DoQuestTextChange()
    {
        yield return 0;
        AudioController.get.PlaySound("QuestUpdate");
        string newValue = QuestController.get.GetCurrentQuestText();
        HUDController.singleton.questbar.Show(newValue);
    }
    #endregion
    
    #region Religion
    #region Religion Overrides
    // can be called to setup a choice from the hammers
    public void ShowReligionTierChoice(int tier)
    {
        Debug.Log(tier);
        
        // Tiers 1 to 3 give fixed god pairs, with tier 3 listing Frey first. Any other tier, such
        // as the 4 sent by s_ShowFinalGodChoice, offers Christian against Aesir.
        God god1;
        God god2;
        
        if(tier == 1)
        {
            god1 = God.Njord;
            god2 = God.Tyr;
        }
        else if(tier == 2)
        {
            god1 = God.Freya;
            god2 = God.Thor; 
        }
        else if(tier == 3)
        {
            god1 = God.Frey;
            god2 = God.Frigg;
        }
        else
        {
            god1 = God.Christian;
            god2 = God.Aesir;
        }
		
        GodChoice gc1 = GodsController.get.GetGodChoice(god1);
        GodChoice gc2 = GodsController.get.GetGodChoice(god2);
        
        HUDController.singleton.modal.religion.ShowReligionChoice((int)gc1.god, gc1.header, gc1.description, (gc1.image != null) ? gc1.image.name : string.Empty,
                                             (int)gc2.god, gc2.header, gc2.description, (gc2.image != null) ? gc2.image.name : string.Empty);
    }
    
    /// <summary>
    /// The range test relies on the enum order from Njord to Aesir. Christian clears god-power
    /// slots 0 to 2 and puts itself in slot 0. Aesir adds no slot. Any other god takes slot 2 if
    /// HasGodPower_1 is set, else 1 if HasGodPower_0 is set, else 0.
    /// </summary>
    public void GodChosen(float old, float changed)
    {
        if(changed >= (float)God.Njord && changed <= (float)God.Aesir) // as long as it's not a faction
        {
            if(changed == lastGP)
            {
                return;
            }
            
            lastGP = changed;
            
            God gp = (God)changed;
            Debug.Log("Player now has "+gp);
            GodsController.get.SetGod(gp);
            
            if(gp == God.Christian) // clear out the godpowers!
            {
                for (int i = 0; i < 3; i++) {
                    InfoController.get.ClearVariable("HasGodPower_"+i);
                    InfoController.get.ClearVariable("GodPower_"+i);
                }
                InfoController.get.SetVariable("HasGodPower_0");
                InfoController.get.SetVariable("GodPower_0", (int)God.Christian);
                MainController.get.SendSignal("Achievement_Jesus");
            }
            else
            {
                bool proceed = true;
                if (gp == God.Aesir)
                {
                    proceed = false;
                }
                if (proceed)
                {
                    // now add a dynamic godpower
                    int gpCount = 0;
                    if(InfoController.get.IsVariableSet("HasGodPower_0"))
                        gpCount = 1;
                    if(InfoController.get.IsVariableSet("HasGodPower_1"))
                        gpCount = 2;

                    InfoController.get.SetVariable("HasGodPower_"+gpCount);
                    InfoController.get.SetVariable("GodPower_"+gpCount, changed);
                }
            }
            // The full-set checks run after every accepted choice, Christian included.
            if(GodsController.get.HasGod(God.Tyr) &&
               GodsController.get.HasGod(God.Thor) &&
               GodsController.get.HasGod(God.Frigg))
            {
                MainController.get.SendSignal("Achievement_MaxAesir");
            }
            if(GodsController.get.HasGod(God.Njord) &&
           GodsController.get.HasGod(God.Freya) &&
           GodsController.get.HasGod(God.Frey))
            {
                MainController.get.SendSignal("Achievement_MaxVanir");
            }
        }
    }
    
    /// <summary>
    /// Called from Signal for every signal; only s_ShowFinalGodChoice opens the final
    /// Christian-or-Aesir choice.
    /// </summary>
    public void CheckForFinalReligionChoice(string signal)
    {
        if(signal == "s_ShowFinalGodChoice")
        {
            ShowReligionTierChoice(4);
        }
    }
	#endregion
    #endregion
}
