/*
 * Mouse handling for game scenes, built on MouseController. A click moves the player to the
 * nearest NavMesh point, sends puppets to conversation or bystander interaction, and either clicks
 * clickables or hands them to the GameGUI. Each cursor update raycasts through the scene, picks a
 * normal, talk or clickable cursor, and fires coin and hammer trigger boxes as soon as the cursor
 * passes over them. Clicks are ignored while the cursor is over GUI, Left Control is held, a
 * fighting or sailing mini-game level is loaded, or the player's NavMeshAgent is on an off-mesh
 * link. No cursor is drawn on iOS or Android.
 */
using UnityEngine;

//---------- Main Mouse Controller ---------------

public class PHMouseController : MouseController
{
    protected Vector3 terrainHit;
    protected int terrainHitFrame = -1;


    //-------------------  Inherited Class Overrides -----------------------------

    protected override bool ProcessHit (RaycastHit hit, Click click)
    {
        // These early returns leave the context menu open; only clicks that fall through to the
        // end of the method clear it.
        if(HUDController.singleton != null)
        {
            if(HUDController.singleton.cursorIsOverGui)
            {
                return false;
            }
        }

        if (Input.GetKey (KeyCode.LeftControl))
        {
            return false;
        }
		
        // The level name is matched by substring, so any level whose name contains these texts
        // counts as a mini-game.
        bool fightingMiniGame = Application.loadedLevelName.Contains("Fighting_Mini_Game");
        bool sailingMiniGame = Application.loadedLevelName.Contains("Sailing_Mini_Game");
		
        if(fightingMiniGame || sailingMiniGame)
        {
            return false;
        }
		
        //Checks if we are on off mesh link, if we are do nothing!
        if(GamePlayer.get.navAgent != null)
        {
            if(GamePlayer.get.navAgent.isOnOffMeshLink)
            {
                return false;
            }
        }
		
        bool menuIsOpen = GameGUI.get.contextMenuIsBusy || GameGUI.get.showingContextMenu;
        // menuIsOpen and hitPuppet are checked only in the final branch, so BlockNavigationAgent
        // and coin hits are accepted even while a context menu is open.
        bool hitPuppet = hit.collider.gameObject.GetComponentInChildren<Puppet>() != null;
		

        // Objects with a BlockNavigationAgent or CoinTriggerBox take the click without moving the
        // player.
        if(hit.collider.gameObject.GetComponentInChildren<BlockNavigationAgent>() != null)
        {
            return true;
        }
        else if(hit.collider.gameObject.GetComponentInChildren<CoinTriggerBox>() != null)
        {
            return true;	
        }
        else
        {
            bool validHit = true;
		
            if(hitPuppet || menuIsOpen)
            {
                validHit = false;
            }
		
		
            if(validHit) 
            {
                // The clicked point is snapped to the NavMesh within 3 units across all areas
                // (mask -1). A point 2 units off the mesh sends the player to the nearest mesh
                // point; a point 4 units off logs a message and falls through to clear the menu.
                Vector3 hitPoint = hit.point;
                NavMeshHit navHit = new NavMeshHit ();
			
                //3f radius check
                if(NavMesh.SamplePosition(hitPoint, out navHit, 3f, -1))
                {
                    GamePlayer player = GamePlayer.get;
                    
                    // The sneak variables are checked in order, and PlayerSneakMoveNormal wins
                    // over PlayerSneakMoveNormalAdult. The adult variant runs at 4.5 instead of
                    // 3.5 and uses "RunFemale" for Dagmar; with neither set, plain MoveTo is used.
                    if(InfoController.get.IsVariableSet("PlayerSneakMoveNormal"))
                    {
                        player.SneakTo(navHit.position, "SneakRun", 3.5f);
                    }
                    else if(InfoController.get.IsVariableSet("PlayerSneakMoveNormalAdult"))
                    {
                        if(player.templateID == TemplateID.Dagmar)
                        {
                            player.SneakTo(navHit.position, "RunFemale", 4.5f);
                        }
                        else
                        {
                            player.SneakTo(navHit.position, "SneakRun", 4.5f);
                        }
                    }
                    else
                    {
                        player.MoveTo (navHit.position);
                    }
				

                    return true;
                }
                else
                {
                    Debug.Log("not close enough to nav mesh");
                }
            }
        }

        // Reached for puppet hits, open menus and points too far from the NavMesh.
        GameGUI.get.ClearContextMenu();
        return false;
    }

