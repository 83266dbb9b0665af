/*
 * A yes/no confirmation for the god choice offered by ReligionModalController. Show formats a
 * localized header with the god's name, keeps the god's id, and picks its icon from the
 * PromptChoice variables that ReligionModalController stored. Yes writes the id to GodPowerChoice
 * and closes both modals. No closes only this one. Hide skips onHide, so closing is immediate
 * rather than faded.
 */
using System;
using UnityEngine;

public class ReligionModalConfirmationController : MonoBehaviour, IUIModal
{
    private UIPanel _panel;
	private Collider _collider;

    public UIButton yesButton, noButton;
    public UILabel headerLabel;
    public ReligionModalController religionModalController;
	public UISprite icon;

	private int godInt;

    public UIPanel panel
    {
        get
        {
            return _panel;
        }
    }

    private void Awake()
    {
		// The button captions are localized once, in Awake.
		yesButton.GetComponentInChildren<UILabel>().text = Local.STR["Yes"];
		noButton.GetComponentInChildren<UILabel>().text = Local.STR["No"];

		_panel = GetComponent<UIPanel>();

        yesButton.onPress = delegate(bool pressed)
        {
			if(pressed)
			{
				InfoController.get.SetVariable("GodPowerChoice", godInt);
				religionModalController.Hide();
				Hide();
			}
        };

        noButton.onPress = delegate(bool pressed)
        {
			if(pressed)
			{
				Hide();
			}
        };

		// The child collider is switched along with the panel, so the popup accepts input only
		// while it is shown.
		_collider = GetComponentInChildren<BoxCollider>();
    }

    public void Show(int godInt, string godHeader, int index)
    {
        headerLabel.text = String.Format(Local.STR["GUI_Religion_Confirmation_PopupHeader"], godHeader);
		this.godInt = godInt;
		// Index 1 picks PromptChoice1, and any other value picks PromptChoice2.
		icon.spriteName = index == 1 ? (string)InfoController.get.GetVariable("PromptChoice1") : (string)InfoController.get.GetVariable("PromptChoice2");

        // onShow runs after the header and icon are set. It activates this GameObject and fades it
        // in.
        onShow(this);

        _panel.enabled = true;
		_collider.enabled = true;
    }

    /// <summary>
    /// This disables the panel, which lets ReligionModalController open the popup again. It then
    /// deactivates the popup straight away, without a fade.
    /// </summary>
    public void Hide()
	{
		_panel.enabled = false;
		_collider.enabled = false;
		gameObject.SetActive(false);
    }


    public ModalController.Transition onShow = delegate(IUIModal sender)
    {
        return;
    };
    public ModalController.Transition onHide = delegate(IUIModal sender)
    {
        return;
    };

    GameObject IUIModal.gameObject
    {
        get
        {
            return gameObject;
        }
    }
}
