/*
 * Singleton player agent that extends Player with scene-specific setup, signal handling, chrono
 * attempts and surface-aware footsteps. Awake and OnLevelWasLoaded keep one instance alive across
 * scenes and destroy duplicates. MainController signals attach camera behaviours or release a
 * pending chrono attempt, and a sneaking variable swaps the idle animation. Once a puppet exists,
 * AgentFoot triggers on its toes set currentSurface, which picks the footstep clip and a particle
 * emitter that HandleParticles toggles by movement speed.
 */
using UnityEngine;
using System.Collections;
using Dialogue;

[AddComponentMenu("Agents/Player")]
public class GamePlayer : Player
{
	
	private bool spinningCam = false;
	private string originalDefaultAnimation = string.Empty;
	private string sneakingGameIdle = "SneakIdle";
	
	public static GamePlayer get
	{
		get
		{
			// The cast throws InvalidCastException if the shared instance is some other Player
			// subclass.
			return (GamePlayer)instance;
		}
	}
	
	protected override void Start ()
	{
		base.Start();
		
		// Saved so SneakingSwitch can restore the normal idle after sneaking ends.
		originalDefaultAnimation = defaultAnimation;
		if(Application.loadedLevelName == "ConversationTest")
		{
			StartCoroutine(AttachThirdPersonCam());
		}
		else if(Application.loadedLevelName == "Magnus")
		{
			StartCoroutine(AttachThirdPersonCam());
		}
	}

	
	
	protected override void OnEnable()
	{
		base.OnEnable ();
		MainController.get.signalEvent += GamePlayerSignal;
		InfoController.get.SubscribeToVariable("PlayerSneakMoveNormal",SneakingSwitch);
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		MainController.get.signalEvent -= GamePlayerSignal;
		InfoController.get.UnsubscribeFromVariable("PlayerSneakMoveNormal",SneakingSwitch);
	}
	
	protected override void Awake ()
	{
		// In the trading mini game the object named "Player" only disables itself and does not
		// claim the instance.
		if(Application.loadedLevelName == "Trading_Mini_Game" && gameObject.name == "Player")
			enabled = false;
		else if(instance != null && instance != this)
		{
			Destroy(this.gameObject);
			enabled = false;
		}
		else
		{
			instance = this;
			Init();
		}
	}
	
	void OnLevelWasLoaded()
	{
		// Menu, ending and sailing scenes leave the player as it was, without re-running setup or
		// spawning a puppet.
		if(Application.loadedLevelName == "Menu" 
			|| Application.loadedLevelName == "Ending_Chapter"
			|| Application.loadedLevelName.Contains("Ending")
			|| Application.loadedLevelName == "Sailing_Mini_Game")
		{
			return;
		}
		
		// Re-running Awake re-applies the singleton rule for the new scene, and only the object
		// holding the instance is re-enabled.
		Awake();
		if(instance == this)
		{
			enabled = true;
		}
		
		if(puppet == null)
		{
			SpawnPuppet();
		}
	}
	
	public void GamePlayerSignal(string s)
	{
		if(s == "AttachPlayerCam")
		{
			StartCoroutine(AttachThirdPersonCam());
		}
		
		if(s == "Chrono_Ready")
		{
			// This releases the wait in HandleChronoSignalling.
			gotChronoSignalReady = true;
		}
		
		if(s == "AttachCamSpin")
		{
			AttachCamSpin();
		}
		
		if(s == "RemoveCamSpin")
		{
			RemoveCamSpin();
		}
	}
	
	void AttachCamSpin()
	{
		// The flag keeps repeated signals from stacking behaviours and lets RemoveCamSpin clear
		// only a spin it set.
		if(!spinningCam)
		{
			CameraController.get.SetBehaviour(new ThirdPersonCaughtSpin(puppet.gameObject.transform));
			spinningCam = true;
		}
	}
	
	void RemoveCamSpin()
	{
		if(spinningCam)
		{
			CameraController.get.ClearBehaviour();
			spinningCam = false;
		}
	}
	
	IEnumerator AttachThirdPersonCam()
	{
		// Polls each frame because the puppet may still be spawning when the camera is requested.
		while(puppet == null)
		{
			Debug.Log("waiting for puppet");
			yield return 0;
		}
		CameraController.get.SetBehaviour(new ThirdPerson(puppet.gameObject.transform));
	}
	
