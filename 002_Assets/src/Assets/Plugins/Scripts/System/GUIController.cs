/*
 * Keeps a single persistent GUI manager that draws a depth-sorted list of GUI blocks each OnGUI
 * pass, fades them in and out with coroutines, and decides which block may receive input. Blocks
 * enter through ShowBlock, ShowWindow or ShowNotification, all of which go through DoShowBlock.
 * There they wait one frame in blocksWaitingToBeAdded before FadeBlockIn moves them into blocks.
 * Closing goes through DoCloseBlock and FadeBlockOut, which remove the block and fire its
 * callback. While priorityStack is non-empty, only its top block gets input; otherwise every block
 * does unless a cutscene runs with nobody talking. After drawing, subscribers to processInput run
 * at most once per frame, and only when no control has already used the frame's event.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Handlers for input that no GUI control consumed; OnGUI invokes them at most once per frame.
/// </summary>
public delegate void ProcessInput();

public class GUIController : MonoBehaviour
{
	#region Variables

	protected List<GUIBlock> blocks = new List<GUIBlock>();
	protected List<GUIBlock> blocksWaitingToBeAdded = new List<GUIBlock>();
	/// <summary>
	/// Blocks shown with priority; the block on top is the only one allowed input, and
	/// waitingForUser is true while any remain.
	/// </summary>
	protected Stack<GUIBlock> priorityStack = new Stack<GUIBlock>();

	/// <summary>
	/// Stops the sort from running more than once in the same frame.
	/// </summary>
	private int lastFrameSorted = -1;
	/// <summary>
	/// Frame in which an event was used or the handlers already ran; OnGUI and window functions set
	/// it so processInput handlers are skipped for that frame.
	/// </summary>
	private int lastFrameInputWasProcessed = -1;

	public GUISkin defaultSkin;
	public Texture2D black;

	// Debuging
	[HideInInspector]
	public string lastTooltip = string.Empty;

	public event ProcessInput processInput;

	#endregion

	#region Instance

	// Instance implementation
	private static GUIController instance = null;

	public static GUIController get
	{	
		get
		{
			// Creates the instance lazily from the Resources prefab, but returns null during
			// application quit instead of creating a new one.
			if(instance == null && !MainController.isApplicationQuitting)
			{
				instance = Instantiate(Resources.Load("Standard/Instantiated/GUIController", typeof(GUIController))) as GUIController;
				instance.Init();
			}
			
			return instance;
		}
	}

	public static bool exist
	{
		get
		{
			return instance != null;
		}
	}

	// Method called every time that is instantiated
	// Init is only called one
	void Awake()
	{		
		// A second copy destroys itself and disables its own OnGUI, so the first instance stays
		// the only one.
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			enabled = false;
		}
		else
		{
			instance = this;
			instance.Init();
		}
	}

	/// <summary>
	/// Blocks still in blocksWaitingToBeAdded are kept, so their pending fade-in coroutines still
	/// add them one frame later.
	/// </summary>
	public void Clear()
	{
		blocks = new List<GUIBlock>();
		priorityStack = new Stack<GUIBlock>();
		processInput = null;
	}

	private void Init()
	{
		// Don't destroy it between levels
		DontDestroyOnLoad(instance);		
	}

	#endregion

	#region GUI Methods

	public bool waitingForUser
	{
		get
		{
			return priorityStack.Count > 0;
		}
	}
	
	private void OnGUI()
	{
		// Apply skin
		if(defaultSkin != null)
		{
			GUI.skin = defaultSkin;
		}

		// Sort
		bool invalidOrder = Time.frameCount != lastFrameSorted && !Utilities.IsSorted(blocks, new GUIBlock.DepthComparer());
		if(invalidOrder)
		{
			blocks.Sort(new GUIBlock.DepthComparer());
			lastFrameSorted = Time.frameCount;
		}

		// Draw GUI
		if(!InfoController.get.IsVariableSet("_HideGUI"))
		{				
			foreach (GUIBlock block in blocks)
			{
				// Save GUI information
				GUISkin oldSkin = GUI.skin;
				Color oldColor = GUI.color;
				Color oldBackgroundColor = GUI.backgroundColor;
				Color oldContentColor = GUI.contentColor;
				bool oldEnabled = GUI.enabled;
				Matrix4x4 oldMatrix = GUI.matrix;
				string oldTooltip = GUI.tooltip;

				Color newColor = GUI.color;
				// The top priority block ignores the camera fade; other blocks are dimmed by it,
				// e.g. block alpha 1 with fade alpha 0.25 gives 0.75.
				newColor.a = block.alpha * (priorityStack.Count > 0 && priorityStack.Peek() == block ? 1f : (1f - CameraController.get.fadeColor.a));
				GUI.color = newColor;

				// Determine if the block is prioritary
				block.processInput = false;
				// With a priority block present, every other block loses input; without one, input
				// is allowed unless a cutscene plays with no agent talking.
				if(priorityStack.Count > 0)
				{
					// Process the input if this is the last priority added
					if(priorityStack.Peek() == block)
					{
						block.processInput = true;
					}
				}
				else if(!CameraController.get.cutscene || Agent.isAnyTalking)
				{
					block.processInput = true;
				}

				// SetEvent may turn the current event into Ignore for this block; RestoreEvent
				// puts it back so the next block sees the real event.
				block.SetEvent();
				block.Draw();
				block.RestoreEvent();

				// Only the priority block can set the tooltip
				if(!block.processInput)
				{
					GUI.tooltip = oldTooltip;
				}

				// Restore GUI information
				GUI.skin = oldSkin;
				GUI.color = oldColor;
				GUI.backgroundColor = oldBackgroundColor;
				GUI.contentColor = oldContentColor;
				GUI.enabled = oldEnabled;
				GUI.matrix = oldMatrix;
			}
		}
			
		// Gets the tooltip for debugging
		if(Event.current.type == EventType.Repaint)
		{
			lastTooltip = GUI.tooltip;
		}

		// Tooltip
		GUIUtilities.DrawTooltip(GUI.tooltip, Styles.get.postIt);

		if(Event.current.type == EventType.Used)
		{
			lastFrameInputWasProcessed = Time.frameCount;
		}

		// Process inputs
		if(processInput != null && EventIsInput(Event.current) && lastFrameInputWasProcessed != Time.frameCount)
		{
			lastFrameInputWasProcessed = Time.frameCount;
			processInput();
		}
		
		// Fading
		if(CameraController.get.fadeColor.a > 0f)
		{
			Color oldColor = GUI.color;
			GUI.color = new Color(oldColor.r, oldColor.g, oldColor.b, CameraController.get.fadeColor.a);
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), black, ScaleMode.StretchToFill);
			GUI.color = oldColor;
		}
	}

	// Used to check if the frame input has been processed or not
	private bool EventIsInput(Event e)
	{
		return 	e.type == EventType.MouseDown ||
				e.type == EventType.MouseUp ||
				e.type == EventType.KeyDown ||
				e.type == EventType.KeyUp ||
				e.type == EventType.Repaint;
	}

	#endregion

	#region GUI Manager

	public GUIBlock ShowBlock(DrawCustomBlock drawBlock)
	{
		return ShowBlock(drawBlock, false, 0f, null);
	}
	public GUIBlock ShowBlock(DrawCustomBlock drawBlock, bool priority)
	{
		return ShowBlock(drawBlock, priority, 0f, null);
	}
	public GUIBlock ShowBlock(DrawCustomBlock drawBlock, float time)
	{
		return ShowBlock(drawBlock, false, time, null);
	}
	public GUIBlock ShowBlock(DrawCustomBlock drawBlock, float time, Callback callback)
	{
		return ShowBlock(drawBlock, false, time, callback);
	}
	public GUIBlock ShowBlock(DrawCustomBlock drawBlock, bool priority, float time)
	{
		return ShowBlock(drawBlock, priority, time, null);
	}
	public GUIBlock ShowBlock(DrawCustomBlock drawBlock, bool priority, float time, Callback onFadingDone)
	{		
		// Show block in the GUI
		CustomBlock block = new CustomBlock(drawBlock);
		block.callback = onFadingDone;
		DoShowBlock(block, priority, time);

		return block;
	}

	protected void DoShowBlock(GUIBlock block, bool priority, float time)
	{
		// Add to powerfull stack if is priority
		if(priority)
		{
			// The block becomes the input owner at once, before its fade-in finishes; SetEvent
			// still masks its input until alpha reaches 1.
			priorityStack.Push(block);
		}

		// Add to GUI
		if(gameObject.activeInHierarchy)
		{
			// If time > 0, show it in a enumerator
			blocksWaitingToBeAdded.Add(block);
			// The block stays in the waiting list until the coroutine's first resumed frame, when
			// FadeBlockIn adds it to blocks.
			StartCoroutine(FadeBlockIn(block, time));
		}
		else
		{
			// If we don't have an active gameObject, the coroutine cannot start
			blocks.Add(block);
			// Without the coroutine there is no fade: the block is shown at full alpha and its
			// callback fires immediately.
			block.alpha = 1f;
			block.FadeDone();
		}
	}	

	public void CloseBlock(GUIBlock block)
	{
		CloseBlock(block, 0f, null);
	}
	public void CloseBlock(GUIBlock block, float time)
	{
		CloseBlock(block, time, null);
	}
	public void CloseBlock(GUIBlock block, float time, Callback callback)
	{
		block.callback = callback;
		DoCloseBlock(block, time);
	}

	protected void DoCloseBlock(GUIBlock block, float time)
	{
		// Remove it from the power stack
		if(priorityStack.Contains(block))
		{
			// Input passes to the next priority block at once, even while this one is still fading
			// out.
			Utilities.Remove(block, ref priorityStack);
		}

		// Remove it from the GUI
		if(gameObject.activeInHierarchy)
		{
			// If time > 0, hide it in a enumerator
			StartCoroutine(FadeBlockOut(block, time));
		}
		else
		{
			// If we don't have an active gameObject, the coroutine cannot start
			blocksWaitingToBeAdded.Remove(block);
			blocks.Remove(block);
			block.FadeDone();
		}
	}

	private IEnumerator FadeBlockIn(GUIBlock block, float time)
	{
		// After one frame the block is moved to blocks, but only if it is still in the waiting
		// list.
		yield return 0;

		// Start the fading
		float startTime = Time.realtimeSinceStartup;

		if(blocksWaitingToBeAdded.Contains(block))
		{
			blocksWaitingToBeAdded.Remove(block);
			blocks.Add(block);
		}

		// Alpha rises from the start time, e.g. time 0.5 with 0.25 s elapsed gives 0.5; a time of
		// zero or less jumps to 1 after one frame.
		while(block.alpha < 1f)
		{
			yield return 0;
			
			if(time > 0f)
			{
				block.alpha = Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / time);
			}
			else
			{
				block.alpha = 1f;
			}
		}
		
		// Fading done
		block.FadeDone();
	}

	private IEnumerator FadeBlockOut(GUIBlock block, float time)
	{
		// Start the fading
		float startTime = Time.realtimeSinceStartup;
		
		// The do-while makes at least one pass, so a block already at alpha 0 is still removed and
		// its callback still fires.
		do
		{
			if(time > 0f)
			{
				block.alpha = Mathf.Clamp01(1f - (Time.realtimeSinceStartup - startTime) / time);
			}
			else
			{
				block.alpha = 0f;
			}
			
			yield return 0;
		} while(block.alpha > 0f);

		blocksWaitingToBeAdded.Remove(block);
		blocks.Remove(block);

		// Fading Done
		block.FadeDone();
	}

	#endregion

	#region Window Manager

	public void ShowWindow(BaseWindow window)
	{
		ShowWindow(window, false, 0f);
	}
	public void ShowWindow(BaseWindow window, bool priority)
	{
		ShowWindow(window, priority, 0f);
	}
	public void ShowWindow(BaseWindow window, float time)
	{
		ShowWindow(window, false, time);
	}
	public void ShowWindow(BaseWindow window, bool priority, float time)
	{		
		// Show block in the GUI
		DoShowBlock(window, priority, time);
	}
	
	public void CloseWindow(BaseWindow window)
	{
		CloseWindow(window, 0f);
	}
	public void CloseWindow(BaseWindow window, float time)
	{
		// Hide block from the GUI
		DoCloseBlock(window, time);
	}

	#endregion

	#region Notification Manager

	public GUIBlock ShowNotification(string message, params Notification.Option[] options)
	{
		return ShowNotification(message, string.Empty, options);
	}

	public GUIBlock ShowNotification(string message, string title, params Notification.Option[] options)
	{
		BaseWindow notification = new Notification(message, title, options);
		// Show it in a window
		notification.depth = 100000;
		DoShowBlock(notification, true, 1f);
		return notification;
	}

	#endregion

	#region GUI Blocks

	public delegate void DrawCustomBlock(GUIBlock block);

	public abstract class GUIBlock
	{
		public float alpha;
		public int depth;
		/// <summary>
		/// Fired by FadeDone when a fade-in or fade-out ends; CloseBlock replaces whatever callback
		/// the block was shown with.
		/// </summary>
		internal Callback callback;

		public bool enabled = true;
		public bool processInput = true;

		private EventType eventTypeCopy;
		private bool eventSaved;

		public abstract void Draw();

		// Blocks the input events when the block cannot receive them
		public void SetEvent()
		{
			if(	Event.current.type == EventType.MouseUp ||
				Event.current.type == EventType.MouseDown ||
				Event.current.type == EventType.KeyUp ||
				Event.current.type == EventType.KeyDown)
			{
				// Input is masked when the block is disabled, not fully faded in, or not the
				// current input target.
				if(!enabled || alpha < 1f || !processInput)
				{
					eventTypeCopy = Event.current.type;
					eventSaved = true;
					Event.current.type = EventType.Ignore;
				}
			}
		}

		public void RestoreEvent()
		{
			if(eventSaved)
			{
				Event.current.type = eventTypeCopy;
				eventSaved = false;
			}
		}

		public void FadeDone()
		{
			if(callback != null)
			{
				callback();
			}
		}

		public class DepthComparer : IComparer<GUIBlock>
		{
			public int Compare(GUIBlock x, GUIBlock y)
			{
				if(x.depth < y.depth)
				{
					return -1;
				}
				if(x.depth > y.depth)
				{
					return 1;
				}
				// Blocks of equal depth are ordered by the difference of their hash codes.
				return x.GetHashCode() - y.GetHashCode();
			}
		}
	}

	public class CustomBlock : GUIBlock
	{
		public DrawCustomBlock drawBlock;

		public CustomBlock(DrawCustomBlock drawBlock)
		{
			this.drawBlock = drawBlock;
		}

		public override void Draw()
		{
			drawBlock(this);
		}
	}

	public abstract class BaseWindow : GUIBlock
	{
		/// <summary>
		/// Shared counter that gives each window a distinct id for GUILayout.Window and focusing.
		/// </summary>
		private static int nextID = 0;

		protected string title;
		private readonly int id;
		private Rect rect;
		private GUISkin skin;

		private bool firstDraw = true;
		private bool cachedProcessInput = true;

		protected abstract void DoWindow(int windowID);

		public BaseWindow() : this(string.Empty)
		{
		}

		public BaseWindow(string title)
		{
			id = nextID++;
			this.title = title;
			rect = new Rect();

			// The skin can only be read while inside OnGUI
			System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(true);
			System.Diagnostics.StackFrame frame;
			bool insideOnGUI = false;
			for(int i = 0; i < stackTrace.FrameCount; i++)
			{
				frame = stackTrace.GetFrame(i);
				if(frame.GetMethod().Name == "OnGUI")
				{
					insideOnGUI = true;
					break;
				}
			}
			skin = insideOnGUI ? GUI.skin : null;
		}

		public sealed override void Draw()
		{
			if(skin != null)
			{
				GUI.skin = skin;
			}

			// The window function reapplies this value to processInput before masking events
			// inside its own call.
			cachedProcessInput = processInput;
			rect = GUILayout.Window(id, rect, BaseDoWindow, title);

			if(Event.current.type == EventType.Repaint)
			{
				// Center the window the first time it is drawn
				if(firstDraw)
				{
					Rect screenRect = CameraController.get.screenRect;
					// Centers within the camera's screen rect, e.g. x 0, width 800 and window
					// width 200 gives x 300.
					rect.x = screenRect.x + (screenRect.width - rect.width) / 2f;
					rect.y = screenRect.y + (screenRect.height - rect.height) / 2f;
					if(processInput)
					{
						GUI.FocusWindow(id);
						GUI.BringWindowToFront(id);
					}
					firstDraw = false;
				}

				// Zero size makes GUILayout shrink the window to fit its content again on the next
				// layout pass.
				rect.width = 0f;
				rect.height = 0f;
			}
		}

		private void BaseDoWindow(int windowID)
		{
			processInput = cachedProcessInput;
			SetEvent();
			DoWindow(windowID);
			// A control inside the window used the event, so the controller's processInput
			// handlers skip this frame.
			if(Event.current.type == EventType.Used)
			{
				GUIController.get.lastFrameInputWasProcessed = Time.frameCount;
			}
			RestoreEvent();
		}
	}

	#endregion
}
