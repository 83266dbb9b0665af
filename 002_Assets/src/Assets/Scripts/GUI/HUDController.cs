/*
 * Acts as the scene-wide hub for the in-game HUD. Awake stores the instance in a static field,
 * collects the child panel controllers and builds a ModalController from the modal panels beneath
 * it. It also reads three anchor positions from a HUDMetrics object and hooks into MainController
 * signals and the CutsceneActive variable, both of which route to Show and Hide. Each frame,
 * Update recomputes six flags from whether each referenced panel object is active and its UIPanel
 * enabled. shouldDisableInteractionAndMoving combines these flags with the help panel state so
 * other code can block input while any overlay is open.
 */
using UnityEngine;
using System.Collections;

public class HUDController : MonoBehaviour 
{
	static HUDController _singleton;
	
	UIRoot uiRoot;
	
	public AchievementsPanelController achievementsPanel;
	public StatsPanelController statsPanel;
	public MenuPanelController menuPanel;
	public MainMenuController mainMenuController;
	public ContextMenuPanelController contextMenuPanel;
    public ModalController modal;
	public QuestbarPanelController questbar;
	public InventoryPanelController inventoryPanel;
	public OptionsPanelController optionsPanel;
	public FightingGameGUIController fightingGUI;
	public SailingGameGUIController sailingGUI;
	public TradingGameGUIController tradingGUI;
	GameObject ingame;
	
	public Vector3 rightCenter;
	public Vector3 leftCenter;
	public Vector3 topCenter;
	
	public GameObject characterSheetObject;
	public GameObject optionsPanelObject;
	public GameObject notificationObject;
	public GameObject religionObject;
	public GameObject fightSkillObject;
	public GameObject lookAtObject;
	
	bool csShowing;
	bool opShowing;
	bool nShowing;
	bool rShowing;
	bool fsShowing;
	bool laShowing;
	
	public static HUDController singleton 
	{
		get 
		{
			return _singleton;
		}
	}
	
	public Vector2 activeSize 
	{
		get 
		{
			// Height is the root's activeHeight, and width is that height scaled by the screen
			// aspect ratio; for example, activeHeight 768 on a 1920x1080 screen gives about 1365.3
			// by 768.
			Vector2 holder = new Vector2(uiRoot.activeHeight, uiRoot.activeHeight);
			holder.x = holder.x * ((float)Screen.width / (float)Screen.height);
			return holder;
		}
	}

	public bool cursorIsOverGui 
	{
		get 
		{
			// True whenever the UI camera reports any hovered UI object, not only objects
			// belonging to this HUD.
			return UICamera.hoveredObject != null;
		}
	}