	protected override void Update()
	{
		base.Update();
		ProcessKeyboardInput();
	}
	
	public void SpeakCard(string text)
	{
		if(animationController)
		{
			animationController.Speak(text,ListenToCard);
		}
		PlayTalkAnimation();
	}
	
	public void StopSpeaking()
	{
		if(animationController)
		{
			animationController.StopSpeaking();
		}
	}
	
	public void ListenToCard()
	{
		if(animationController)
		{
			animationController.StopSpeaking();
		}
		PlayListenAnimation();
	}
	
	public void SneakingSwitch(float o, float n)
	{
		// A value of 1 selects the sneaking idle, and any other value restores the idle saved in
		// Start.
		defaultAnimation = n == 1 ? sneakingGameIdle : originalDefaultAnimation;
		PlayDefaultAnimation();
	}
	
	public void SneakTo(Vector3 point, string customAnimation, float customSpeed)
	{
		// Clearing the queue makes the sneak replace whatever the player was doing rather than
		// follow it.
		ClearQueue();
		AddAction(new SneakingMoveAction(point, MovementType.CUSTOM, false, customSpeed, customAnimation));
	}
	
	public void StartChronoAttempt(Vector3 position)
	{
		StartCoroutine(DoChronoAttempt(position));
	}
	
	IEnumerator DoChronoAttempt(Vector3 position)
	{
		if (Player.get.templateID == TemplateID.Player)
		{
			MainController.get.SendSignal("s_Chrono_Active");
		}
 		else
 		{
 			MainController.get.SendSignal("s_Chrono_Active_Adult");
 		}
 		
		AudioController.get.PlaySound("GogglesON");
		// The order matters: turn to the target, block until the Chrono_Ready signal, and only
		// then test the target.
		yield return StartCoroutine(DoTurnTowardsTarget(position));
		yield return StartCoroutine(HandleChronoSignalling());
		if(GameGUI.get.CurrentTargetIsAnachronistic())
		{
			ChronoSuccess();
			GameGUI.get.HandleChronoObject();
			StartCoroutine(GameGUI.get.ShowChronoSuccessPopup());
		}
		else
		{
			ChronoFail();
		}
	}
	
	private bool gotChronoSignalReady = false;
	IEnumerator HandleChronoSignalling()
	{
		while(gotChronoSignalReady == false)
		{
			yield return 0;
		}
		// Reset so the next attempt waits for a fresh signal and not a stale one.
		gotChronoSignalReady = false;
	}
	
	public void ChronoSuccess()
	{
		if (Player.get.templateID == TemplateID.Player)
		{
			MainController.get.SendSignal("s_Chrono_Success");
		}
 		else
 		{
 			MainController.get.SendSignal("s_Chrono_Success_Adult");
 		}

		// Having Freya lowers the reward to +25 instead of +40.
		int scoreModify = GodsController.get.HasGod(God.Freya) ? 25 : 40;
		InfoController.get.ModifyVariable("Stat_Score",scoreModify);
	}
	
	public void ChronoFail()
	{
		if (Player.get.templateID == TemplateID.Player)
		{
			MainController.get.SendSignal("s_Chrono_Fail");
		}
 		else
 		{
 			MainController.get.SendSignal("s_Chrono_Fail_Adult");
 		}
 		
		// Freya waives the 5-point penalty for a miss.
		if(!GodsController.get.HasGod(God.Freya))
		{
			InfoController.get.ModifyVariable("Stat_Score",-5);
		}
	}
	
	public void ProcessKeyboardInput()
	{
	}
	
	public override void SpawnPuppet ()
	{
		base.SpawnPuppet ();
		StartCoroutine(WaitForPuppet());
	}
	
	IEnumerator WaitForPuppet()
	{
		while(puppet == null)
			yield return 0;
		
		// Footsteps and particles are set up only when the feature is enabled and the player is
		// visible.
		if(enableSurfaceSpecificFootsteps && this.visible)
		{
			SetupFootsteps();
			SetupParticles();
			StartCoroutine(HandleParticles());
		}
	}
	
	public bool enableSurfaceSpecificFootsteps = false;
	
	AgentFoot left;
	AgentFoot right;
	
	GameObject root;
	
	SurfaceType[] allSurfaces = new SurfaceType[0];
	ParticleSystem[] allEmitters = new ParticleSystem[0];
	
