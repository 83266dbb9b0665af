/*
 * An NPC component that keeps its own logical position, rotation, animation request and action
 * queue apart from the visible puppet model. Because of this, the agent's state survives while no
 * puppet is spawned and is replayed onto a puppet when one appears. Entering a timeline state
 * clears the queue, places the agent and queues that state's actions, and Execute then runs them
 * from the front. When the loaded level matches the agent's scene, a child NavMeshAgent is created
 * for movement, and the puppet is spawned one Update later. Conversations use static speaker and
 * GUI-block fields shared by all agents. storageData flattens the whole state into a Hashtable and
 * rebuilds it on load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region Agent
/**
  * The Agent class is a component that defines an NPC. 
  * It is an abstract concept with behaviours defined through AgentActions.
  */

[AddComponentMenu("Agents/Agent %#a")]
public class Agent : Timeline, IStorable
{
	/// <summary>
	/// Passed to updateGUI: HIDE when a conversation starts and SHOW when it stops.
	/// </summary>
	public enum GUIConversationState
	{
		HIDE,
		SHOW
	}
	
	public delegate void GUIMessagesDelegate(GUIConversationState state);
	
	/// <summary>
	/// Static and shared by every agent, so at most one agent counts as speaking; isTalking and
	/// isAnyTalking both read it.
	/// </summary>
	protected static Agent currentSpeakingAgent = null;
	/// <summary>
	/// Starts as an empty anonymous delegate, so StartConversation and StopConversation can invoke
	/// it without a null check even when nobody has subscribed.
	/// </summary>
	public static GUIMessagesDelegate updateGUI = delegate(GUIConversationState a){};
	/// <summary>
	/// Also static, so StopConversation called on any agent closes whichever conversation block is
	/// open.
	/// </summary>
	protected static GUIController.GUIBlock currentBlock = null;
	
    public TemplateID _templateID;
	/// <summary>
	/// At play time the setter refreshes cachedTemplate. If a puppet already exists, it also
	/// respawns the puppet from the new template and reapplies the template's nav sizes and speeds.
	/// In edit mode only the ID is stored.
	/// </summary>
	virtual public TemplateID templateID
	{
		get { return _templateID; }
		set {
			_templateID = value;
			
			if(Application.isPlaying)
			{
				cachedTemplate = TemplateController.get.GetTemplate(templateID);
				if(puppet)
				{
					SpawnPuppet();
	                // assign nav agent variables from template
	                SetupNavAgentVariablesFromTemplate();
				}
			}
		}
	}
	
	public Scene scene;
	public Vector3 scale = Vector3.one;
	/// <summary>
	/// Looked up first as a container name and then as a plain animation name by
	/// PlayDefaultAnimation.
	/// </summary>
	public string defaultAnimation = "Idle";
	protected float rotationSpeed = 360.0f;
	protected Vector3 _moveVector = Vector3.zero;
	protected AgentTemplate cachedTemplate;
	/// <summary>
	/// Stays zero-sized until Start measures the template model; the originalBounds property
	/// returns it only while playing.
	/// </summary>
	protected Bounds cachedOriginalBounds = new Bounds(Vector3.zero, Vector3.zero);
	/// <summary>
	/// Set by OnLevelWasLoaded and consumed by the next Update, which defers puppet spawning by one
	/// frame.
	/// </summary>
	protected bool levelJustLoaded = false;
	/// <summary>
	/// Guards against subscribing to signalEvent and adding to the agents list twice, since both
	/// OnEnable and Start try to register.
	/// </summary>
	protected bool registered = false;
	
	protected Vector3 _position = Vector3.zero;
	/// <summary>
	/// Set by the position setter, suspendPuppet, AnimateSpawnedPuppet and the storage loader, and
	/// saved with storageData.
	/// </summary>
	protected bool positionChanged = false;
	public Vector3 moveVector {
		get { return _moveVector; }
		set { _moveVector = value; }
	}
	protected Quaternion _rotation = Quaternion.identity;
	protected bool rotationChanged = false;
	
	// Data
	private static bool drawObstacleOutline = false; // Use this to toggle obstacle drawing
	
	/// <summary>
	/// The head is index 0. Execute only ever runs and pops from the front, and AddAction can
	/// insert at the front or behind a given action.
	/// </summary>
	protected List<AgentAction> actionQueue = new List<AgentAction>();
	/// <summary>
	/// Records the last animation request even when no puppet exists, so AnimateSpawnedPuppet and
	/// the storage code can resume it later.
	/// </summary>
	private AnimationInfo animationInfo = new AnimationInfo();
    private AnimationController cachedAnimationController;
	
	public AgentTemplate template
	{
		// In edit mode this looks the template up on every access, because cachedTemplate is only
		// filled at play time.
		get { return Application.isPlaying ? cachedTemplate : TemplateController.get.GetTemplate(templateID); }
	}
    
    public Bounds originalBounds
    {
        get
        {
            // At play time it returns the bounds measured in Start. In edit mode it measures the
            // template model on each call, or returns empty bounds when the model is null.
            return (Application.isPlaying ? cachedOriginalBounds : ((template.model != null) ? Utilities.GetMeshBounds(template.model.gameObject) : new Bounds(Vector3.zero, Vector3.zero)));
        }
    }

	public virtual bool inScene
	{
		// True only when the enum name of scene equals the name of the currently loaded level.
		get { return scene.ToString() == Application.loadedLevelName; }
	}
	
	/// <summary>
	/// Unity runs OnEnable before Start, so registration is retried here in case MainController did
	/// not exist yet during OnEnable.
	/// </summary>
	protected virtual void Start()
	{
		cachedTemplate = TemplateController.get.GetTemplate(templateID);
		
		// With no template there is no model to measure, so the bounds stay empty.
		if(templateID != TemplateID.None) {
			cachedOriginalBounds = Utilities.GetMeshBounds(template.model.gameObject);
		}
		
		// Picks this agent's prop set once. SpawnPuppet reapplies the list every time a puppet is
		// built.
		visibleProps = template.GetRandomProps();
		
		// register
		if(MainController.exist && !registered) {
			// Signal receives MainController's broadcast signals while the agent is enabled;
			// OnDisable removes both the subscription and the list entry.
			MainController.get.signalEvent += Signal;
			MainController.get.agents.Add(this);
			registered = true;
		}
		
		// Idle to begin with
		PlayDefaultAnimation();
		
		// add nav agent if loaded in this scene
		OnLevelWasLoaded(Application.loadedLevel);
	}
    