    protected override void ProcessMiss (Click click)
    {
        // Clicking on nothing closes any open context menu.
        GameGUI.get.ClearContextMenu();
    }


    protected override void DrawCursor (CursorInfo cursorInfo)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android)
        {
            return;
        }
		
        base.DrawCursor (cursorInfo);
    }


    /// <summary>
    /// Passing the cursor over a coin or hammer trigger box fires it right away. The
    /// ListenerTriggerBox branch returns false like the default, so only coins and hammers count as
    /// a hit.
    /// </summary>
    protected override bool ProcessCursorHit (RaycastHit hit)
    {
        GameObject go = hit.collider.gameObject;
			
        if (go.GetComponentInChildren<CoinTriggerBox>())
        {
            go.GetComponentInChildren<CoinTriggerBox>().Fire();
            return true;
        }
        else if (go.GetComponentInChildren<HammerTriggerBox>())
        {
            go.GetComponentInChildren<HammerTriggerBox>().Fire();
            return true;
        }
        else if (go.GetComponentInChildren<ListenerTriggerBox>())
        {
            return false;
        }

        return false;
    }


    protected override void ProcessCursorMiss (Ray ray)
    {
    }
	

    /// <summary>
    /// The mute variables take precedence over isConversationAgent: with MuteTjorvi set, Tjorvi is
    /// treated as a bystander, and with MuteSvenAndHarald set, both Harald and Sven are.
    /// </summary>
    protected override void AttemptToTalkTo (Puppet puppet, bool run)
    {
        //Special cases where Tjorvi/Sven/Harald don't count as conversation agents
        if(puppet.agent.templateID == TemplateID.Tjorvi && InfoController.get.IsVariableSet("MuteTjorvi"))
        {
            GameGUI.get.InteractWithBystander(puppet, run);
            return;
        }
        
        if(puppet.agent.templateID == TemplateID.Harald || puppet.agent.templateID == TemplateID.Sven)
        {
            if(InfoController.get.IsVariableSet("MuteSvenAndHarald"))
            {
                GameGUI.get.InteractWithBystander(puppet, run);
                return;
            }
        }
        
        if (puppet.agent.isConversationAgent)
        {
            GameGUI.get.InteractWithConversationAgent(puppet, run);
        }
        else
        {
            GameGUI.get.InteractWithBystander(puppet, run);
        }
    }
	
    protected override bool AttemptToInteractWithClickable (IClickable clickable)
    {
        // InteractionPickupTriggerBox items go through the GameGUI instead of being clicked
        // directly; every clickable is reported as handled.
        if(clickable is InteractionPickupTriggerBox)
        {
            GameGUI.get.InteractWithTriggerBoxItem(clickable);
        }
        else
        {
            clickable.Click ();
        }
        return true;
    }


    protected override void UpdateMouseCursor ()
    {
        Ray ray = CameraController.main.ScreenPointToRay (Input.mousePosition);

        // Starting from the normal cursor means the talking and waiting-for-user cases keep it;
        // during a cutscene that is not paused (timeScale not 0) the cursor is set to null
        // instead.
        cursor = normalCursor.info;

        if (Agent.isAnyTalking)
        {
            cursor = normalCursor.info;
        }
        else if (CameraController.get.cutscene && Time.timeScale != 0f)
        {
            cursor = null;
        }
        else if (!GUIController.get.waitingForUser)
        {
            // hit ends the loop below and suppresses ProcessCursorMiss; a tooltip containing
            // "<normal>" sets it without any raycast. While GUIController is waiting for the user,
            // none of this runs and ProcessCursorMiss is not called.
            bool hit = false;

            if (GUIController.get.lastTooltip.Contains ("<normal>"))
            {
                cursor = normalCursor.info;
                hit = true;
            }
            else
            {
                // Bits 2, 10, 13 and 14 are set here and the mask is inverted in the raycast, so
                // every layer except these four can be hit.
                const int layerMask = 1 << 2 | 1 << 10 | 1 << 13 | 1 << 14; //Layers ignored by the cursor raycast

                RaycastHit[] hits = Physics.RaycastAll (ray, Mathf.Infinity, ~layerMask);

                // The loop processes hits in this sorted order, and its ignore flag depends on
                // that order.
                System.Array.Sort (hits, new RaycastHitDistanceComparer ());

                bool ignoreRaycastHitsFurther = false;
                foreach (RaycastHit h in hits)
                {
                    GameObject go = h.collider.gameObject;

                    bool isCoin = go.GetComponentInChildren<CoinTriggerBox>() != null;
                    bool isHammer = go.GetComponentInChildren<HammerTriggerBox>() != null;
					
                    bool isSneakingGameTriggerbox = go.GetComponentInChildren<SneakingGameTriggerBox>() != null;
                    bool isListenerTriggerbox = go.GetComponentInChildren<ListenerTriggerBox>() != null;
                    bool isProximityTriggerBox = go.GetComponentInChildren<ProximityTriggerBox>() != null;
                    bool isTriggerBox = go.GetComponentInChildren<TriggerBox>() != null;
			

                    // ignoreRaycastHitsFurther becomes true at the first hit that is neither a
                    // coin, a hammer nor one of the four trigger box types, and it stays true.
                    // From that hit on, ProcessCursorHit is never called. A TriggerBox ahead of a
                    // coin leaves it false, so the coin still fires; any other object ahead of a
                    // coin sets it, so the coin does not fire.
                    if (!ignoreRaycastHitsFurther)
                    {
                        ignoreRaycastHitsFurther = !isCoin && !isHammer;

                        if(!isCoin && !isHammer)
                        {
                            ignoreRaycastHitsFurther = !isSneakingGameTriggerbox && !isListenerTriggerbox && !isProximityTriggerBox && !isTriggerBox;
                        }
                    }
			
                    // A BlockCursor tag stops the loop and keeps whatever cursor has been chosen
                    // so far.
                    if (go.CompareTag ("BlockCursor"))
                    {
                        hit = true;
                    }
                    else if (go.layer == 11 && !isCoin && !isHammer)
                    {
                        // Layer-11 clickables change the cursor but do not set hit. The loop goes
                        // on, a later hit can replace the cursor, and ProcessCursorMiss still runs
                        // if nothing sets hit.
                        IClickable clickable = go.GetComponent (typeof(IClickable)) as IClickable;
                        if (clickable != null && clickable.enabled)
                        {
                            if (clickable.cursor != null)
                            {
                                cursor = clickable.cursor.info;
                            }
                        }
                    }
                    else if (useDefaultAgentBehaviour && go.layer == 9)
                    {
                        // Only runs when useDefaultAgentBehaviour is set. A conversation agent on
                        // layer 9 shows the talk cursor and ends the loop; other puppets leave the
                        // cursor unchanged.
                        Puppet puppet = go.GetComponent (typeof(Puppet)) as Puppet;

                        if (puppet != null)
                        {
                            if (puppet.agent.isConversationAgent)
                            {
                                cursor = talkCursor.info;
                                hit = true;
                            }
                        }
                    }
                    else if (!hit && !ignoreRaycastHitsFurther)
                    {
                        hit = ProcessCursorHit (h);
                    }

                    if (hit)
                    {
                        break;
                    }
                }
            }

            if (!hit)
            {
                ProcessCursorMiss (ray);
            }
        }
    }
}
