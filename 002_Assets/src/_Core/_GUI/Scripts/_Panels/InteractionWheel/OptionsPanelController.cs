/*
 * Runs the options wheel's three panels. Awake finds and disables them. Start works out their
 * resting and off-screen positions and then deactivates the object. Show and Hide tween all three
 * in or out with a fade. SwitchTo slides the panels so the chosen one sits in the centre while
 * OptionsWheelController rotates the wheel. Toggle uses lastToggle and tweenState to ignore
 * presses while a show/hide tween is running. After a switch back to Center finishes, the left
 * panel's Reset is called.
 */
using UnityEngine;

/// <summary>
/// The wheel as a whole, very complex, takes control over the rotation of all the panels.
/// </summary>
public class OptionsPanelController : MonoBehaviour 
{
	/// <summary>
	/// The ordinal order Left, Center, Right is used by SwitchTo to choose the rotation direction.
	/// </summary>
	public enum Target {Left, Center, Right};

	public GameObject optionsWheel;

	private OptionsWheelController optionsWheelController;
	
	private UIPanel center;
	private UIPanel right;
	private UIPanel left;

	/// <summary>
	/// Resting positions: center keeps its scene position, and the sides sit 100 units outside the
	/// HUD's left and right centres.
	/// </summary>
	private Vector3 positionRight;
	private Vector3 positionLeft ;
	private Vector3 positionCenter ;

	/// <summary>
	/// Positions 300 units beyond the side positions. The panel opposite the chosen target is
	/// pushed there.
	/// </summary>
	private Vector3 offScreenLeft, offScreenRight;

	/// <summary>
	/// Only the show/hide tween is stored here, so the Toggle guard ignores SwitchTo tweens.
	/// </summary>
	private TweenState tweenState;
	private Target currentPosition;
	
	private float lastToggle;

	/// <summary>
	/// Setter-only; enables or disables all three UIPanels together.
	/// </summary>
	private bool panelsEnabled{
		set{
			var ups = new[]{left, center, right};
			foreach(var up in ups){
				up.enabled = value;
			}
		}
	}
	
	/// <summary>
	/// Visibility is read from the centre panel alone, which the show and hide paths keep in step
	/// with the other two.
	/// </summary>
	private bool isVisible{
		get {return center.enabled; }
	}
	
	private void Awake()
	{
		currentPosition = Target.Center;

		center = transform.FindChild("CenterPanel").GetComponent<UIPanel>();
		right = transform.FindChild("RightPanel").GetComponent<UIPanel>();
		left = transform.FindChild("LeftPanel").GetComponent<UIPanel>();
		panelsEnabled = false;

        optionsWheelController = optionsWheel.GetComponent<OptionsWheelController>();
	}
	
	// Use this for initialization
	private void Start () 
	{
		// Both side positions start as a copy of the centre position, so only x differs between
		// the three.
		positionRight = positionLeft = center.transform.localPosition;
		positionLeft.x = HUDController.singleton.leftCenter.x - 100.0f;
		positionRight.x = HUDController.singleton.rightCenter.x + 100.0f;
		positionCenter = center.transform.localPosition;

		offScreenLeft = positionLeft;
		offScreenLeft.x -= 300;

		offScreenRight = positionRight;
		offScreenRight.x += 300;

		// Hidden until Show reactivates it. Start therefore runs once, on the first activation.
		gameObject.SetActive(false);
	}

	// Update, used for debugging.
	private void Update () 
	{
		if (Input.GetKeyDown(KeyCode.RightArrow)){
			SwitchTo(Target.Right);
		}

		if (Input.GetKeyDown(KeyCode.UpArrow)){
			SwitchTo(Target.Center);
		}

		if (Input.GetKeyDown(KeyCode.LeftArrow)){
			SwitchTo(Target.Left);
		}

	}
	
	/// <summary>
	/// Ignored while the game is paused. A second press within one second while the show/hide tween
	/// is still running is dropped. For example, after a toggle at 5.0 s, a press at 5.2 s is
	/// ignored, but a press at 6.1 s goes through even if the tween has not reported complete.
	/// </summary>
	public void Toggle(){
		if (Time.timeScale <= 0) {
			return;
		}

		bool anyTween = Time.time > (lastToggle + 1.0f);
		if (tweenState != null && !tweenState.Complete() && !anyTween) {
			return;
		}
		if (isVisible) {
			Hide();
		} else {
			Show();
		}
	}

	/// <summary>
	/// Refuses to open over the look-at, character sheet, interaction, skills/god choice or help
	/// views.
	/// </summary>
	public void Show(){

		// Dont show if hud other menu is visible
		if (HUDController.singleton.showingLookAt ||
		    HUDController.singleton.showingCharSheet ||
		    HUDController.singleton.showingInteractionMenu) {
			return;
		}

		if(HUDController.singleton.showingSkillsOrGodChoice){
			return;
		}

		if (HUDController.singleton.showingHelp) {
				return;
		}
		
		// Panels snap back to their resting positions, undoing any earlier SwitchTo, before the
		// fade-in.
		center.transform.localPosition = positionCenter;
		right.transform.localPosition = positionRight;
		left.transform.localPosition = positionLeft;

		gameObject.SetActive(true);
		panelsEnabled = true;
		CheckIfCanSave();
		
		// tween in
		DoToggleTransition(false, delegate{});
	}