    protected virtual void OnLevelWasLoaded(int level)
    {
        // The nav agent is only created or re-enabled when the level just loaded is the one this
        // agent belongs to.
        if(scene.ToString() == Application.loadedLevelName)
		{			
	        AddNavMeshAgent();
		}
        // Puppet spawning waits for the next Update (LateOnLevelWasLoaded), so it happens after
        // the level's other objects have loaded.
        levelJustLoaded = true;
    }
    
    protected virtual void LateOnLevelWasLoaded()
    {
        // Spawns the puppet only for agents of the current scene; agents of other scenes stay
        // puppet-less.
        if(inScene)
            SpawnPuppet();
    }
	
	protected virtual void Update()
	{
        // The flag is cleared after the call, so the deferred spawn happens exactly once per level
        // load.
        if(levelJustLoaded)
        {
            LateOnLevelWasLoaded();
            levelJustLoaded = false;
        }
        
        // When a container clip's time has run out, a fresh clip is picked from the same
        // container. This keeps containers looping even though each clip is played without
        // looping.
        if(animationInfo.container != string.Empty && animationInfo.switchTime <= 0)
        {
            PlayContainer(animationInfo.container);
        }
	}
    
    public void PlayDefaultAnimation()
    {
        // A container takes priority. If the name is neither a container nor an animation of the
        // template, nothing is played.
        if(template.HasContainer(defaultAnimation))
        {
            PlayContainer(defaultAnimation);
        }
        else if(template.HasAnimation(defaultAnimation))
        {
            BlendAnimation(defaultAnimation);
        }
    }
	
	protected virtual void OnEnable()
	{
		// Registers only once while enabled. Re-enabling after OnDisable registers again because
		// OnDisable clears the flag.
		if(MainController.exist && !registered) {
			MainController.get.signalEvent += Signal;
			MainController.get.agents.Add(this);
			registered = true;
		}
	}
	
	protected virtual void OnDisable()
	{
		// Unsubscribes and unregisters only when MainController still exists; otherwise the
		// registered flag is left as it was.
		if(MainController.exist) {
			MainController.get.signalEvent -= Signal;
			MainController.get.agents.Remove(this);
			registered = false;
		}
	}
	
    public virtual Vector3 position {
		// While an enabled nav agent exists, its transform is the real position and _position is
		// only a fallback. The rotation getter, by contrast, uses the nav agent even when it is
		// disabled.
		get { return (navAgent && navAgent.enabled) ? 
                    navAgent.gameObject.transform.position : _position; }
		set
		{
            // let nav agent know, so it bullies us around
			if(navAgent && navAgent.enabled)
				WarpNavAgent(value);
			
			// _position is updated even when the nav agent was warped, so it still holds the value
			// when the nav agent is later disabled or destroyed.
			_position = value;
			positionChanged = true;
		}
	}
    
    /// <summary>
    /// Warps the nav agent, so it can't be bullied about.
    /// </summary>
    protected void WarpNavAgent(Vector3 position)
    {
        // depending on how far we move the nav agent sample its position to keep it on the mesh!
        NavMeshHit hit;
        // Searches within 50 units in all areas (mask -1) for the nearest nav-mesh point. If none
        // is found, the agent is warped to the raw position, which may be off the mesh.
        if(NavMesh.SamplePosition(position, out hit, 50.0f, -1))
        {
            position = hit.position;
        }

        navAgent.Warp(position);
    }
    
    protected void SnapNavAgent(Quaternion rotation)
    {
        // Sets the nav object's transform rotation directly, with no turning over time.
        navAgent.gameObject.transform.rotation = rotation;
    }
	
	public Vector3 realPosition {
		get { return position; }
		
		// Unlike position, this also moves the puppet right away instead of waiting for
		// UpdatePuppet.
		protected set {
			position = value;
			if(puppet)
				puppet.position = value;
		}
	}
	
	
	public Quaternion rotation
	{
		// Any existing nav agent, enabled or not, supplies the rotation; _rotation is used only
		// when there is none.
		get { return navAgent ? 
                    navAgent.gameObject.transform.rotation : _rotation; }
		set
		{
            if(navAgent)
				SnapNavAgent(value);
			
			_rotation = value;
			rotationChanged = true;
		}
	}
	
	public Quaternion realRotation
	{
		get
		{
			// Reports the puppet's actual rotation when one exists, which can lag behind the
			// logical rotation.
			if(puppet)
				return puppet.rotation;
			
			return rotation;
		}
		protected set
		{
			rotation = value;
			if(puppet)
				puppet.rotation = value;
		}
	}
	
	public void LookAt(GameObject go)
	{
		LookAt(go.transform.position);
	}
	
	public void LookAt(Transform t)
	{
		LookAt(t.position, true);
	}
	
	public void LookAt(Vector3 point)
	{
		LookAt(point, true);
	}

	public void LookAt(Vector3 point, bool force2D)
	{
		// Skipped when the point equals the position, since LookRotation needs a non-zero
		// direction.
		if(point != position) 
		{
			Vector3 dir = point - position;
			// With force2D, height is ignored: from (0,0,0) toward (3,5,4), dir becomes (3,0,4),
			// so the agent turns only around the up axis.
			dir.y = force2D ? 0 : dir.y;
			rotation = Quaternion.LookRotation(dir, Vector3.up);
		}		
	}
	
	public void LookAtNow(Vector3 point)
	{
		LookAtNow(point, true);
	}

	public void LookAtNow(Vector3 point, bool force2D)
	{
		if(point != position)
		{
			Vector3 dir = point - position;
			dir.y = force2D ? 0 : dir.y;
			// Same as LookAt, but writes realRotation, so the puppet turns in the same frame as
			// the logical rotation.
			realRotation = Quaternion.LookRotation(dir, Vector3.up);
		}		
	}
	
