/*
 * Slides the panel in or out and spins its toggle button in step, playing both tweens forward when
 * the panel becomes visible and backward when it hides.
 */
using UnityEngine;

public class MenuPanelController : MonoBehaviour {

	UIPanel panel;
	TweenPosition toggleAnimation;
	TweenRotation toggleBtnRotation;
	
	public UIImageButton buttonToggle;
	bool isVisible = false;
	
	void Awake()
	{
		isVisible = false;
		panel = GetComponent<UIPanel>();
		toggleAnimation = panel.GetComponent<TweenPosition>();
		toggleAnimation.enabled = false;
		toggleAnimation.onFinished += delegate(UITweener obj){
			
		};
		
		toggleBtnRotation = buttonToggle.GetComponent<TweenRotation>();
		toggleBtnRotation.enabled = false;
	}
	
	public void Toggle()
	{
		isVisible = !isVisible;
		// The position tween is disabled in Awake, so it is re-enabled here before it plays.
		toggleAnimation.enabled = true;
		toggleAnimation.delay = 0.1f;
		toggleAnimation.Play(isVisible);
		toggleBtnRotation.Play(isVisible);
	}
}