	/// <summary>
	/// A missing player counts as not busy. Saving is blocked on both the centre and left panels
	/// while the player has an action.
	/// </summary>
	public void CheckIfCanSave()
	{
		Player player = Player.get;
		bool isBusy = false;
		if (player != null)
			isBusy = player.HasAction();
		
		CenterPanelController centerP = gameObject.GetComponentInChildren<CenterPanelController>();
		LeftPanelController leftP = gameObject.GetComponentInChildren<LeftPanelController>();
		
		// We're not allowed to save when busy
		if (isBusy)
		{
			centerP.EnableSaveButton(false);
			leftP.EnableSaveButton(false);
		}
		else
		{
			centerP.EnableSaveButton(true);
			leftP.EnableSaveButton(true);
		}
	}

	/// <summary>
	/// The wheel rotation and the fade-out both last 0.4 s. Deactivation happens in the completion
	/// callback, so the tween can finish before the object turns off.
	/// </summary>
	public void Hide(){
		optionsWheelController.RotateWheel(OptionsWheelController.Direction.ToDefault, 0.4f);

		LeftPanelController leftPanel = gameObject.GetComponentInChildren<LeftPanelController>();
		leftPanel.ResetSaveButtons();

		// tween out
		DoToggleTransition(true, delegate {
			currentPosition = Target.Center;
			panelsEnabled = false;
			gameObject.SetActive(false);
		});
	}
	
	/// <summary>
	/// The forward tween drops the centre panel 30 units into place and slides the sides 160 units
	/// inward, fading all from 0 to 1. reversed plays the same tween backwards for hiding.
	/// lastToggle is set here for Toggle's one-second check.
	/// </summary>
	private void DoToggleTransition(bool reversed, System.Action onComplete){
		lastToggle = Time.time;
		var centerFrom = center.transform.localPosition;
		centerFrom.y += 30.0f;
		
		var centerTo = center.transform.localPosition;
		
		var leftFrom = positionLeft;
		leftFrom.x -= 160;
		
		var rightFrom = positionRight;
		rightFrom.x += 160;
		
		tweenState = Tweening.Tween(
				this,
				duration:0.4f,
				type:Tweening.Type.ExpoEaseOut,
				onUpdate:delegate(TweenState t){
			center.transform.localPosition = t.FromTo(centerFrom, centerTo);
			center.alpha = t.FromTo(0,1);
			
			left.transform.localPosition = t.FromTo(leftFrom, positionLeft);
			left.alpha = t.FromTo(0,1);
			
			right.transform.localPosition = t.FromTo(rightFrom, positionRight);
			right.alpha = t.FromTo(0,1);
		},
		config:new TweenConfig{reversed = reversed, onComplete = onComplete
		});
	}
	
	/// <summary>
	/// The tween starts from each panel's current position, so a switch that interrupts another
	/// continues from where the panels are.
	/// </summary>
	public void SwitchTo(Target target){
		if (target == currentPosition) {
			return;
		}
		var leftTarget = Vector3.zero;
		var centerTarget = Vector3.zero;
		var rightTarget = Vector3.zero;

		// For example, Center (1) to Left (0) gives -1, which rotates counter-clockwise. Right (2)
		// to Center (1) also rotates counter-clockwise, while Left to Right gives +2 and rotates
		// clockwise.
		bool wantToRotateLeft = ((int)target - (int)currentPosition) < 0;
		optionsWheelController.RotateWheel(wantToRotateLeft ? OptionsWheelController.Direction.CounterClockwise : OptionsWheelController.Direction.ClockWise, 0.3f);

		currentPosition = target;

		var onComplete = new System.Action(()=>{});
		switch(target){
			// Everything shifts one place right: left takes the centre, centre moves to the right
			// slot, and right goes off-screen.
			case Target.Left:
				leftTarget = positionCenter;
				centerTarget = positionRight;
				rightTarget = offScreenRight;
				break;
			
			case Target.Center:
				leftTarget = positionLeft;
				centerTarget = positionCenter;
				rightTarget = positionRight;
				// Going back to Center closes any open save/load slots on the left panel once the
				// slide ends.
				onComplete = () => {
					left.GetComponent<LeftPanelController>().Reset();
				};
				break;
			
			// Mirror of Left: everything shifts one place left and the left panel goes off-screen.
			case Target.Right:
				leftTarget = offScreenLeft;
				centerTarget = positionLeft;
				rightTarget = positionCenter;
				break;
		}
		
		var leftStart = left.transform.localPosition;
		var centerStart = center.transform.localPosition;
		var rightStart = right.transform.localPosition;
		
		var duration = 0.3f; 
		Tweening.Tween(
				this,
				duration:duration,
				type:Tweening.Type.CubicEaseInOut,
				onUpdate: delegate(TweenState t){
					left.transform.localPosition = t.FromTo(leftStart, leftTarget);
					center.transform.localPosition= t.FromTo(centerStart, centerTarget);
					right.transform.localPosition = t.FromTo(rightStart, rightTarget);
				},
				config: new TweenConfig{onComplete = onComplete});
	}
}