	[ContextMenu("Draw Obstacle Outlines (Toggle)")]
	void ToggleDrawObstacleOutline()
	{
		drawObstacleOutline = !drawObstacleOutline;
	}
	
	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		// I think there's problems with unity gizmos if you don't do this cos the scale gets fubar
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		
		// Toggled for all agents at once through the static flag and the context menu item.
		if(drawObstacleOutline)
		{
            float hackScale = 0;
            Vector3 size = new Vector3(template.obstacleSize.x + hackScale, template.obstacleSize.y, template.obstacleSize.z + hackScale);
            Vector3 initPosition = Vector3.zero;
            float initRotation = 0;
            // Only TimelineInitComponent has a position/rotation editable
            TimelineInitComponent init = this.gameObject.GetComponent(typeof(TimelineInitComponent)) as TimelineInitComponent;
            // Without an init component, the outline is drawn at the origin with no rotation.
            if (init != null)
            {
                initPosition = init.position;
                initRotation = init.rotation;
            }
            // Centers the box
            Vector3 center = initPosition + Vector3.up * (size.y / 2f);
            // Draws boundries
			Color color = Color.cyan;
			// initRotation is stored in radians and converted to degrees for AngleAxis.
			GizmoUtilities.DrawWireCube(
                center,
				size,
				color,
				Quaternion.AngleAxis (initRotation* Mathf.Rad2Deg, Vector3.up)
			);
		}
	}
	
	public override void DrawPreview(Vector3 position, float rotation, bool forcePosition, bool forceRotation)
	{
		// Draws nothing for agents with no scene. Agents with no template fall back to the base
		// preview.
		if(scene != Scene.None)
		{
			// The talk position is local to the agent; transforming it with position, yaw and
			// scale gives the green sphere's world point.
			Matrix4x4 mat = Matrix4x4.TRS(position, Quaternion.AngleAxis(Mathf.Rad2Deg * rotation, Vector3.up), scale);
			Vector3 talkPos = mat.MultiplyPoint3x4(talkPosition);
			
			GizmoUtilities.DrawSphere(talkPos, 0.1f, Color.green);
			
			if(templateID != TemplateID.None)
			{
				Mesh mesh = Utilities.GetLargestMesh(template.model.gameObject);
				
				if(mesh != null)
				{
					Graphics.DrawMeshNow(mesh, position, Quaternion.AngleAxis(Mathf.Rad2Deg * rotation, Vector3.up));
					// The bounds box is lifted by half the mesh height, so it sits on the ground
					// at the agent's position.
					GizmoUtilities.DrawCube(position + new Vector3(0, mesh.bounds.size.y / 2f, 0), mesh.bounds.size, Color.magenta, 0.3f, Quaternion.FromToRotation(Vector3.forward, Utilities.RadToVector3(rotation)));
					
					if(forcePosition)
						GizmoUtilities.DrawWireCube(position + new Vector3(0, mesh.bounds.size.y / 2f, 0), mesh.bounds.size, Color.black, 0.8f, Quaternion.FromToRotation(Vector3.forward, Utilities.RadToVector3(rotation)));
				}
				if(forceRotation)
				{
					GizmoUtilities.DrawLine(position, position + Utilities.RadToVector3(rotation), Color.magenta);
				}
			}
			else
				base.DrawPreview(position, rotation, forcePosition, forceRotation);
		}
	}
	
	public Vector3 TransformPoint(Vector3 point)
	{
		// Uses the logical position, rotation and scale rather than the GameObject transform, so
		// points follow the agent even without a puppet.
		Matrix4x4 mat = Matrix4x4.TRS(position, rotation, scale);
		return mat.MultiplyPoint3x4(point);
	}

	public Vector3 TransformDirection(Vector3 vector)
	{
		Matrix4x4 mat = Matrix4x4.TRS(position, rotation, scale);
		return mat.MultiplyVector(vector);
	}
	
	protected void ConvertComponent<T>() where T : Agent
	{
		// Works only in edit mode. It replaces this component with one of type T on the same
		// GameObject, copying the template ID, scene, scale and states.
		if(!Application.isPlaying)
		{
			T newa = gameObject.AddComponent(typeof(T)) as T;
			
			newa.templateID = this.templateID;
			newa.scene = this.scene;
			newa.scale = this.scale;
			newa.states = this.states;
			
			// DestroyImmediate is needed because this runs in edit mode, where deferred Destroy is
			// not used.
			DestroyImmediate(this);
		}
		else
			Debug.Log("Can only convert agent in EDIT mode");
	}
	
	[ContextMenu("Convert To Normal Agent")]
	protected void ConvertToNormalAgent(){ 
		ConvertComponent<Agent>();
	}
	
	[ContextMenu("Convert To Cutscene Agent")]
	protected void ConvertToCutsceneAgent(){ 
		ConvertComponent<CutsceneAgent>();
	}
	
	[ContextMenu("PrintDebug")]
	protected void PrintDebug() {
		string output = string.Empty;
		output += string.Format("Name: {0}, TemplateID: {1}, Scene: {2}\n", gameObject.name, templateID, scene);
		output += string.Format("AnimationInfo: Animation: {0}, Container: {1}, Loop: {2}, runningTime: {3}", animationInfo.animationName, animationInfo.container, animationInfo.loop, animationInfo.runningTime);
		output += "\nAction queue:\n";
		foreach(AgentAction action in actionQueue)
		{
			output += action + "\n";
		}
		Debug.Log(output);
	}
	
	// Update actions
	/// <summary>
	/// Execute this instance.
	/// </summary>
	/// <returns><c>true</c>, if actions are executed, <c>false</c> otherwise.</returns>
	public virtual bool Execute()
	{
		// Runs actions from the front for as long as the head has not executed yet. An action that
		// reports done right after executing is popped, so the next one runs in the same call. The
		// loop stops at the first head that has already executed.
		bool executed = false;
		
		while(actionQueue.Count > 0)
		{
			AgentAction action = actionQueue[0];
			// A head that has already executed, such as a movement still in progress, blocks every
			// action behind it.
			if(!action.hasExecuted)
			{
				action.Execute(this);
				executed = true;
				// Popping inside the loop moves the next action to index 0 for the next iteration.
				if(action.isDone)
				{
					PopAction(action);
				}
			}
			else
				break;
		}
		
		return executed;
	}
	
	public void AddAction(AgentAction action) {
		AddAction(action, false);
	}
	
	public void AddAction(AgentAction action, bool front) {
		if(front)
			actionQueue.Insert(0, action);
		else
			actionQueue.Add(action);
	}
	
	public void AddAction(AgentAction action, AgentAction behind) {
		// If behind is no longer in the queue, the new action is dropped without a message.
		if(actionQueue.Contains(behind))
		{
			int index = actionQueue.IndexOf(behind);
			actionQueue.Insert(index+1, action);
		}
	}
	
	protected void PopAction(AgentAction action)
	{
		// Done is called only for started actions, so actions removed before they ran get no
		// completion callback.
		if(actionQueue.Contains(action))
		{
            if(action.isStarted)
			    action.Done(this);
			actionQueue.Remove(action);
		}
	}
	
	protected override void ChangeState(string state)
	{
        // Clears the queue first, so actions of the previous state never mix with the new state's
        // actions.
        if (HasState(state))
		{
	        ClearQueue();
	        
	        // Action 0 of each state is taken as the init component that holds the starting
	        // position and rotation. Only actions from index 1 onwards are queued.
	        TimelineInitComponent t = (GetState(state).actions[0] as TimelineInitComponent);
	        if(t.forcePosition)
	        {
	            position = t.position;
	        }
	        if(t.forceRotation)
	        {
	            // snapToRotation turns the puppet at once through realRotation; otherwise only the
	            // logical rotation changes.
	            if(t.snapToRotation)
	            {
	                LookAtNow(position + Utilities.RadToVector3(t.rotation));
	            }
	            else
	            {
	                LookAt(position + Utilities.RadToVector3(t.rotation));
	            }
	        }
	
			// Each action's conversion sits in its own try, so one broken component is logged and
			// the remaining actions are still queued.
			for(int i = 1; i < GetState(state).actions.Length; i++)
			{
				try	{
					if(GetState(state).actions[i] != null)
					{
						AddAction((GetState(state).actions[i] as AgentActionComponent).GetAction());
					}
				}
				catch(System.Exception ex) {
					Debug.LogError(ex, this);
				}
			}
		}
		else
        {
			Debug.LogError(string.Format("State {0} not found in agent {1}", state, name), this);
        }
	}
	
    public void ClearQueue()
	{
		// PopAction always removes the head, so this ends with an empty queue after calling Done
		// on each started action.
		while(actionQueue.Count > 0)
		{
	        PopAction(actionQueue[0]);
		}
	}

    public bool HasAction()
    {
        for (int i = 0; i < actionQueue.Count; i++)
        {
            // Matches on the text of each action's ToString, so any action whose string contains
            // that name counts.
            if (actionQueue[i] != null && actionQueue[i].ToString().Contains("StartConversationAction"))
                return true;
        }
        return false;
    }
	
	// -----------------------
	// Animation
	// -----------------------
	
	
	// It's really annoying that unity's mecanim animations don't support wrap modes etc.
	struct AnimationInfo
	{
		/// <summary>
		/// The convenience constructors chain to the five-argument one, with an empty container and
		/// a zero switch time unless given.
		/// </summary>
		public AnimationInfo(string animationName, bool loop) : this(animationName, loop, 0) {}
		public AnimationInfo(string animationName, bool loop, float runningTime) : this(animationName, loop, runningTime, string.Empty, 0) {}
		public AnimationInfo(string animationName, bool loop, string container, float switchTime) : this(animationName, loop, 0, container, switchTime) {}
		public AnimationInfo(string animationName, bool loop, float runningTime, string container, float switchTime) : this()
		{
			this.animationName = animationName;
			this.loop = loop;
			this.runningTime = runningTime;
			this.container = container;
			this.switchTime = switchTime;
		}
		public string animationName;
		public bool loop;
		public string container;
		public float startTime;
		public float endTime;
		/// <summary>
		/// Stored as an absolute start time. At Time.time 10, setting runningTime to 3 gives
		/// startTime 7, and reading it at 12 returns 5.
		/// </summary>
		public float runningTime {
			get { return Time.time - startTime; }
			set { startTime = Time.time - value; }
		}
		/// <summary>
		/// Stored as an absolute end time. At Time.time 10, setting switchTime to 2 gives endTime
		/// 12, so at 11.5 it reads 0.5 and at 12 it reaches 0.
		/// </summary>
		public float switchTime {
			get { return endTime - Time.time; }
			set { endTime = Time.time + value; }
		}
	}

	protected AnimationController animationController {
		get { return cachedAnimationController; }
	}
	
	public void PlayAnimation(string animationName) {
		PlayAnimation(animationName, true);
	}
	
	public void PlayAnimation(string animationName, bool loopAnimation)
	{
		// Start recording the animation request, might not be spawned
		animationInfo = new AnimationInfo(animationName, loopAnimation);
			
		// If the puppet is spawned, then add the animation to the puppet too
		if(puppet != null)
		{
			// Without a puppet only animationInfo is updated; AnimateSpawnedPuppet replays it once
			// a puppet exists.
			animationController.Play(animationName, loopAnimation);
		}
	}
	
	public void BlendAnimation(string animationName) {
		BlendAnimation(animationName, 1.0f, true);
	}

	public void BlendAnimation(string animationName, float blendTime) {
		BlendAnimation(animationName, blendTime, true);
	}
	
	public void BlendAnimation(string animationName, float blendTime, bool loopAnimation)
	{
		// Start recording the animation request, might not be spawned
		animationInfo = new AnimationInfo(animationName, loopAnimation);
			
		// If the puppet is spawned, then add the animation to the puppet too
		if(puppet != null)
		{
			animationController.Blend(animationName, blendTime, loopAnimation);
		}
	}

	public void PlayContainer(string containerName)
	{
		// Re-requesting the same container does nothing until its current clip's time runs out, so
		// repeated calls do not restart it.
		if(animationInfo.container != containerName || animationInfo.switchTime <= 0)
		{
			AnimationClip containerClip = template.GetAnimationClipFromContainer(containerName);
			if(containerClip)
			{
				RigInformation rig = TemplateController.get.GetRigInformation(template.rigID);
				
				// The clip time is divided by the rig's body animation speed: a 3 s clip at speed
				// 1.5 switches after 2 s. The clip is recorded as non-looping because Update picks
				// the next one.
				animationInfo = new AnimationInfo(containerClip.name, false, containerName, containerClip.length * 1/rig.bodyAnimations.speed);
				
				if(puppet != null)
				{
					animationController.Blend(containerClip.name, template.GetAnimationBlendTimeForContainer(containerName), false);
				}
			}	
		}
	}
	
	// -----------------------
	//    Conversation        
	// -----------------------
	
	[HideInInspector]
	public string name = string.Empty;
	/// <summary>
	/// Its asset name is used to fetch the localized text in InitConversation.
	/// </summary>
	public TextAsset conversationScript;
	/// <summary>
	/// Local offset in front of the agent; GetTalkPosition turns it into world space through
	/// position, rotation and scale.
	/// </summary>
	public Vector3 talkPosition = new Vector3(0, 0, 1.5f);
	public string listenAnimation = "C_Listen";
	public string talkAnimation = "C_Talk";
	
	/// <summary>
	/// Sent as the signal "s_" plus this value when a conversation starts; stopConversationState is
	/// used the same way on stop.
	/// </summary>
	public string startConversationState = string.Empty;
	public string stopConversationState = string.Empty;
	
	protected Dialogue.Conversation _conversation = null;
	protected Vector2 conversationScroll = Vector2.zero;

	
    public GUIConversationState currentGUIState;
	
	public bool isConversationAgent {
		get { return this.conversationScript != null; }
	}
	
	public static bool isAnyTalking {
		get { return currentSpeakingAgent != null; }
	}
	
	public bool isTalking {
		get { return currentSpeakingAgent == this; }
	}
	
	public bool hasConversation {
		get { return conversationScript != null; }
	}
	
	// Conversation accessor
	public T GetConversation<T>() where T : Dialogue.Conversation
	{
		// The conversation is rebuilt when missing or of another type. Without a script it stays
		// as it is, so null can be returned.
		if(_conversation == null || !(_conversation is T))
		{
			if(hasConversation)
				InitConversation();
		}
		
		return (T)_conversation;
	}
	
	// ----- CONVERSATION API -----
	protected void InitConversation()
	{
		// A new conversation is built from the localized text asset with the same name as
		// conversationScript, so its state starts over each time.
		_conversation = new Dialogue.Conversation(LocalizationController.get.GetTextAssetByName(conversationScript.name).text, this);
	}
	
	// Requires the agent to have a conversation component
	public void StartConversation()
	{
		// Ignored while the GUI is waiting for the user, or when the agent has no conversation
		// script.
		if(hasConversation && !GUIController.get.waitingForUser)
		{
            // Appends the localized name and a comma to a running list of agents talked to, once
            // per started conversation.
            InfoController.get.ModifyVariable("AgentsTalkedToSequence", Local.STR[this.name]+",");
            
			InitConversation();
			// Draw is attached to the block at depth 10. The block is kept in the static field so
			// StopConversation can close it.
			currentBlock = GUIController.get.ShowBlock(Draw, true, 1.0f);
			currentBlock.depth = 10;
			currentSpeakingAgent = this;
			MouseController.get.canMove = false;
			
            DoStartConversation();
            
			// Send the start conversation signal
			MainController.get.SendSignal("s_" + startConversationState);
            
            updateGUI(GUIConversationState.HIDE);
		}
	}
	
	protected virtual void DoStartConversation() {
	}
	
	public void StopConversation()
	{
		// Does all the teardown only if a block is open. Calling it twice logs a warning on the
		// second call.
		if(currentBlock != null)
		{
			GUIController.get.CloseBlock(currentBlock);
			
			VoiceController.get.Stop ();
		
			currentSpeakingAgent = null;
			MouseController.get.canMove = true;
			
			DoStopConversation();
            
			// Tell the camera to stopt he conversation camera
			CameraController.get.ClearBehaviour();
			
            // Speech is stopped only when a puppet supplied an animation controller; the default
            // animation is requested either way.
            if(animationController)
			    animationController.StopSpeaking();
	        PlayDefaultAnimation();
			
			// No more currentBlock
			currentBlock = null;
			
			// Send the stop conversation signal
			MainController.get.SendSignal("s_" + stopConversationState);
			
            updateGUI(GUIConversationState.SHOW);
		}
		else
			Debug.LogWarning(string.Format("Couldn't close conversation. {0}", "CurrentBlock == null"));
	}
	
	protected virtual void DoStopConversation() {
	}
	
	public virtual void Speak(string text, string id)
	{
		// The voice is played only for an ID that is not blank after trimming, so text-only lines
		// stay silent.
		if(Utilities.Trim(id) != string.Empty)
			VoiceController.get.Play(id, true);
        
        if(animationController)
        {
		    // DoneSpeaking is given as the callback, so the listen animation follows the talk
		    // animation when the line finishes.
		    animationController.Speak(text, new Callback(DoneSpeaking));
			PlayTalkAnimation();
	    }
	}
    
    /// <summary>
    /// Subclasses overriding this replace the switch to the listen animation.
    /// </summary>
    protected virtual void DoneSpeaking()
	{
		PlayListenAnimation();
	}
	
	public void PlayTalkAnimation()
	{
		if(template.HasContainer(talkAnimation))
		{
			PlayContainer(talkAnimation);
		}
		else if(template.HasAnimation(talkAnimation))
		{
			BlendAnimation(talkAnimation);
		}
	}
	
	public void PlayListenAnimation()
	{
		if(template.HasContainer(listenAnimation))
		{
			PlayContainer(listenAnimation);
		}
		else if(template.HasAnimation(listenAnimation))
		{
			BlendAnimation(listenAnimation);
		}
	}
	
	public Vector3 GetTalkPosition()
	{
		return TransformPoint(talkPosition);
	}
	
	// For attaching to the block
	protected virtual void Draw(GUIController.GUIBlock block)
	{
        // Runs for every GUI event while the block is open and always reads the conversation's
        // current card.
        Dialogue.Conversation conversation = GetConversation<Dialogue.Conversation>();
        
        Dialogue.Card card = conversation.currentCard;
        
		if(card != null)
		{
            // The card is marked seen on every GUI pass while it is shown.
            conversation.SetSeen(card.name);
            
			Rect screen = CameraController.get.screenRect;
			GUI.BeginGroup(screen);
			
			GUIStyle areaStyle = GUI.skin.GetStyle("ConversationArea");
			// Centers the fixed-size area at the bottom of the screen: with a 1280×720 screen and
			// an 800×200 style, the area is placed at (240, 520).
			Rect area = new Rect((screen.width - areaStyle.fixedWidth)/2, 
								 screen.height - areaStyle.fixedHeight, 
								 areaStyle.fixedWidth, 
								 areaStyle.fixedHeight);
			
			GUILayout.BeginArea(area, areaStyle);
			
			DrawCard(card);
			
			GUILayout.EndArea();
			
			DrawName(screen, area);

			GUI.EndGroup();
		}
		else if(isTalking && Event.current.type == EventType.Repaint)
		{
			// Checked only on Repaint, so the conversation closes once per frame and not in the
			// middle of a layout pass.
			StopConversation();
		}
	}
    
    protected virtual void DrawCard(Dialogue.Card card)
    {
		// The scroll position is kept in a field, so it persists across GUI passes while the card
		// stays the same.
		conversationScroll = GUILayout.BeginScrollView(conversationScroll);
		
		GUILayout.Label(card.question.nakedText + "\n", GUI.skin.GetStyle("ConversationText"));
		
		for(int i = 0; i < card.validReplies.Count; i++)
		{
			// Replies with empty text get no button. The second condition draws the button and is
			// true only in the pass where it is clicked.
			if(card.validReplies[i].text != string.Empty && 
			   GUILayout.Button("\t\t" + card.validReplies[i].nakedText, GUI.skin.GetStyle("ConversationText")))
			{
                // Passes the raw question and the text of entry i of card.replies to the subclass
                // hook before the reply is applied.
                ReplySelected(card.question.text, card.replies[i].text);
				card.SelectReply(i);
                
				// After the reply is applied, the new current card's question is spoken, if there
				// is one.
				if(GetConversation<Dialogue.Conversation>().currentCard != null) {
                    Speak (GetConversation<Dialogue.Conversation>().currentCard.question.text, GetConversation<Dialogue.Conversation>().currentCard.question.guid);
                }
			}
		}
		
		if(card.validReplies.Count == 0)
		{
			// With no valid replies, only a Close button is offered; clicking it clears the
			// conversation's next value.
			if(GUILayout.Button("\t\t["+Local.STR["Close"]+"]", GUI.skin.GetStyle("ConversationText")))
			{
				GetConversation<Dialogue.Conversation>().next = string.Empty;
			}
		}
		
		GUILayout.EndScrollView();
    }
    
    protected virtual void ReplySelected(string question, string reply)
    {
    }
	
	protected virtual void DrawName(Rect screen, Rect conversationArea)
	{
		GUIStyle nameStyle = GUI.skin.GetStyle("ConversationNameTag");
		// Centers the tag horizontally at three quarters of the area width and vertically on the
		// area's top edge. With an 800-wide area and a 200-wide tag, x is 500.
		Rect nameArea = new Rect(conversationArea.width * 3 / 4 - nameStyle.fixedWidth/2,
								 screen.height - conversationArea.height - nameStyle.fixedHeight/2,
								 nameStyle.fixedWidth,
								 nameStyle.fixedHeight);
		
		// Draw the name of the current speaking Agent.
		GUI.Label(nameArea, Local.STR[this.name], nameStyle);
	}
	
	
	// -----------------------
	// Navigation
	// -----------------------
	
	// The satnav
	protected NavMeshAgent _navAgent;
	public NavMeshAgent navAgent {
		get { return _navAgent; }
		set { _navAgent = value; }
	}
	
	protected float normalMoveSpeed;
	protected float fastMoveSpeed;

	// Retrieve the desired information from TemplateController_Data
	public void SetupNavAgentVariablesFromTemplate()
	{
		// Reads the template again instead of using cachedTemplate, and requires navAgent to be
		// set.
		AgentTemplate t = TemplateController.get.GetTemplate(templateID);
		if(t != null)
		{
			navAgent.height = t.obstacleSize.y;
			// Dividing by 2.3 instead of 2 shrinks the radius: a 1.0 by 0.6 footprint gives about
			// 0.435 instead of 0.5.
			navAgent.radius = Mathf.Max(t.obstacleSize.x, t.obstacleSize.z) / 2.3f; // some armour!
			navAgent.speed = normalMoveSpeed = t.movement.speed.normal;
			fastMoveSpeed = t.movement.speed.fast;
		}
		else
			Debug.LogWarning("Couldn't locate " + templateID + " in TemplateController, using default NavMeshAgent values");
	}


	// Add a satnav to the agent if and only iff it exists in the scene which the agent is defined in.
	protected void AddNavMeshAgent()
	{
		// GameObjects with these names never get a nav agent.
		if(gameObject.name == "CameraFade" 			|| 
				gameObject.name == "Puppeteer" 	|| 
				gameObject.name == "CameraFade" || 
				gameObject.name == "TimerTim" ||
				gameObject.name == "Camera" ||
                gameObject.name == "GameTimerTim" ||
                gameObject.name == "SoundPuppet" ||
                gameObject.name == "SoundPuppet2")
		{
			return;
		}
		
		if(navAgent == null)
		{
			// The nav agent lives on its own child object, whose transform then defines position
			// and rotation while it is enabled.
			GameObject navObject = new GameObject();
			navObject.name = gameObject.name + "_nav";
			
			navAgent = navObject.AddComponent<NavMeshAgent>();
			navObject.transform.position = position;
			navObject.transform.parent = gameObject.transform;
			
			// 240 degrees per second, a full turn every 1.5 s. A stopping distance of zero makes
			// agents go right to the destination.
			navAgent.angularSpeed = 360.0f/1.5f;
            navAgent.acceleration = 20.0f;
            navAgent.stoppingDistance = 0.0f;
            navAgent.autoTraverseOffMeshLink = false;
			
            SetupNavAgentVariablesFromTemplate();
		}
		
		// On later level loads of the same scene, the existing nav agent is reused and only
		// re-enabled.
		navAgent.enabled = true;
        
        // Re-seats the nav agent on the mesh at the stored position, which may have changed while
        // it was disabled.
        WarpNavAgent(position);
	}

	public void MoveTowards(Vector3 destination, MovementType movementType, float customSpeed, string customAnimation)
	{
		// The speed is set only for CUSTOM, NORMAL and FAST; any other movement type keeps
		// whatever speed was last set.
		if(navAgent == null) {
			Debug.LogWarning("NavAgent is null!");
			return;
		}
		
		// Give option to define movement speed at runtime
		if(movementType == MovementType.CUSTOM)
			navAgent.speed = customSpeed;
		else if(movementType == MovementType.NORMAL)
			navAgent.speed = normalMoveSpeed;
		else if(movementType == MovementType.FAST)
			navAgent.speed = fastMoveSpeed;
		
		navAgent.SetDestination(destination);
	}

	public void TurnTowardsTarget(Vector3 position)
	{
		StartCoroutine(DoTurnTowardsTarget(position));
	}

	public IEnumerator DoTurnTowardsTarget(Vector3 position)
	{
		Quaternion starting = navAgent.transform.rotation;
		Quaternion ending = Quaternion.LookRotation(position - navAgent.transform.position);
		
		float angleDiff = Quaternion.Angle(starting, ending);
		// The turn takes one second per 360 degrees: a 90 degree turn lasts 0.25 s.
		float turnTime = angleDiff/180/2.0f;
		float start = Time.time;
		float elapsed;
		
		// Turns of one degree or less are skipped, with no final snap.
		if(angleDiff > 1.0f)
		{
			do {
				elapsed = Time.time - start;
				SnapNavAgent(
					Quaternion.Slerp(
						starting, ending, (elapsed/turnTime))
				);
				yield return 0;
			} while (elapsed < turnTime);
			
			// The last loop step can end slightly short of the target, so the final rotation is
			// set exactly.
			SnapNavAgent(ending);
		} 
	}
	
	// -----------------------
	// Puppet
	// -----------------------
	
	
	public Transform puppet {
		get { return _puppet; }
		private set { _puppet = value; }
	}
	protected Transform _puppet;
	
	Collider collider;
	
	public Collider puppetCollider {
		get {
			return _puppetCollider;
		}
	}
	protected Collider _puppetCollider;
	
	protected List<string> visibleProps = new List<string>();

	protected bool _visible = true;
	public bool visible {
		set {
			_visible = value;
			
			if(value)
			{
				// Becoming visible spawns a puppet only if none exists and the agent belongs to
				// the loaded scene; becoming hidden destroys the puppet.
				if(!puppet && inScene)
					SpawnPuppet();
				
                if(navAgent)
				    navAgent.enabled = true;
			}
			else
			{
				// Destroy is deferred until the end of the frame, so the puppet field still
				// reports an object for the rest of this frame.
				if(puppet) Destroy(puppet.gameObject);
                if(navAgent)
				    navAgent.enabled = false;
			}
		}
		get { return _visible; }
	}
	
	// Spawn the puppet
	// Choose the appropriate template, and tell it to build itself
	public virtual void SpawnPuppet()
	{
		// Any old puppet is destroyed first, so each call rebuilds from the current template.
		// Nothing is spawned while invisible.
		if(puppet) Destroy(puppet.gameObject);
		if(template && visible)
		{	
			puppet = template.Spawn();
			
			if(puppet)
			{
				// The name becomes "[agent name] (model name)" so puppets can be told apart in the
				// hierarchy.
				puppet.name = "[" + name + "] (" + puppet.name + ")";
				puppet.localScale = Utilities.Multiply(puppet.localScale, scale);
				
				Puppet p = puppet.gameObject.AddComponent(typeof(Puppet)) as Puppet;
				p.agent = this;
				
				BoxCollider box = puppet.gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
				box.size = template.obstacleSize;
				// The box sits on the ground, lifted by half its height, and is sized by the
				// template's obstacle dimensions.
				box.center = transform.position + Vector3.up * (box.size.y/2);
				
				Utilities.SetLayerRecursively(puppet, 9, false);	// Assign the Puppet Layer to the puppet
				
				// This iterates through the list which is populated in Start()
				// after a random puppet template has been selected.
			    foreach(string propName in visibleProps)
			    {
					SetPropVisibility(propName, true);
			    }
				
				// Create a dummy rigidbody with only a collider
				Rigidbody rigidbody = puppet.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
				// Kinematic, so the puppet's colliders take part in physics queries without being
				// moved by physics.
				rigidbody.isKinematic = true;
				
				// For fast access to the puppet collider
				_puppetCollider = puppet.GetComponentInChildren(typeof(Collider)) as Collider;
				
				// For fast access to the animation controller
				cachedAnimationController = puppet.GetComponentInChildren(typeof(AnimationController)) as AnimationController;

				// Continue playing the animation that the agent should be playing
				AnimateSpawnedPuppet();
			}
		}
	}
	
	// Does nothing if the animation controller is not defined
	protected void AnimateSpawnedPuppet()
	{
		// The puppet resumes where the recorded request would be by now, instead of starting from
		// the beginning.
		if(animationController != null && template.HasAnimation(animationInfo.animationName))
		{
			AnimationClip clip = animationController.GetClip(animationInfo.animationName);
			// Non-looping clips are clamped to their length: a 2 s clip requested 5 s ago starts
			// at 2 s, its end.
			float runningTime = !animationInfo.loop && animationInfo.runningTime > clip.length ? clip.length : animationInfo.runningTime;
			animationController.PlayAt(animationInfo.animationName, animationInfo.loop, runningTime);
		}
		
		// set position to puppet directly
		positionChanged = true;
		rotationChanged = true;
		// Both flags are raised before copying, so the new puppet is placed at the agent's current
		// pose at once.
		UpdatePuppet();
	}

	// Toggles the visibility of a prop on spawn
	public void SetPropVisibility(string propName, bool visible)
	{
        // The list is kept without duplicates, so a prop's visibility is remembered and reapplied
        // by later SpawnPuppet calls even when no puppet exists now.
        if (template.HasProp(propName))
        {
            if (visible)
            {
                if (!visibleProps.Contains(propName))
                {
                    visibleProps.Add(propName);
                }
            }
            else if (visibleProps.Contains(propName))
            {
                visibleProps.Remove(propName);
            }
            
            if(puppet)
			{
                Transform p = Utilities.FindTransformByName(puppet, propName);
                if (p)
                {
                    p.gameObject.SetActive(visible);
                    // These two marker props get a LookAtCamera component added each time they are
                    // toggled here.
                    if(p.name == "CharacterMarker" || p.name == "CharacterMarkerMouse")
					{
						p.gameObject.AddComponent<LookAtCamera>();
					}
                }
                else
                {
                    Debug.LogError(string.Format("The puppet {0} didn't have a transform named {1}, this shouldn't happen", puppet.name, propName));
                }
            }
        }
        else
        {
            Debug.LogWarning(string.Format("{0} didn't have a prop named {1}", name, propName));
        }
	}

	
	protected bool _suspendPuppet = false;
	public bool suspendPuppet {
		get { return _suspendPuppet; }
		// Changing suspension marks position and rotation as changed.
		set { _suspendPuppet = value; positionChanged = true; rotationChanged = true; }
	}
	
	public void SnapPuppet()
	{
		if(puppet)
		{
			// Reads the current position, which comes from the nav agent when it is enabled, and
			// writes it back. This re-warps the nav agent and moves the puppet in the same step.
			realPosition = realPosition;
			realRotation = rotation;
		}
	}
	
	public virtual void UpdatePuppet()
	{
		// With a nav agent, the puppet copies the nav object's transform even when the nav agent
		// is disabled.
		if(puppet && navAgent) {
			puppet.position = navAgent.gameObject.transform.position;
			puppet.rotation = navAgent.gameObject.transform.rotation;
		}
		else if(puppet && navAgent == null) {
			puppet.position = position;
			puppet.rotation = rotation;
		}
	}
	
	// -----------------------
	// Serialization
	// -----------------------
	
	public string storageID {
		get {
			// The GameObject name is the storage key; the separate name field above is not used
			// for it.
			return gameObject.name;
		}
	}
		
	public virtual System.Collections.Hashtable storageData {
		get {
			// Flattens the state into simple keys. Lists are stored as a ".Count" entry plus one
			// indexed key per element, such as "visibleProps[0]".
			Hashtable data = new Hashtable();
			
			data["name"] = name;
			data["tag"] = tag;
			data["layer"] = gameObject.layer;
			data["templateID"] = templateID;
			data["scene"] = scene;
			data["visible"] = visible;
			
			// Visible props might have changed
            data["visibleProps.Count"] = visibleProps.Count;
            // Order is kept, so loading rebuilds the props in the same order.
            for (int i = 0; i < visibleProps.Count; i++)
                data["visibleProps[" + i + "]"] = visibleProps[i];
			
			// Position might have changed
			data["_position"] = position;
			data["positionChanged"] = positionChanged;
			data["_rotation"] = rotation;
			data["rotationChanged"] = rotationChanged;

            // Puppet Json doesn't exists in the animation data if no animation has been played
			data["animationInfo.animationName"] = animationInfo.animationName;
			data["animationInfo.loop"] = animationInfo.loop;
			data["animationInfo.runningTime"] = animationInfo.runningTime;
			data["animationInfo.container"] = animationInfo.container;
			data["animationInfo.switchTime"] = animationInfo.switchTime;

            // We want to store all the data in the actionqueue so when the action queue is cleared when 
            // we load agent it's not broken
			data["actionQueue.Count"] = actionQueue.Count;
			// Each action is stored with its full type name, so the loader can recreate it by
			// reflection before handing it its own data.
			for(int i = 0; i < actionQueue.Count; i++)
            {
				data["actionQueue["+i+"].type"] = actionQueue[i].GetType().ToString();
				data["actionQueue["+i+"].data"] = actionQueue[i].storageData;
			}
            
			return data;	
		}
		// The casts require the stored value types exactly, such as int for layer, float for
		// times, and int-convertible enums. Setting templateID and visible through their
		// properties can already respawn or destroy the puppet.
		set {	
			// Populate name
			name = (string) value["name"];
			
			// Populate tag
			tag = (string) value["tag"];
			
			// Populate layer
			gameObject.layer = (int) value["layer"];
			
			// Populate template type
			templateID = (TemplateID) (int) value["templateID"];
			
			// Populate scene
			scene = (Scene) (int) value["scene"];
			
			// Populate visibility
			visible = (bool) value["visible"];
			
			// Load those visible props
            visibleProps = new List<string>();
		    // Replaces the list outright, so props made visible before loading are forgotten.
		    int visiblePropsCount = (int) value["visibleProps.Count"];
		    for(int i = 0; i < visiblePropsCount; i++)
		        visibleProps.Add((string)value["visibleProps["+i+"]"]);
			
			// Position
			_position = (Vector3)value["_position"];
			positionChanged = true;
			_rotation = (Quaternion)value["_rotation"];
			rotationChanged = true;
			
			// Sync position of navigation
			if(navAgent != null)
			{
				// Moves an existing nav agent so it does not keep reporting its old pose through
				// the position and rotation getters.
				WarpNavAgent((Vector3)value["_position"]);
				SnapNavAgent((Quaternion)value["_rotation"]);
			}
			
			// Animation
			animationInfo = new AnimationInfo((string)value["animationInfo.animationName"], 
								 (bool)value["animationInfo.loop"], 
								 (float)value["animationInfo.runningTime"], 
								 (string)value["animationInfo.container"], 
								 (float)value["animationInfo.switchTime"]);

			actionQueue = new List<AgentAction>(); // Risking snapping the actions that were saved in the action queue...
			int actionQueueLength = (int) value["actionQueue.Count"];
			for(int i = 0; i < actionQueueLength; i++)
			{
				string type = (string) value["actionQueue["+i+"].type"];
				AgentAction act = null;
				try	{
					// Type.GetType needs a resolvable name and CreateInstance a parameterless
					// constructor. Any failure is logged and that action is skipped.
					System.Type aType = System.Type.GetType(type);
					act = (AgentAction)System.Activator.CreateInstance(aType);
				}
				catch(System.Exception e)
				{
					Debug.LogWarning("Could not instantiate action "+type+". Exception:\n"+e);
				}
				
				if(act != null)
				 {
					act.storageData = (Hashtable) value["actionQueue["+i+"].data"];
                    
                    // Signal actions whose text contains "VillageWalker2" are not restored; every
                    // other action is queued again in the saved order.
                    if (act.ToString().Contains("SendSignalAction"))
                    {
                        if (act.ToString().Contains("VillageWalker2"))
                        {
                            Debug.LogWarning(act.ToString()+" NOT ADDED");
                        }
                        else
                        {
                            actionQueue.Add(act);
                        }
                    }
                    else
                    {
                        actionQueue.Add(act);
					}
				}
				else
					Debug.LogWarning("Unable to add action \""+type+"\" to the action queue of "+name);
                
			}
			
			// Rebuilds an existing puppet so it uses the loaded template, props and visibility.
			if(puppet)
				SpawnPuppet();
			
            // Called even without a puppet: the animation is skipped, but the change flags are set
            // again.
            AnimateSpawnedPuppet();
		}
	}
	
	public virtual System.Collections.Hashtable storageDataDefaults {
		get {
			// Holds the fallback value for each key, so saved agents that still match these can be
			// told apart; the default animation is a looping "Idle".
			Hashtable data = new Hashtable();

			data["tag"] =  string.Empty;
			data["layer"] = 0;
			data["templateID"] = TemplateID.None;
			data["scene"] = Scene.None;
			data["visible"] = true;
			
			data["visibleProps.Count"] = 0;
			
			data["_position"] = Vector3.zero;
			data["positionChanged"] = false;
			data["_rotation"] = Quaternion.identity;
			data["rotationChanged"] = false;
			
			data["animationInfo.animationName"] = "Idle";
			data["animationInfo.loop"] = true;
			data["animationInfo.runningTime"] = 0.0f;
			data["animationInfo.container"] = string.Empty;
			data["animationInfo.switchTime"] = 0.0f;
			
			data["actionQueue.Count"] = 0;
			
			return data;
		}
	}
}
#endregion
