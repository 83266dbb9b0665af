/*
 * Drives one fighter in a two-sided duel. A setup coroutine links it to its opponent through
 * FightingController, and Update then walks it to target positions, runs charges, times the thrown
 * axe and replays actions that had to wait. Each round an outside caller passes both sides' chosen
 * actions to applyAction. An action starts at once when the opponent is idle or both Init values
 * are equal; otherwise it is stored until the opponent reaches an idle or block-idle animation.
 * Attacks land through a delayed coroutine that calls applyDamage on the opponent, which rolls the
 * hit, applies skill and god buffs and updates text and life, while subclasses own life, armor,
 * axe count and the known-action table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class AbsCharacter : MonoBehaviour
{
	/// <summary>
	/// Shows damage, miss, block and movement text above the fighter; each write that starts
	/// RemoveDamageText is cleared one second later.
	/// </summary>
	public TextMesh damageText;
	private GameObject _axe;
	private GameObject sword;
	private TextMesh infoText;
	private float maxLife;
	private FightingGameGUIController g;
	private float _energy;
	private float maxEnergy;
	private float position;
	/// <summary>
	/// Chance from 0 to 1 that an attack against this character lands. applyDamage compares
	/// Random.value to it, so 1 makes every attack land, and a taunt by this character lowers it to
	/// 0.66.
	/// </summary>
	private float hitChanceForOtherPlayer;
	private bool tauntActive;
	/// <summary>
	/// Counts the applyDamage calls on this character while its taunt is active; reaching 2 ends
	/// the taunt.
	/// </summary>
	private float tauntRoundCounter;
	private bool closeToOtherPlayer;
	private bool isDead;
	/// <summary>
	/// Name of an action that could not start yet; empty means nothing is pending. Update replays
	/// the stored action once the opponent becomes idle.
	/// </summary>
	private string missingAnimation;
	/// <summary>
	/// Pending action paired with missingAnimation; it is set only on the deferred path and cleared
	/// after Update replays it.
	/// </summary>
	private FightingActionData action;
	private AbsCharacter opponent;
	private bool animateAxe;
	private float animateAxeTime;
	public bool isBlocking;
	private bool moveForward;
	private bool moveBackward;
	private bool isCharging;
	private float walkSpeed;
	private float runSpeed;
	/// <summary>
	/// Target at which the walk in Update stops; on arrival the position snaps exactly onto it,
	/// which CheckPosition relies on.
	/// </summary>
	private Vector3 desiredPosition;
	private ParticleRotater particles;
	private Transform[] allChildren;
	/// <summary>
	/// Set last in DoSetup. Until then Update does nothing beyond the energy clamp, because
	/// opponent, sword and the other references are still unassigned.
	/// </summary>
	public bool ready;
	/// <summary>
	/// Enum list that LoadMyActions turns into known actions.
	/// </summary>
	public FightingAction[] actions = new FightingAction[0];

	private GameObject axe {
		get {
			// Looks up the scene axe that matches this fighter's name once, then reuses the cached
			// object.
			if ( _axe == null ) {
				if ( this.gameObject.name == "Erik" ) {
					_axe = GameObject.Find( "Axe_Player" );
				}
				else {
					_axe = GameObject.Find( "Axe_Enemy" );
				}
			}
			return _axe;
		}
		set {
			_axe = value;
		}
	}

	public float energy {
		get {
			return _energy;
		}
		set {
			// Every write, including each += from an action cost, sends the rounded value to the
			// GUI stamina bar: left side for "Erik", right for any other name. For example, 57.6
			// is shown as 58. The GUI controller is found lazily on the first write.
			if ( g == null ) {
				g = FindObjectOfType( typeof( FightingGameGUIController ) ) as FightingGameGUIController;
			}
			bool isPlayer = this.gameObject.name == "Erik";
			g.SetStamina( Mathf.RoundToInt( value ), ( isPlayer ? FightingSide.Left : FightingSide.Right ) );
			_energy = value;
		}
	}

	void Start()
	{
		StartCoroutine( DoSetup() );
	}

	public IEnumerator DoSetup()
	{
		// Polls each frame until FightingController has an opponent, because both sides'
		// references are bound below.
		while ( FightingController.Instance.getOpponent() == null ) {
			yield return 0;
		}
		runSpeed = 4f;
		isCharging = false;
		walkSpeed = 2f;
		moveBackward = false;
		moveForward = false;
		isBlocking = false;
		animateAxe = false;
		energy = 100;
		hitChanceForOtherPlayer = 1f;
		tauntActive = false;
		tauntRoundCounter = 0f;
		missingAnimation = string.Empty;
		closeToOtherPlayer = true;
		infoText = ( TextMesh )GameObject.Find( Constants.Names.InfoText ).GetComponent( Constants.Names.TextMesh );
		// Captured from the subclass values at setup; rest and resetLifeAndEnergy measure against
		// these caps.
		maxLife = getLife();
		maxEnergy = getEnergy();
		// The player side binds to the controller's opponent and the other side binds to the
		// player. Both sides start walking toward their close position.
		if ( this.gameObject.tag.Equals( Constants.Tags.Player ) ) {
			setDesiredPosition( Constants.Positions.PlayerClose );
			moveForwards();
			opponent = ( AbsCharacter )FightingController.Instance.getOpponent().GetComponent( Constants.Names.AbsCharacter );
		}
		else {
			setDesiredPosition( Constants.Positions.OpponentClose );
			moveForwards();
			opponent = ( AbsCharacter )FightingController.Instance.getPlayer().GetComponent( Constants.Names.AbsCharacter );
		}
		allChildren = GetComponentsInChildren<Transform>();
		// Scans every child for the particle rotator and the sword. The sword must be found,
		// because activateSword runs right after the loop.
		foreach ( Transform child in allChildren ) {
			if ( child.gameObject.name.Equals( Constants.Names.Particles ) ) {
				particles = ( ParticleRotater )child.gameObject.GetComponent( Constants.Names.ParticleRotater );
			}
			if ( this.gameObject.name == "Erik" ) {
				axe = GameObject.Find( "Axe_Player" );
			}
			else {
				axe = GameObject.Find( "Axe_Enemy" );
			}
			if ( child.gameObject.name.Equals( Constants.Names.Sword ) ) {
				sword = child.gameObject;
			}
		}
		activateSword();
		setAnimationSpeed();
		HideThrowingAxe();
		ready = true;
	}

	private void HideThrowingAxe(){
		// Toggles only the first MeshRenderer under the axe; the axe object itself stays active.
		axe.GetComponentInChildren<MeshRenderer>().enabled = false;
		
	}
	
	private void ShowThrowingAxe(){
		axe.GetComponentInChildren<MeshRenderer>().enabled = true;
		
	}

	void Update()
	{
		// Runs before the ready check and goes through the setter, so the GUI also shows the
		// clamped value.
		if ( energy < 0f ) {
			energy = 0f;
		}
		//Update positions and turns.
		if ( !ready ) {
			return;
		}
		// Once the current opponent is dead, the player side fetches whatever the controller now
		// returns, so a following foe becomes the target.
		if ( opponent.dead() && this.gameObject.tag.Equals( Constants.Tags.Player ) ) {
			opponent = ( AbsCharacter )FightingController.Instance.getOpponent().GetComponent( Constants.Names.AbsCharacter );
		}
		if ( isBlocking ) {
			// Re-queued every frame while blocking, so block idle keeps looping until blocking is
			// reset.
			gameObject.animation.PlayQueued( Constants.Animations.BlockIdle ).speed = .5f;
		}
		// The charge moves along local forward at runSpeed, 4 units per second, until it is within
		// 2 units of the opponent on x. The player approaches from lower x and the opponent from
		// higher x. On contact it plays the attack, schedules damage 0.35 s later, and sends both
		// fighters back toward their close positions, each direction chosen by which side of its
		// target the fighter stands on.
		if ( isCharging ) {
			animation.Play( Constants.Animations.ChargeRun );
			transform.Translate( Vector3.forward * Time.deltaTime * runSpeed );
			if ( this.gameObject.tag.Equals( Constants.Tags.Player ) ) {
				if ( transform.position.x >= opponent.transform.position.x - 2.0f ) {
					gameObject.animation.Play( Constants.Animations.ChargeAttack );
					// Uses the constant Charge data rather than the action passed to applyAction.
					StartCoroutine( WaitToApplyDamage( .35f, Constants.Actions.Charge ) );
					isCharging = false;
					//OnCharge reset positions and stuff
					desiredPosition = Constants.Positions.PlayerClose;
					if ( transform.position.x > Constants.Positions.PlayerClose.x ) {
						moveBackward = true;
					}
					else {
						moveForward = true;
					}
					opponent.setDesiredPosition( Constants.Positions.OpponentClose );
					if ( opponent.transform.position.x < Constants.Positions.OpponentClose.x ) {
						opponent.moveBackwards();
					}
					else {
						opponent.moveForwards();
					}
				}
			}
			if ( this.gameObject.tag.Equals( Constants.Tags.Opponent ) ) {
				if ( transform.position.x <= opponent.transform.position.x + 2.0f ) {
					gameObject.animation.Play( Constants.Animations.ChargeAttack );
					StartCoroutine( WaitToApplyDamage( .35f, Constants.Actions.Charge ) );
					isCharging = false;
					//OnCharge reset positions and stuff
					desiredPosition = Constants.Positions.OpponentClose;
					if ( transform.position.x < Constants.Positions.OpponentClose.x ) {
						moveBackward = true;
					}
					else {
						moveForward = true;
					}
					opponent.setDesiredPosition( Constants.Positions.PlayerClose );
					if ( opponent.transform.position.x > Constants.Positions.PlayerClose.x ) {
						opponent.moveBackwards();
					}
					else {
						opponent.moveForwards();
					}
				}
			}
		}
		// Walking only advances while both this fighter and its opponent are in idle or the same
		// walk clip, so neither slides during an attack animation. Arrival is tested on x only,
		// then the position snaps to the target. During each frame of a backward walk,
		// closeToOtherPlayer is true only if the target x is -1 or 1.
		if ( moveBackward ) {
			if ( animation.IsPlaying( Constants.Animations.Idle ) || animation.IsPlaying( Constants.Animations.WalkBackwards ) ) {
				if ( opponent.animation.IsPlaying( Constants.Animations.Idle ) || opponent.animation.IsPlaying( Constants.Animations.WalkBackwards ) ) {
					transform.Translate( Vector3.back * Time.deltaTime * walkSpeed );
					animation.Play( Constants.Animations.WalkBackwards );
					if ( this.gameObject.tag.Equals( Constants.Tags.Player ) ) {
						if ( transform.position.x <= desiredPosition.x ) {
							animation.Stop();
							transform.position = desiredPosition;
							moveBackward = false;
						}
					}
					if ( this.gameObject.tag.Equals( Constants.Tags.Opponent ) ) {
						if ( transform.position.x >= desiredPosition.x ) {
							animation.Stop();
							transform.position = desiredPosition;
							moveBackward = false;
						}
					}
					closeToOtherPlayer = ( desiredPosition.x == -1 || desiredPosition.x == 1 );
				}
			}
		}
		// Mirrors the backward walk, but closeToOtherPlayer is set to true only on arrival.
		if ( moveForward ) {
			if ( animation.IsPlaying( Constants.Animations.Idle ) || animation.IsPlaying( Constants.Animations.WalkForward ) ) {
				if ( opponent.animation.IsPlaying( Constants.Animations.Idle ) || opponent.animation.IsPlaying( Constants.Animations.WalkForward ) ) {
					transform.Translate( Vector3.forward * Time.deltaTime * walkSpeed );
					animation.Play( Constants.Animations.WalkForward );
					if ( this.gameObject.tag.Equals( Constants.Tags.Player ) ) {
						if ( transform.position.x >= desiredPosition.x ) {
							animation.Stop();
							transform.position = desiredPosition;
							moveForward = false;
							closeToOtherPlayer = true;
						}
					}
					if ( this.gameObject.tag.Equals( Constants.Tags.Opponent ) ) {
						if ( transform.position.x <= desiredPosition.x ) {
							animation.Stop();
							transform.position = desiredPosition;
							moveForward = false;
							closeToOtherPlayer = true;
						}
					}
				}
			}
		}
		//Handle post-action-state.
		
		if ( animateAxe ) {
			// Timed from animateAxeTime, set in WaitToActivateAxe. After 2.5 s DoActivateSword
			// hides the axe 0.05 s later and shows the sword 0.65 s after that, 3.2 s after the
			// throw in all.
			if ( this.gameObject.tag.Equals( Constants.Tags.Player ) ) {
				if ( animateAxeTime + 2.5f <= Time.time ) {
					animateAxe = false;
					StartCoroutine( DoActivateSword() );
				}
			}
			else {
				if ( animateAxeTime + 2.5f <= Time.time ) {
					animateAxe = false;
					StartCoroutine( DoActivateSword() );
				}
			}
		}
		//Handle safeguard if other player is not in idle state, to not get them stuck.
		
		if ( !missingAnimation.Equals( string.Empty ) ) {
			// The replay also fires while the opponent holds a block. Each branch repeats the
			// matching immediate path of applyAction, and the cost is only paid here, when the
			// action actually starts.
			if ( opponent.animation.IsPlaying( Constants.Animations.Idle ) || opponent.animation.IsPlaying( Constants.Animations.BlockIdle ) ) {
				// Throw is matched by the action's name, and its replay plays the stored animation
				// name.
				if ( action.Name.Equals( Constants.Actions.Throw.Name ) ) {
					energy += action.Cost;
					gameObject.animation.Play( missingAnimation );
					FightingController.Instance.PlayThrowAttackSound();
					StartCoroutine( WaitToActivateAxe( 0f ) );
					StartCoroutine( ThrowAnimation( 0f ) );
					StartCoroutine( HideAndShowThrowWeapons() );
					StartCoroutine( WaitToApplyDamage( 3.0f /*sec delay*/, action ) );
				}
				else if ( action.Name.Equals( Constants.Actions.Charge.Name ) ) {
					FightingController.Instance.PlayChargeAttackSound();
					energy += action.Cost;
					isCharging = true;
				}
				else if ( action.Name.Equals( Constants.Actions.Taunt.Name ) ) {
					FightingController.Instance.PlayTauntingSound();
					energy += action.Cost;
					gameObject.animation.Play( Constants.Animations.Taunt );
					hitChanceForOtherPlayer = 0.66f;
					tauntActive = true;
					opponent.turnOnParticles();
					// A replayed taunt also makes the opponent drop a held block, playing its
					// outro.
					if ( opponent.isBlocking ) {
						//So if opponent is blocking when I do taunt I want the block to run its outro animation
						opponent.gameObject.animation.PlayQueued( Constants.Animations.BlockOut, QueueMode.PlayNow ).speed = .5f;
						opponent.resetBlocking();
					}
				}
				else if ( action.Name.Equals( Constants.Actions.Heavy.Name ) ) {
					FightingController.Instance.PlayHeavyAttackSound();
					energy += action.Cost;
					gameObject.animation.Play( Constants.Animations.Heavy );
					StartCoroutine( WaitToApplyDamage( .8f, action ) );
				}
				else if ( action.Name.Equals( Constants.Actions.Quick.Name ) ) {
					FightingController.Instance.PlayLightAttackSound();
					energy += action.Cost;
					gameObject.animation.Play( Constants.Animations.Quick );
					// A replayed Quick lands its damage 0.5 s after starting.
					StartCoroutine( WaitToApplyDamage( .5f, action ) );
				}
				else { // Resting
					// Any other stored action is treated as rest. Energy gains 20 at 80 or less;
					// above that it is raised only to the maximum, so with a max of 100, 90 energy
					// gains 10.
					FightingController.Instance.PlayRestingSound();
					gameObject.animation.Play( Constants.Animations.Rest );
					if ( (getLife() + action.Life) <= getMaxLife() ) {
						// We're below the maxlife bounds, so its actually possible to regen some life
						reduceLife( action.Life );
					}
					if ( getEnergy() <= 80f ) {
						// because resting restores 20 energy
						IncreaseEnergy( 20 );
					}
					else {
						// we shell out the difference
						IncreaseEnergy( getMaxEnergy() - getEnergy() );
					}
					if ( opponent.isBlocking ) {
						//So if opponent is blocking when I rest I want the block to run its outro animation
						opponent.gameObject.animation.PlayQueued( Constants.Animations.BlockOut, QueueMode.PlayNow ).speed = .5f;
						opponent.resetBlocking();
					}
				}
				// Clearing both ends the pending state, so the stored action runs only once.
				action = null;
				missingAnimation = string.Empty;
			}
		}
	}

	public void applyMove( Move move )
	{
		// Only the MoveClose and MoveAway names do anything; a null move or any other name leaves
		// the state unchanged. The side-specific target is set here, and Update performs the walk.
		if ( move != null && move.Name.Equals( Constants.Movements.MoveClose.Name ) ) {
			if ( this.gameObject.tag.Equals( Constants.Tags.Player ) ) {
				desiredPosition = Constants.Positions.PlayerClose;
			}
			else {
				desiredPosition = Constants.Positions.OpponentClose;
			}
			moveForward = true;
		}
		else if ( move != null && move.Name.Equals( Constants.Movements.MoveAway.Name ) ) {
			if ( this.gameObject.tag.Equals( Constants.Tags.Player ) ) {
				desiredPosition = Constants.Positions.PlayerAway;
			}
			else {
				desiredPosition = Constants.Positions.OpponentAway;
			}
			moveBackward = true;
		}
	}

	private IEnumerator DoActivateSword()
	{
		// The axe is hidden first, and the sword returns 0.65 s later, so the two weapons are
		// never shown together.
		yield return new WaitForSeconds( .05f );
		axe.SetActive( false );
		yield return new WaitForSeconds( .65f );
		activateSword();
	}

	public void ShowMovementText( string text )
	{
		// Uses the damage text slot, which is cleared after one second like damage results.
		damageText.text = text;
		StartCoroutine( RemoveDamageText() );
	}

	public void applyAction( FightingActionData action, FightingActionData opponentAction )
	{
		// Ignored once this fighter is dead. Actions are identified by Name against the Constants
		// entries; Init settles blocks and whether an action may start while the opponent is still
		// animating.
		if ( !dead() ) {
			if ( action.Name.Equals( Constants.Actions.Block.Name ) ) {
				// The block cost is action.Cost, replaced for "Erik" by the Block2 cost and then
				// the Block3 cost. If both skills are held, Block3 wins because it is checked
				// last.
				float block = action.Cost;
				if ( this.gameObject.name == "Erik" && FightSkillsController.get.HasFightSkill( FightSkill.Block2 ) ) {
					block = Constants.Actions.Block2.Cost;
				}
				if ( this.gameObject.name == "Erik" && FightSkillsController.get.HasFightSkill( FightSkill.Block3 ) ) {
					block = Constants.Actions.Block3.Cost;
				}
				// A block fails when its Init is not greater than the opponent's and the opponent
				// is not also blocking. For example, Init 2 against 3 fails and 4 against 3
				// succeeds. The cost is paid even when the block fails.
				if ( action.Init <= opponentAction.Init && !opponentAction.Name.Equals( Constants.Actions.Block.Name ) ) {
					//Block fail
					energy += block;
					damageText.text = Local.STR["Fighting_Event_BlockFail"];
					StartCoroutine( RemoveDamageText() );
				}
				else if ( opponentAction.Name.Equals( Constants.Actions.Block.Name ) ) {
					//Both players block, we shouldn't play the outro before the intro is over
					gameObject.animation.Play( Constants.Animations.BlockIn );
					gameObject.animation.PlayQueued( Constants.Animations.BlockIdle ).speed = .5f;
					gameObject.animation.PlayQueued( Constants.Animations.BlockOut ).speed = .5f;
					// isBlocking stays false here, so a later applyDamage does not take the block
					// branch.
					energy += block;
					FightingController.Instance.PlayBlockingSound();
				}
				else {
					//Block success
					energy += block;
					gameObject.animation.PlayQueued( Constants.Animations.BlockIn ).speed = .5f;
					gameObject.animation.PlayQueued( Constants.Animations.BlockIdle ).speed = .5f;
					gameObject.animation.PlayQueued( Constants.Animations.BlockOut ).speed = .5f;
					// Makes the next applyDamage take the block branch. That hit, or an opponent's
					// taunt or rest replay, clears it again.
					isBlocking = true;
					FightingController.Instance.PlayBlockingSound();
				}
			}
			else if ( action.Name.Equals( Constants.Actions.Rest.Name ) ) {
				// Rest pays no action cost. If it has to wait, it stores the action name
				// Rest.Name, while the other actions store an animation name.
				if ( opponent.animation.IsPlaying( Constants.Animations.Idle ) || action.Init == opponentAction.Init ) {
					FightingController.Instance.PlayRestingSound();
					gameObject.animation.Play( Constants.Animations.Rest );
					// Regeneration is all or nothing: with life 95, Life 10 and a max of 100, the
					// sum is 105, so reduceLife is not called at all.
					if ( (getLife() + action.Life) <= getMaxLife() ) {
						// We're below the maxlife bounds, so its actually possible to regen some life
						reduceLife( action.Life );
					}
					if ( getEnergy() <= 80f ) {
						// because resting restores 20 energy
						IncreaseEnergy( 20 );
					}
					else {
						// we shell out the difference
						IncreaseEnergy( getMaxEnergy() - getEnergy() );
					}
				}
				else {
					missingAnimation = Constants.Actions.Rest.Name;
					this.action = action;
				}
			}
			else if ( action.Name.Equals( Constants.Actions.Taunt.Name ) ) {
				if ( opponent.animation.IsPlaying( Constants.Animations.Idle ) || action.Init == opponentAction.Init ) {
					FightingController.Instance.PlayTauntingSound();
					energy += action.Cost;
					gameObject.animation.Play( Constants.Animations.Taunt );
					hitChanceForOtherPlayer = 0.66f;
					tauntActive = true;
					opponent.turnOnParticles();
				}
				else {
					missingAnimation = Constants.Animations.Taunt;
					this.action = action;
				}
			}
			else if ( action.Name.Equals( Constants.Actions.Heavy.Name ) ) {
				// Heavy damage lands on the opponent 0.8 s after the swing starts.
				if ( opponent.animation.IsPlaying( Constants.Animations.Idle ) || action.Init == opponentAction.Init ) {
					FightingController.Instance.PlayHeavyAttackSound();
					energy += action.Cost;
					gameObject.animation.Play( Constants.Animations.Heavy );
					StartCoroutine( WaitToApplyDamage( .8f, action ) );
				}
				else {
					missingAnimation = Constants.Animations.Heavy;
					this.action = action;
				}
			}
			else if ( action.Name.Equals( Constants.Actions.Quick.Name ) ) {
				// For "Erik" with the Light2 skill, the Quick2 cost replaces the base cost; damage
				// then lands 0.6 s after the animation starts.
				float quick = action.Cost;
				if ( this.gameObject.name == "Erik" && FightSkillsController.get.HasFightSkill( FightSkill.Light2 ) ) {
					quick = Constants.Actions.Quick2.Cost;
				}
				if ( opponent.animation.IsPlaying( Constants.Animations.Idle ) || action.Init == opponentAction.Init ) {
					FightingController.Instance.PlayLightAttackSound();
					energy += quick;
					gameObject.animation.Play( Constants.Animations.Quick );
					StartCoroutine( WaitToApplyDamage( .6f, action ) );
				}
				else {
					missingAnimation = Constants.Animations.Quick;
					this.action = action;
				}
			}
			else if ( action.Name.Equals( Constants.Actions.Charge.Name ) ) {
				// Only sets isCharging; Update then runs the fighter toward the opponent and
				// triggers the hit on contact.
				if ( opponent.animation.IsPlaying( Constants.Animations.Idle ) || action.Init == opponentAction.Init ) {
					FightingController.Instance.PlayChargeAttackSound();
					energy += action.Cost;
					isCharging = true;
				}
				else {
					missingAnimation = Constants.Animations.ChargeRun;
					this.action = action;
				}
			}
			else {
				//Throw. Should come last
				if ( opponent.animation.IsPlaying( Constants.Animations.Idle ) || action.Init == opponentAction.Init ) {
					FightingController.Instance.PlayThrowAttackSound();
					energy += action.Cost;
					gameObject.animation.Play( Constants.Animations.Throw );
					StartCoroutine( WaitToActivateAxe( 0f ) );
					StartCoroutine( ThrowAnimation( 0f ) );
					StartCoroutine( HideAndShowThrowWeapons() );
					StartCoroutine( WaitToApplyDamage( 3.0f /*sec delay*/, action ) );
				}
				else {
					missingAnimation = Constants.Animations.Throw;
					this.action = action;
				}
			}
		}
	}

	IEnumerator ThrowAnimation( float time )
	{
		yield return new WaitForSeconds( time );
		// Detaching lets the axe's own animation move it independently of the fighter; animateAxe
		// starts the timer that Update checks.
		axe.transform.parent = null;
		animateAxe = true;
	}

	IEnumerator WaitToActivateAxe( float time )
	{
		yield return new WaitForSeconds( time );
		// Records the start time that Update's 2.5 s axe timer counts from.
		animateAxeTime = Time.time;
		axe.SetActive( true );
		ShowThrowingAxe();
		axe.GetComponentInChildren<Animation>()[ "RangeAttack" ].speed = .5f;
		axe.GetComponentInChildren<Animation>().Play( "RangeAttack" );
	}
	
	IEnumerator HideAndShowThrowWeapons(){
		yield return new WaitForSeconds( .5f );
		sword.SetActive( false );
	}
	
	IEnumerator WaitToApplyDamage( float time, FightingActionData action )
	{
		yield return new WaitForSeconds( time );
		// Hits whatever opponent is bound when the delay ends, using the action data captured at
		// the call.
		opponent.applyDamage( action );
	}

	IEnumerator RemoveDamageText()
	{
		yield return new WaitForSeconds( 1.0f );
		damageText.text = string.Empty;
	}

	IEnumerator RemoveInfoText()
	{
		// Clears the shared info text found in DoSetup two seconds after starting.
		yield return new WaitForSeconds( 2.0f );
		infoText.text = string.Empty;
	}

	public bool dead()
	{
		return isDead;
	}

	public void turnOnParticles()
	{
		// Called by the opponent when it taunts; the particle component must have been found in
		// DoSetup.
		particles.enableStars();
	}

	public void turnOffParticles()
	{
		particles.disableStars();
	}

	public void setDesiredPosition( Vector3 position )
	{
		desiredPosition = position;
	}

	public void moveBackwards()
	{
		moveBackward = true;
	}

	public void moveForwards()
	{
		moveForward = true;
	}

	public void resetBlocking()
	{
		isBlocking = false;
	}

	public float getMaxLife()
	{
		return maxLife;
	}

	public float getMaxEnergy()
	{
		return maxEnergy;
	}
	
	public bool isCloseToOtherPlayer()
	{
		return closeToOtherPlayer;
	}
	
	public void activateSword()
	{
		sword.SetActive( true );
	}

	public bool isTauntActive()
	{
		return tauntActive;
	}

	public void reduceEnergy( float value )
	{
		// Adds the value unchanged, exactly like IncreaseEnergy, so the caller chooses the sign.
		energy += value;
	}

	public void IncreaseEnergy( float value )
	{
		energy += value;
	}

	public float getEnergy()
	{
		return energy;
	}
	
	public void resetLifeAndEnergy()
	{
		// Passes maximum minus current to both calls. Energy returns to its maximum, so 30 of 100
		// gains 70.
		reduceLife( getMaxLife() - getLife() );
		IncreaseEnergy( getMaxEnergy() - getEnergy() );
	}

	public void setAnimationSpeed()
	{
		// for the initial animations
		if ( this.gameObject.tag.Equals( Constants.Tags.Player ) ) {
			animation[ Constants.Animations.PlayerVictory ].speed = .5f;
		}
		else {
			animation[ Constants.Animations.OpponentVictory ].speed = .5f;
		}
		animation[ Constants.Animations.Idle ].speed = .5f;
		animation[ Constants.Animations.BlockIdle ].speed = .5f;
		animation[ Constants.Animations.BlockIn ].speed = .5f;
		animation[ Constants.Animations.BlockImpact ].speed = .5f;
		animation[ Constants.Animations.BlockOut ].speed = .5f;
		animation[ Constants.Animations.ChargeAttack ].speed = .5f;
		animation[ Constants.Animations.ChargeRun ].speed = .5f;
		animation[ Constants.Animations.Defeated ].speed = .5f;
		animation[ Constants.Animations.Heavy ].speed = .5f;
		animation[ Constants.Animations.Heavyimpact ].speed = .5f;
		animation[ Constants.Animations.LightImpact ].speed = .5f;
		animation[ Constants.Animations.Quick ].speed = .5f;
		animation[ Constants.Animations.Taunt ].speed = .5f;
		animation[ Constants.Animations.Throw ].speed = .5f;
		animation[ Constants.Animations.WalkBackwards ].speed = .5f;
		animation[ Constants.Animations.WalkForward ].speed = .5f;
		animation[ Constants.Animations.Rest ].speed = .5f;
	}
	
	public void applyDamage( FightingActionData action )
	{
		// Runs on the character being hit, started by the attacker's delayed coroutine. It counts
		// taunt rounds, rolls the hit, adjusts damage and block, then applies the result, clears
		// any block and checks for death.
		if ( tauntActive ) {
			tauntRoundCounter++;
		}
		// Random.value lies in 0..1, inclusive of both ends. With a hit chance of 0.66 after a
		// taunt, a roll of 0.7 misses.
		float blockHitChanceGamble = Random.value;
		float damage = action.Damage;
		// Starts from the base block amount, which a skill may replace below.
		float block = Constants.Actions.Block.BlockAmount;
		//Skill buff
		AdjustForFightingSkillBuffs( ref action, ref damage, ref block );
		//God power buffs
		AdjustForGodPowerBuffs( ref action, ref damage, ref block );
		Debug.Log( this.gameObject.name + " " + action.Name + " " + damage );
		if ( blockHitChanceGamble <= hitChanceForOtherPlayer ) {
			//Blocked
			if ( isBlocking ) {
				gameObject.animation.Play( Constants.Animations.BlockImpact );
				gameObject.animation.PlayQueued( Constants.Animations.BlockOut ).speed = .5f;
				resetBlocking();
				// Example: damage 10 with block -15 sums to -5, which is not above 0, so the text
				// shows -5 and reduceLife gets -5. With block -5 the sum is 5, so the text shows
				// block success and reduceLife gets 0.
				damageText.text = ( ( damage + block ) > 0f ) ? Local.STR["Fighting_Event_BlockSuccess"] : ( block + damage ).ToString();
				reduceLife( ( ( damage + block ) > 0f ) ? 0f : ( block + damage ) );
				FightingController.Instance.PlayBlockedAttackSound();
			} 
			else {
				// Quick plays the light impact and every other attack plays the heavy impact; a
				// Charge also crossfades into ChargeAttack.
				if ( action.Name.Equals( Constants.Actions.Quick.Name ) ) {
					gameObject.animation.Play( Constants.Animations.LightImpact );
				}
				else {
					gameObject.animation.Play( Constants.Animations.Heavyimpact );
					if ( action.Name.Equals( Constants.Actions.Charge.Name ) ) {
						gameObject.animation.CrossFadeQueued( Constants.Animations.ChargeAttack, .97f );
					}
				}
				damageText.text = damage.ToString();
				reduceLife( damage );
				FightingController.Instance.PlayHitSound();
			}
		}
		else {
			//Missed!
			damageText.text = Local.STR["Fighting_Event_Missed"];
		}
		if ( action.Name.Equals( Constants.Actions.Throw.Name ) ) {
			// Runs for every throw, whether it hit, was blocked or missed, and changes the
			// attacker's axe count with -1.
			opponent.reduceNumberOfAxes( -1 );
		}
		if ( isBlocking ) {
			//If still blocking, let the block run its outro animation
			gameObject.animation.PlayQueued( Constants.Animations.BlockOut, QueueMode.PlayNow ).speed = .5f;
			resetBlocking();
		}
		// Once set, applyAction ignores this fighter, and the player's Update switches to a new
		// opponent.
		if ( getLife() <= 0f ) {
			isDead = true;
		}
		StartCoroutine( RemoveDamageText() );
		// The taunt ends exactly on the second hit after it began: the counter goes to 1, then to
		// 2, which restores full hit chance and turns off the stars that the taunt turned on over
		// the opponent.
		if ( tauntRoundCounter - 2f /*stopped after two rounds*/ == 0f ) {
			tauntActive = false;
			hitChanceForOtherPlayer = 1f;
			tauntRoundCounter = 0f;
			opponent.turnOffParticles();
		}
	}

	public void SetQuestState()
	{
		// Starts the coroutine by its string name.
		StartCoroutine( "CheckPosition" );
	}

	private IEnumerator CheckPosition()
	{
		// After 0.5 s it polls every frame until the fighter sits at PlayerClose or PlayerAway,
		// using Unity's approximate Vector3 equality, then sets QuestState to 68 for close or 69
		// for away. It checks the player positions whichever side runs it.
		yield return new WaitForSeconds( .5f );
		Vector3 closeTarget = Constants.Positions.PlayerClose;
		Vector3 farTarget = Constants.Positions.PlayerAway;
		bool isClose = gameObject.transform.position == closeTarget;
		bool isFar = gameObject.transform.position == farTarget;
		while ( !isClose && !isFar ) {
			isClose = gameObject.transform.position == closeTarget;
			isFar = gameObject.transform.position == farTarget;
			yield return 0;
		}
		if ( isClose ) {
			InfoController.get.SetVariable( "QuestState", 68 );
		}
		else if ( isFar ) {
			InfoController.get.SetVariable( "QuestState", 69 );
		}
	}

	private void AdjustForFightingSkillBuffs( ref FightingActionData a, ref float damage, ref float block )
	{
		// Damage upgrades replace the base damage rather than add to it, and apply only when the
		// character being hit is not "Erik". Block upgrades apply only when it is, with Block3
		// overriding Block2. Action names are compared with literal strings.
		if ( this.gameObject.name != "Erik" ) {
			// higher damage
			if ( a.Name == "Quick" && FightSkillsController.get.HasFightSkill( FightSkill.Light2 ) ) {
				damage = Constants.Actions.Quick2.Damage;
			}
			if ( a.Name == "Heavy" && FightSkillsController.get.HasFightSkill( FightSkill.Heavy2 ) ) {
				damage = Constants.Actions.Heavy2.Damage;
			}
			if ( a.Name == "Throw" && FightSkillsController.get.HasFightSkill( FightSkill.Throw2 ) ) {
				damage = Constants.Actions.Throw2.Damage;
			}
			if ( a.Name == "Charge" && FightSkillsController.get.HasFightSkill( FightSkill.Charge2 ) ) {
				damage = Constants.Actions.Charge2.Damage;
			}
		}
		// higher block
		if ( this.gameObject.name == "Erik" && FightSkillsController.get.HasFightSkill( FightSkill.Block2 ) ) {
			block = Constants.Actions.Block2.BlockAmount;
		}
		if ( this.gameObject.name == "Erik" && FightSkillsController.get.HasFightSkill( FightSkill.Block3 ) ) {
			block = Constants.Actions.Block3.BlockAmount;
		}
	}

	private void AdjustForGodPowerBuffs( ref FightingActionData a, ref float damage, ref float block )
	{
		// Added on top of the skill-adjusted damage. On hits taken by "Erik", Frigg adds 5 and
		// Thor adds 1, stacking to 6. On hits taken by anyone else, Tyr lowers Quick by 1 and
		// Heavy by 3.
		if ( this.gameObject.name == "Erik" ) {
			//Frigg +5 dmg
			if ( InfoController.get.IsVariableSet( "God_Frigg_Selected" ) ) {
				damage += 5.0f;
			}
			if ( InfoController.get.IsVariableSet( "God_Thor_Selected" ) ) {
				damage += 1.0f;
			}
		}
		if ( this.gameObject.name != "Erik" ) {
			if ( InfoController.get.IsVariableSet( "God_Tyr_Selected" ) ) {
				if ( a.Name == "Quick" ) {
					damage -= 1.0f;
				}
				if ( a.Name == "Heavy" ) {
					damage -= 3.0f;
				}
			}
		}
	}

	protected virtual void LoadMyActions()
	{
		// Maps each enum entry to its name and data and registers it. An entry that matches no
		// case leaves the key empty and the action null, and that pair is still passed to
		// addKnownAction.
		for ( int i = 0; i < actions.Length; i++ ) {
			string key = string.Empty;
			FightingActionData action = null;
			GetActionData( actions[ i ], ref key, ref action );
			addKnownAction( key, action );
		}
	}

	private void GetActionData( FightingAction f, ref string key, ref FightingActionData action )
	{
		switch ( f ) {
		case FightingAction.Quick:
			key = Constants.Actions.Quick.Name;
			action = Constants.Actions.Quick;
			break;
		case FightingAction.Heavy:
			key = Constants.Actions.Heavy.Name;
			action = Constants.Actions.Heavy;
			break;
		case FightingAction.Throw:
			key = Constants.Actions.Throw.Name;
			action = Constants.Actions.Throw;
			break;
		case FightingAction.Charge:
			key = Constants.Actions.Charge.Name;
			action = Constants.Actions.Charge;
			break;
		case FightingAction.Taunt:
			key = Constants.Actions.Taunt.Name;
			action = Constants.Actions.Taunt;
			break;
		case FightingAction.Block:
			key = Constants.Actions.Block.Name;
			action = Constants.Actions.Block;
			break;
		case FightingAction.Rest:
			key = Constants.Actions.Rest.Name;
			action = Constants.Actions.Rest;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Subclasses hold life, armor, axes and known actions. The base class calls reduceLife with
	/// damage, with rest's Life and with maximum minus current life, so each sign's effect is
	/// defined there.
	/// </summary>
	public abstract Queue<KeyValuePair<string, FightingActionData>> exportPlayerActions();
	public abstract void addKnownAction( string key, FightingActionData value );
	public abstract void removeKnownAction( string key );
	public abstract void reduceNumberOfAxes( int value );
	public abstract int getNumberOfAxes();
	public abstract void setNumberOfAxes( int value );
	public abstract string getName();
	public abstract void reduceArmor( float value );
	public abstract float getArmor();
	public abstract void reduceLife( float value );
	public abstract float getLife();
	public abstract string getMove();
	public abstract string getCurrentAction();
	public abstract Dictionary<string, FightingActionData> getKnownActions();
}
