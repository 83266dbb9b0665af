/*
 * Wires every game modal to one shared show/hide animation. The constructor stores each modal
 * controller, subscribes the private OnShow and OnHide handlers to each modal's onShow and onHide
 * delegates, rewinds the shared position tween and deactivates each modal's GameObject. After
 * that, a modal only has to invoke its own delegate. OnShow activates the sender, slides the
 * shared panel in and fades the sender to full alpha. OnHide fades the sender out and, once the
 * fade ends, resets the slide and deactivates the sender.
 */
using UnityEngine;

public class ModalController
{
	public ReligionModalController religion;
	public NotificationModalController notification;
	public NotificationModalTwoController notificationTwoButton;
	public CharacterSheetModalController characterSheet;
    public FightSkillsModalController fighting;
	public ReligionModalConfirmationController religionConfirmation;
    public FightSkillsModalConfirmationController fightingConfirmation;
	public LookAtModalController lookAt;
    private TweenPosition positionTween;

    public ModalController(ReligionModalController rmc, NotificationModalController nmc, NotificationModalTwoController nmcTwo, CharacterSheetModalController csmc, GameObject mp, FightSkillsModalController fmc,
                           ReligionModalConfirmationController rcmc, FightSkillsModalConfirmationController fsmc, LookAtModalController la)
    {
        religion = rmc;
        notification = nmc;
		// The two-button notification is optional. When it is null the field stays unset and the
		// later null checks skip it, but every other argument is dereferenced unchecked.
		if(nmcTwo != null)
		{
			notificationTwoButton = nmcTwo;
		}
		characterSheet = csmc;
        fighting = fmc;
        religionConfirmation = rcmc;
        fightingConfirmation = fsmc;
		lookAt = la;
        // mp must carry a TweenPosition. This one tween is shared by all modals, so they all slide
        // the same panel.
        positionTween = mp.GetComponent<TweenPosition>();

		// Using += keeps each modal's built-in no-op delegate in the chain, so invoking onShow or
		// onHide never meets a null delegate.
		religion.onShow += OnShow;
		religion.onHide += OnHide;
		
		characterSheet.onShow += OnShow;
		characterSheet.onHide += OnHide;
		
		notification.onShow += OnShow;
		notification.onHide += OnHide;

		if(notificationTwoButton != null)
		{
			notificationTwoButton.onShow += OnShow;
			notificationTwoButton.onHide += OnHide;
		}

		fighting.onShow += OnShow;
		fighting.onHide += OnHide;
		
		religionConfirmation.onShow += OnShow;
		religionConfirmation.onHide += OnHide;
		
		fightingConfirmation.onShow += OnShow;
		fightingConfirmation.onHide += OnHide;
		
		la.onShow += OnShow;
		la.onHide += OnHide;

        // Playing backwards leaves the slide at its start pose before any modal is shown.
        positionTween.Play(false);

        // Modals start inactive, and OnShow is what activates them again.
        religion.gameObject.SetActive(false);
        notification.gameObject.SetActive(false);
		if(notificationTwoButton != null)
		{
			notificationTwoButton.gameObject.SetActive(false);
		}
        characterSheet.gameObject.SetActive(false);
        fighting.gameObject.SetActive(false);
        religionConfirmation.gameObject.SetActive(false);
        fightingConfirmation.gameObject.SetActive(false);
		la.gameObject.SetActive(false);
    }

    /// <summary>
    /// The sender is activated first, because a tween on an inactive GameObject would not run. The
    /// alpha then fades to 1 over 0.2 s.
    /// </summary>
    private void OnShow(IUIModal sender)
    {
        sender.gameObject.SetActive(true);
        positionTween.Play(true);
		TweenAlpha.Begin(sender.gameObject, 0.2f, 1.0f);
    }

    private void OnHide(IUIModal sender)
    {
		// The fade out lasts 0.1 s. Resetting the slide and deactivating the sender wait for
		// onFinished, so the modal stays visible while it fades. Assigning onFinished replaces any
		// earlier handler on that tween.
		positionTween.enabled = true;
		TweenAlpha.Begin(sender.gameObject, 0.1f, 0.0f).onFinished = delegate(UITweener tween)
		{
			positionTween.Reset();
			sender.gameObject.SetActive(false);
		};
    }
	
	/// <summary>
	/// This is the signature for every modal's onShow and onHide fields, and the only argument is
	/// the modal being shown or hidden.
	/// </summary>
	public delegate void Transition(IUIModal sender);
}
