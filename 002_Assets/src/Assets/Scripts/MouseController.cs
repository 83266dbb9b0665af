/*
 * Turns touch and mouse input into game actions and draws a software cursor. ProcessInput,
 * subscribed to GUIController's processInput while enabled, sends SlideLeft or SlideRight signals
 * for horizontal one-finger slides and records clicks. A single click waits 0.2 s so that a second
 * click can make it a double click; double clicks and long holds are flagged at once. DoUpdate,
 * called from outside, sets cursor visibility, picks the cursor image and runs ProcessClick when
 * the flag is set. ProcessClick and UpdateMouseCursor both raycast nearest-first and let
 * clickables, puppets and subclass hooks claim the hit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MouseController : MonoBehaviour
{
	/// <summary>
	/// Snapshot of one click: its kind, the camera ray through the pointer, and the time that
	/// double-click and hold checks measure from.
	/// </summary>
	protected struct Click
	{
		public bool doubleClick;
		public bool hold;
		public Ray mouseRay;
		public DateTime time;
		
		public Click (bool doubleClick, Ray mouseRay, DateTime time)
		{
			this.doubleClick = doubleClick;
			this.mouseRay = mouseRay;
			this.time = time;
            this.hold = false;
		}
		
		public Click (bool doubleClick, bool hold, Ray mouseRay, DateTime time)
		{
			this.doubleClick = doubleClick;
			this.mouseRay = mouseRay;
			this.time = time;
            this.hold = hold;
		}
	}
	
	/// <summary>
	/// Its default time is DateTime.MinValue, so the first click can never count as a double click.
	/// </summary>
	protected Click lastClick;
	
	/// <summary>
	/// Set by a click and cleared on left-button release; hold-repeat works only while it is set.
	/// </summary>
	protected bool validMouseDown = false;
	
	protected int touchesLastFrame = 0;
	protected bool doingValidSlide = false;
	
	static MouseController instance = null;
	/// <summary>
	/// Finds the scene instance on first use and calls Init; if none exists, logs an error and
	/// returns null.
	/// </summary>
	static public MouseController get
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(MouseController)) as MouseController;
				if(instance == null)
				{
					Debug.LogError(string.Format("No input controller found in scene {0}",Application.loadedLevelName));
				} else {
                    instance.Init();
				}
			}
			return instance;
		}
	}
    
    static public bool exist
    {
        get{return instance != null;}
    }
    
    void Awake ()
    {
        // The first instance wins; any later one destroys its GameObject and disables itself.
        if(instance != null && instance != this)
        {
            Destroy(gameObject);
            enabled = false;
            return;
        }
        instance = this;
	    instance.Init();
    }
    
    protected virtual void Init()
    {
        // virtual function for subclassing		
    }
	
	//----- Booleans for controlling inputmode -----
    protected InputMode inputMode = InputMode.CAN_MOVE;
    
	/// <summary>
	/// Reads or flips only the CAN_MOVE bit, leaving any other inputMode bits as they are.
	/// </summary>
	public bool canMove
    {
        get{return (inputMode & InputMode.CAN_MOVE) == InputMode.CAN_MOVE;}
        set{inputMode = value ? inputMode | InputMode.CAN_MOVE : inputMode & ~InputMode.CAN_MOVE;}
    }
	//----------------------------------------------
	
	public BRASANOMouseCursor normalCursor;
    public BRASANOMouseCursor talkCursor;
    public BRASANOMouseCursor walkCursor;
    public BRASANOMouseCursor unavailableCursor;
    public BRASANOMouseCursor loadingCursor;
	
	public CursorInfo cursor;
	
	public bool useDefaultAgentBehaviour = true;
    public bool treatMouseHoldAsClick = true;
	
    /// <summary>
    /// A click within 200 ms of the previous one counts as a double click.
    /// </summary>
    protected readonly TimeSpan doubleClickSpeed = new TimeSpan(0, 0, 0, 0, 200);
    /// <summary>
    /// Holding the button longer than 250 ms since the last click repeats the click.
    /// </summary>
    protected readonly TimeSpan holdClickDuration = new TimeSpan(0, 0, 0, 0, 250);
    
    /// <summary>
    /// Fraction of screen width; with a width of 1000 px, a slide must cover 150 px.
    /// </summary>
    public float slideLength = 0.15f; // maximum distance to slide sidewise before it is a valid slide
    protected Vector3 slideStartPosition = Vector3.zero;
    
    protected bool callProcessClick = false;

	// enable
	void OnEnable ()
	{
		// ProcessInput runs only through this event; OnDisable removes it if the GUIController
		// still exists.
		GUIController.get.processInput += ProcessInput;
	}
	
	// disable
	void OnDisable ()
	{
		if(GUIController.exist)
		{
			GUIController.get.processInput -= ProcessInput;
		}
	}
	
	public void DoUpdate ()
	{
        // The hardware cursor is hidden only for the software cursor outside the editor, and not
        // while the debug menu is open.
        if(Options.softwareCursor && !Application.isEditor && !(DebugMenu.exist && DebugMenu.get.isOpen))
            Screen.showCursor = false;
        else
            Screen.showCursor = true;

		if(Options.softwareCursor)
		{
			UpdateMouseCursor();
		}
        
        // Clicks are queued by ProcessInput or the timer and handled here, once per set flag.
        if(callProcessClick)
        {
            ProcessClick();
            callProcessClick = false;
        }
	}
	
	// Process input from mouse
	public void ProcessInput ()
	{
		// A slide starts on the frame a single touch begins and stays valid until the touch count
		// changes from one.
		if(Input.touches.Length == 1)
		{
			if(touchesLastFrame == 0)
            {
                slideStartPosition = Input.touches[0].position;
                doingValidSlide = true;
            }
			else if(doingValidSlide)
			{
                Vector2 position = Input.touches[0].position;
				// Example: start x 500 on a 1000 px screen; moving to 340 is -160, below -150, so
				// SlideLeft is sent. The start then moves to 340, and a further 150 px sends
				// another signal.
				if(position.x - slideStartPosition.x < -Screen.width * slideLength)
				{
					MainController.get.SendSignal("SlideLeft");
                    slideStartPosition = position;
				} else if(position.x - slideStartPosition.x > Screen.width * slideLength) {
					MainController.get.SendSignal("SlideRight");
                    slideStartPosition = position;
				}
			}
		}
        else
            doingValidSlide = false;
        
		// Remembered so the next call can tell a new touch from a continuing one.
		touchesLastFrame = Input.touches.Length;

        // Used and Repaint events are ignored, and so is all input while the GUI waits for the
        // user.
        if(Event.current != null && Event.current.type != EventType.Used && Event.current.type != EventType.Repaint && !GUIController.get.waitingForUser)
		{
            bool inputClicked = false;
            // On mobile, a click is a single one-tap touch ending; elsewhere, it is the frame the
            // left button goes down.
            if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			    if(Input.touches.Length == 1)
                {
                    Touch touch = Input.touches[0];
                    if(touch.phase == TouchPhase.Ended && touch.tapCount == 1)
                    {
                        inputClicked = true;
                    }
                }
            } else {
                if(Input.GetMouseButtonDown(0))
                {
                    inputClicked = true;
                }
            }
            
			if(inputClicked)
			{
				// Measured against the previous click's time, which hold-repeats also refresh.
				bool doubleClick = DateTime.Now - lastClick.time < doubleClickSpeed;
				
				// The ray always comes from Input.mousePosition, on touch platforms as well.
				lastClick = new Click(doubleClick,CameraController.main.ScreenPointToRay(Input.mousePosition),System.DateTime.Now);
				
				validMouseDown = true;
                
                // Example: clicks at 0 s and 0.15 s. The second cancels the first's pending timer
                // and is processed once, with doubleClick true.
                if(doubleClick)
                {
                    CancelInvoke("TriggerProcessClick");
                    callProcessClick = true;
                }
                else
                {
                    CancelInvoke("TriggerProcessClick");
                    Invoke("TriggerProcessClick", 0.2f);
                }
			}
            
            if(Input.GetMouseButton(0))
            {
                if(validMouseDown && treatMouseHoldAsClick)
                {
                    // lastClick is replaced with a new time, so a held button fires a hold click
                    // about every 250 ms.
                    if(System.DateTime.Now - lastClick.time > holdClickDuration)
                    {
                        lastClick = new Click(lastClick.doubleClick,true,CameraController.main.ScreenPointToRay(Input.mousePosition),System.DateTime.Now);
                        
                        CancelInvoke("TriggerProcessClick");
                        callProcessClick = true;
                    }
                }
            }
            
			if(Input.GetMouseButtonUp(0))
			{
				// Ends hold-repeat until the next click.
				validMouseDown = false;
			}
		}
	}
    
    protected void TriggerProcessClick()
    {
        callProcessClick = true;
    }
	
	// Make sure that the raycast doesnt hit some other object before it hits this clickable
	public class RaycastHitDistanceComparer : IComparer<RaycastHit> {

		/// <summary>
		/// Orders hits nearest first, because RaycastAll does not return them sorted.
		/// </summary>
		public int Compare(RaycastHit x, RaycastHit y)
		{
			if (x.distance < y.distance)
				return -1;
			if (x.distance > y.distance)
				return 1;
			return 0;
		}
	}
    
    protected void ProcessClick()
    {
        // Clicks are dropped while movement is off, during cutscenes or fades, while the GUI
        // waits, when there is no HUD, or when the cursor is over the HUD.
        if(canMove && !CameraController.get.cutscene && !CameraController.get.drawFade && !GUIController.get.waitingForUser && HUDController.singleton != null && !HUDController.singleton.cursorIsOverGui && !HUDController.singleton.shouldDisableInteractionAndMoving)
        {
            // layers ignored by the mouse click
            int layerMask = 1 << 14 | 1 << 13 | 1 << 2;
            
            // The inverted mask tests every layer except 14, 13 and 2.
            RaycastHit[] hits = Physics.RaycastAll(lastClick.mouseRay,Mathf.Infinity,~layerMask);
            Array.Sort(hits,new RaycastHitDistanceComparer());
            
            bool hit = false;
            foreach(RaycastHit rayHit in hits)
            {
                GameObject hitObject = rayHit.collider.gameObject;
                
                // Stops the scan and counts as a hit, so objects behind it and ProcessMiss are
                // never reached.
                if(hitObject.CompareTag("BlockCursor"))  // ignore this object so that cursor icon doesn't change
                {
                    hit = true;
                    break;
                }
                else if(hitObject.layer == 11) // IClickables
                {
                    // A clickable whose Click returns false lets the scan go on to farther hits.
                    IClickable clickable = hitObject.GetComponent(typeof(IClickable)) as IClickable;
                    if(clickable != null && clickable.enabled)
                    {
                        // These go through the overridable AttemptToInteractWithClickable and
                        // count as a hit whatever it returns.
                        if(clickable is ProximityTriggerBox)
                        {
                            hit = AttemptToInteractWithClickable(clickable);
                            hit = true;
                        }
                        else
                            hit = clickable.Click();
                        if(hit) break;
                    }
                }
                else if(useDefaultAgentBehaviour && hitObject.layer == 9) // Agents
                {
                    // Any puppet stops the scan as a hit, even if AttemptToTalkTo does nothing for
                    // it.
                    Puppet puppet = hitObject.GetComponent(typeof(Puppet)) as Puppet;
                    if(puppet != null)
                    {
						AttemptToTalkTo(puppet,lastClick.doubleClick);
						hit = true;
                        break;
                    }
                } else if(!hit) {
                    // Other objects go to the subclass hook; a false result continues the scan.
                    hit = ProcessHit(rayHit,lastClick);
                    if(hit) break;
                }
            }
            
            if(!hit)
            {
                // Runs only when no hit was claimed, including when the ray hit nothing.
                ProcessMiss(lastClick);
            }
        }
    }
	
	/// <summary>
	/// Starts talking to the agent of the puppet if it is a conversation agent,
	/// run is set when the puppet was double clicked
	/// </summary>
	protected virtual void AttemptToTalkTo (Puppet puppet, bool run)
	{
		// Only conversation agents are talked to; a double click passes run as true.
		if(puppet.agent.isConversationAgent)
        {
			Player.get.TalkTo(puppet.agent.name, run);
		}
	}
    
    /// <summary>
	/// clickable is starting point for any interaction and if false as return value action will be terminated
    /// return bool for fail or success in action
	/// </summary>
    protected virtual bool AttemptToInteractWithClickable (IClickable clickable)
    {
        // By default, just the clickable's own Click result.
        return clickable.Click();
    }
	
	/// <summary>
	/// logic for handling ray hits on non iclickable, non puppets
	/// </summary>
    protected virtual bool ProcessHit (RaycastHit hit, Click click)
    {
        // Returning false lets ProcessClick keep scanning.
        return false;
    }
    
	/// <summary>
	/// logic for handling ray that missed hitting anything
	/// </summary>
	protected virtual void ProcessMiss (Click click)
	{
	}
	
	// check whether the cursor should be rendered or not
	protected bool _showCursor = true;
	public bool showCursor
	{
		get{return _showCursor;}
		set{_showCursor = value;}
	}
	

	void OnGUI ()
	{
		// Lower depth draws on top, so the cursor lies over other GUI.
		GUI.depth = -100;
		
		if(Options.softwareCursor)
		{
			DrawCursor(cursor);
		}
	}
	
    // update logic for mouse cursor
	protected virtual void UpdateMouseCursor ()
	{
		Ray mouseRay = CameraController.main.ScreenPointToRay(Input.mousePosition);
		
		// The normal cursor is the default whenever no branch below replaces it.
		cursor = normalCursor.info;
		
        //--------------------------------------------
        // No change of cursor when a conversation with an agent occurs
        //--------------------------------------------
        if(Agent.isAnyTalking)
        {
            cursor = normalCursor.info;
        }
        else
		//--------------------------------------------
        // Remove the mouse cursor if a cutscene is active 
        //--------------------------------------------
		if(CameraController.get.cutscene && Time.timeScale != 0)
		{
			// Null makes DrawCursor draw nothing while a cutscene runs with time not paused.
			cursor = null;
		}
        
        else if(!GUIController.get.waitingForUser)
        {
            bool hit = false;
			// A tooltip containing <normal> forces the normal cursor and skips the raycast.
			if(GUIController.get.lastTooltip.Contains("<normal>"))
			{
				cursor = normalCursor.info;
				hit = true;
			}
			else
			{	
				// Unlike clicks, layer 10 is also skipped here.
				int layerMask = 1 << 14 | 1 << 13 | 1 << 10 | 1 << 2;	// layers ignored by the cursor

				RaycastHit[] hits = Physics.RaycastAll(mouseRay,Mathf.Infinity,~layerMask);
				Array.Sort(hits,new RaycastHitDistanceComparer());
				foreach(RaycastHit rayHit in hits)
				{
					GameObject hitObject = rayHit.collider.gameObject;					
					if(hitObject.tag == "BlockCursor")  // ignore this object so that cursor icon doesn't change
					{
						hit = true;
						break;
					}
					else if(hitObject.layer == 11) // IClickables
					{
						IClickable clickable = hitObject.GetComponent(typeof(IClickable)) as IClickable;
						// A clickable without its own cursor doesn't stop the scan.
						if(clickable != null && clickable.enabled && clickable.cursor != null)
						{
							cursor = clickable.cursor.info;
							hit = true;
							break;
						}
					}
					else if(useDefaultAgentBehaviour && hitObject.layer == 9) // Agents
					{
						Puppet puppet = hitObject.GetComponent(typeof(Puppet)) as Puppet;
						// Unlike ProcessClick, only conversation agents claim the hit and show the
						// talk cursor.
						if(puppet != null && puppet.agent.isConversationAgent)
						{
							cursor = talkCursor.info;
							hit = true;
							break;
						}
					} else if(!hit) {
                        hit = ProcessCursorHit(rayHit);
                        if(hit) break;
                    }
				}
			}
			
			if(!hit)
			{
                // The hook gets the ray so subclasses can pick a cursor for empty space.
                ProcessCursorMiss(mouseRay);
			}
		}
	}
    
    protected virtual bool ProcessCursorHit (RaycastHit hit)
    {
        return false;
    }
    
    protected virtual void ProcessCursorMiss (Ray ray)
    {
        
    }
	
	
	// draws the cursor and overlay
	protected virtual void DrawCursor (CursorInfo cursorInfo)
	{
		if(cursorInfo != null && cursorInfo.icon != null)
		{
            if(showCursor)
            {
				// GUI y runs down from the top while mouse y runs up, so y is flipped. Example:
				// height 600, mouse y 100 and offset 4 give a top of 496.
				Rect rect = new Rect(Input.mousePosition.x - cursorInfo.offset.x,Screen.height - Input.mousePosition.y - cursorInfo.offset.y,cursorInfo.icon.width,cursorInfo.icon.height);
				
				GUI.DrawTexture(rect,cursorInfo.icon);
				
				// if overlay exist render it aswell
				if(cursorInfo.overlay != null)
				{
					// The overlay shares the icon's top-left corner but uses its own size.
					rect.width = cursorInfo.overlay.width;
					rect.height = cursorInfo.overlay.height;
					
					Color previousColor = GUI.color;
					// Tints the overlay with the stored _cursorOverlayColor if set, and restores
					// GUI.color afterward so later GUI is not tinted.
					GUI.color = InfoController.get.IsVariableSet("_cursorOverlayColor") ? InfoController.get.GetVariable<Color>("_cursorOverlayColor") : GUI.color;
					GUI.DrawTexture(rect,cursorInfo.overlay);
					GUI.color = previousColor;
				}
            }
		}
	}
}