	protected void SetupFootsteps()
	{
		// Removes the AgentFoot components of an earlier setup before new ones are added.
		if(left)
		{
			Destroy(left);
		}
		
		if(right)
		{
			Destroy(right);
		}
		
		var allChildren = puppet.gameObject.GetComponentsInChildren<Transform>();
		
		GameObject leftObj = null;
		GameObject rightObj = null;

		// Searches the whole puppet hierarchy by exact bone names; if a name repeats the last
		// match wins, and a missing toe simply gets no foot.
		for(int i = 0; i < allChildren.Length; ++i)
		{
			if(allChildren[i].gameObject.name == "Left_Toe")
			{
				leftObj = allChildren[i].gameObject;
			}
			
			if(allChildren[i].gameObject.name == "Right_Toe")
			{
				rightObj = allChildren[i].gameObject;
			}
			
			if(allChildren[i].gameObject.name == "Root")
			{
				root = allChildren[i].gameObject;
			}
		}
		
		if(leftObj != null)
		{
			left = leftObj.AddComponent<AgentFoot>();
			left.footOwner = this;
		}
		
		if(rightObj != null)
		{
			right = rightObj.AddComponent<AgentFoot>();
			right.footOwner = this;
		}
	}
	
	
	protected void SetupParticles()
	{
		//destroy the old
		for(int i = 0; i < allEmitters.Length; ++i)
		{
			Destroy(allEmitters[i]);
		}
		
		// The two arrays run parallel to FootstepsController.surfaces, so index i holds surface
		// i's type and its emitter, or null when it has no effect or no Root bone was found.
		allSurfaces = new SurfaceType[FootstepsController.get.surfaces.Length];
		allEmitters = new ParticleSystem[FootstepsController.get.surfaces.Length];
		
		for(int i = 0; i < FootstepsController.get.surfaces.Length; ++i)
		{
			var surfaceData = FootstepsController.get.surfaces[i];
			allSurfaces[i] = surfaceData.type;
			if(surfaceData.particleEffect && root != null)
			{
				// Each emitter is parented to Root so it follows the puppet, and it starts with
				// emission off until HandleParticles turns it on.
				GameObject child = Instantiate(surfaceData.particleEffect,root.transform.position,Quaternion.identity) as GameObject;
				child.transform.parent = root.gameObject.transform;
				allEmitters[i] = child.GetComponentInChildren<ParticleSystem>();
				allEmitters[i].enableEmission = false;
			}
		}
	}
	
	SurfaceType _currentSurface = default(SurfaceType);
	AudioClip currentSurfaceSound = null;
	ParticleSystem currentEmitter = null;
	
	public SurfaceType currentSurface
	{
		get
		{
			return _currentSurface;
		}
		
		set
		{
			// Only a change of surface looks up a new clip and swaps the emitter, so repeated
			// steps on the same ground do no lookup.
			if(value != _currentSurface)
			{
				currentSurfaceSound = FootstepsController.get.GetAudioClipForSurface(value);
				SetCurrentEmitter(value);
			}
			
			_currentSurface = value;
		}
	}
	
	public void FootStep()
	{
		if(currentSurfaceSound != null)
		{
			AudioController.get.PlaySound(currentSurfaceSound);
		}
	}
	
	void SetCurrentEmitter(SurfaceType type)
	{
		if(currentEmitter != null)
		{
			currentEmitter.Stop();
			currentEmitter.enableEmission = false;
		}

		bool found = false;
		
		// Scans every slot; with duplicate surface types the last match wins, and the chosen slot
		// may hold null.
		for(int i = 0; i < allEmitters.Length; ++i)
		{
			if(allSurfaces[i] == type)
			{
				currentEmitter = allEmitters[i];
				found = true;
			}
		}
		
		if(found == false)
		{
			currentEmitter = null;
		}
	}
	
	IEnumerator HandleParticles()
	{
		while(true)
		{
			// Emission is on only at 2.5 units per second or more; for example, a velocity of
			// (1.5, 0, 2) has magnitude 2.5 and emits.
			var isMovingFastEnough = navAgent != null && navAgent.velocity.magnitude >= 2.5f;
			
			if(currentEmitter != null)
			{
				if(!currentEmitter.isPlaying)
				{
					currentEmitter.Play();
				}
				currentEmitter.enableEmission = isMovingFastEnough;
			}
			
			// The loop runs every frame for the life of the coroutine.
			yield return 0;
		}
	}

	
}