	void Awake() 
	{
		// A second instance logs an error but still replaces the stored singleton, so the last
		// Awake to run wins.
		if(_singleton != null)
			Debug.LogError("Class should be used as a singleton");
		
		_singleton = this;
		
		uiRoot = GetComponent<UIRoot>();
		
		// These lookups overwrite any references assigned in the inspector, and a controller with
		// no matching child component becomes null.
		achievementsPanel = GetComponentInChildren<AchievementsPanelController>();
		statsPanel = GetComponentInChildren<StatsPanelController>();
		menuPanel = GetComponentInChildren<MenuPanelController>();
		contextMenuPanel = GetComponentInChildren<ContextMenuPanelController>();
		questbar = GetComponentInChildren<QuestbarPanelController>();
		inventoryPanel = GetComponentInChildren<InventoryPanelController>();
		optionsPanel = GetComponentInChildren<OptionsPanelController>();
		fightingGUI = GetComponentInChildren<FightingGameGUIController>();
		sailingGUI = GetComponentInChildren<SailingGameGUIController>();
		tradingGUI = GetComponentInChildren<TradingGameGUIController>();
		mainMenuController = GetComponentInChildren<MainMenuController>();
		
		// get hud
		ingame = GameObject.Find("IngameGUI");
		
		ReligionModalController rPanel 						= GetComponentInChildren<ReligionModalController>();
		NotificationModalController nPanel 					= GetComponentInChildren<NotificationModalController>();
		NotificationModalTwoController nPanel2 				= GetComponentInChildren<NotificationModalTwoController>();
		CharacterSheetModalController csPanel 				= GetComponentInChildren<CharacterSheetModalController>();
		GameObject modalParent 								= GameObject.Find("ModalParent");
		FightSkillsModalController fsPanel 					= GetComponentInChildren<FightSkillsModalController>();
		ReligionModalConfirmationController rPanelc			= GetComponentInChildren<ReligionModalConfirmationController>();
		FightSkillsModalConfirmationController fsPanelc		= GetComponentInChildren<FightSkillsModalConfirmationController>();
		LookAtModalController lookAtPanel					= GetComponentInChildren<LookAtModalController>();
		
		modal = new ModalController(rPanel, nPanel, nPanel2, csPanel, modalParent, fsPanel, rPanelc, fsPanelc, lookAtPanel);
		
		MainController.get.signalEvent += Signal;
		
		// get anchor points for moving panels in
		GameObject metrics = GameObject.Find("HUDMetrics");
		// Requires a HUDMetrics object with children named RightCenter, LeftCenter and TopCenter;
		// the lookups do not check for missing children.
		rightCenter = metrics.transform.FindChild("RightCenter").transform.localPosition;
		leftCenter = metrics.transform.FindChild("LeftCenter").transform.localPosition;
		topCenter = metrics.transform.FindChild("TopCenter").transform.localPosition;
		
		// add listeners
		InfoController.get.SubscribeToVariable("CutsceneActive", ToggleGUI);

        // Master volume is 0 when the Mute variable is set and 1 otherwise, and it is applied once
        // at startup.
        AudioController.get.masterVolume = (InfoController.get.IsVariableSet("Mute")) ? 0 : 1;

        // The coroutine yields two frames before reading stats and coins, so other objects' Awake
        // and Start calls have a chance to run first.
        StartCoroutine(WaitForInfoController());
	}
	
	IEnumerator WaitForInfoController()
	{
		yield return 0;
		yield return 0;

        statsPanel.SetValuesForHammerAndPoints();
        
        // The inventory panel is optional here, unlike the stats panel above, which is used
        // without a check.
        if(inventoryPanel != null)
        {
        	inventoryPanel.SetupCoins();	
        }
	}
	
	void Signal(string signal)
	{
		if(signal == "ShowGUI")
			Show();
		else if(signal == "HideGUI")
			Hide();
	}
	
	void ToggleGUI(float before, float after)
	{
		// A new value of 1 means a cutscene is active, so the HUD hides, and leaving 1 shows it
		// again; other changes, such as 0 to 2, do nothing.
		if(after == 1)
			Hide();
		else if(before == 1)
			Show();
	}
	
	public void Show()
	{
		ingame = GameObject.Find("IngameGUI");
		ingame.SetActive(true);
	}
	
	public void Hide()
	{
		
	}
	
	public bool shouldDisableInteractionAndMoving
	{
		get
		{
			// Any single open overlay, including the help panel, is enough to block interaction
			// and movement.
			return csShowing || opShowing || nShowing || rShowing || fsShowing || laShowing || showingHelp;
		}
	}
	
	HelpPanel helpPanel;
	public bool showingHelp
	{
		get
		{
			// The HelpPanel is found and cached on the first successful lookup; until it exists,
			// each call searches again and returns false.
			if(helpPanel == null)
			{
				GameObject helpPanelObject = GameObject.Find("HelpPanel");
				if(helpPanelObject != null)
				{
					helpPanel = helpPanelObject.GetComponent<HelpPanel>();
					return helpPanel.myPanel.enabled;
				}
			}
			else
			{
				return helpPanel.myPanel.enabled;
			}
			
			return false;
		}
	}

	public bool showingCharSheet
	{
		get
		{
			return csShowing;
		}
	}
	
	public bool showingOptions
	{
		get
		{
			return opShowing;
		}
	}
	
	public bool showingNotification
	{
		get 
		{
			if(modal != null)
				return modal.notification.showing;
			return false;
		}
	}
	
	public bool showingLookAt
	{
		get 
		{
			// lookAt is checked separately because it may be null even when the modal exists,
			// unlike notification above.
			if(modal != null && modal.lookAt != null)
				return modal.lookAt.showing;
			return false;
		}
	}
	
	public bool showingInteractionMenu
	{
		get 
		{
			// make sure the context menu panel is enabled and the alpha set to higher than 0
			// sliding in transitions in the context menu may enable it and set a different alpha before it
			// starts moving
			if(contextMenuPanel != null)
			{
				if(contextMenuPanel.panel.enabled)
				{
					return contextMenuPanel.panel.alpha > 0 ? true : false;
				}
				
				return false;
			}
			
			return false;
		}
	}
	
	public bool showingSkillsOrGodChoice
	{
		get
		{
			// The four panels are looked up on every call rather than cached, so the result
			// reflects the current child hierarchy.
			ReligionModalController rPanel 						= GetComponentInChildren<ReligionModalController>();
			ReligionModalConfirmationController rPanelc			= GetComponentInChildren<ReligionModalConfirmationController>();
			FightSkillsModalController fsPanel 					= GetComponentInChildren<FightSkillsModalController>();
			FightSkillsModalConfirmationController fsPanelc		= GetComponentInChildren<FightSkillsModalConfirmationController>();
			
			if(rPanel != null && rPanel.gameObject.activeSelf && rPanel.panel.enabled)
				return true;
			
			if(rPanelc != null && rPanelc.gameObject.activeSelf && rPanelc.panel.enabled)
				return true;
			
			if(fsPanel != null && fsPanel.gameObject.activeSelf && fsPanel.panel.enabled)
				return true;
			
			if(fsPanelc != null && fsPanelc.gameObject.activeSelf && fsPanelc.panel.enabled)
				return true;
			
			return false;	
		}
	}

	void Update()
	{
		// A panel counts as showing only when its GameObject is active itself and its UIPanel is
		// enabled; all six objects must be assigned and carry a UIPanel.
		bool enabledGO = characterSheetObject.activeSelf;
		bool enabledUIPanel = characterSheetObject.GetComponent<UIPanel>().enabled;
		if(enabledGO && enabledUIPanel)
		{
			csShowing = true;
		}
		else
		{
			csShowing = false;
		}
		
		enabledGO = optionsPanelObject.activeSelf;
		enabledUIPanel = optionsPanelObject.GetComponent<UIPanel>().enabled;
		if(enabledGO && enabledUIPanel)
		{
			opShowing = true;
		}
		else
		{
			opShowing = false;
		}
		
		enabledGO = notificationObject.activeSelf;
		enabledUIPanel = notificationObject.GetComponent<UIPanel>().enabled;
		if(enabledGO && enabledUIPanel)
		{
			nShowing = true;
		}
		else
		{
			nShowing = false;
		}
		
		enabledGO = religionObject.activeSelf;
		enabledUIPanel = religionObject.GetComponent<UIPanel>().enabled;
		if(enabledGO && enabledUIPanel)
		{
			rShowing = true;
		}
		else
		{
			rShowing = false;
		}
		
		enabledGO = fightSkillObject.activeSelf;
		enabledUIPanel = fightSkillObject.GetComponent<UIPanel>().enabled;
		if(enabledGO && enabledUIPanel)
		{
			fsShowing = true;
		}
		else
		{
			fsShowing = false;
		}
		
		
		enabledGO = lookAtObject.activeSelf;
		enabledUIPanel = lookAtObject.GetComponent<UIPanel>().enabled;
		if(enabledGO && enabledUIPanel)
		{
			laShowing = true;
		}
		else
		{
			laShowing = false;
		}
	}
}
