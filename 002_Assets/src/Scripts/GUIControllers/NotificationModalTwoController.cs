/*
 * A notification modal with two buttons, each set up by a NotificationButton. On press-down, a
 * button sends its signal if one is set, calls its action if one is set, and hides the modal when
 * hideGui is true. Show stores both configurations, relabels a button only when it was given text,
 * and can pause the game. Hide unpauses only if that Show paused. The two-argument and
 * three-argument Show overloads pass default buttons, so each button only hides the modal.
 */
using System;
using UnityEngine;

public class NotificationModalTwoController : MonoBehaviour, IUIModal
{
    public UILabel header, content;
    public UIButton okFirstButton, okSecondButton;
	
	private bool pause = false;
	private NotificationButton firstButton, secondButton;
    private UIPanel _panel;
	
    public UIPanel panel
    {
        get
        {
			return _panel;
        }
    }
	
	private void Awake()
    {
        _panel = GetComponent<UIPanel>();
		
		// The steps run in a fixed order: signal, then action, then hide. The action therefore
		// runs while the modal is still showing.
		okFirstButton.onPress = delegate(bool pressed)
		{
			if(pressed)
			{
				if(firstButton.signal != String.Empty)
				{
					MainController.get.SendSignal(firstButton.signal);
				}
				if(firstButton.buttonMethod != null)
				{
					firstButton.buttonMethod();
				}
				if(firstButton.hideGui == true)
				{
					Hide();
				}
			}
		};
		
		okSecondButton.onPress = delegate(bool pressed)
		{
			if(pressed)
			{
				if(secondButton.signal != String.Empty)
				{
					MainController.get.SendSignal(secondButton.signal);
				}
				if(secondButton.buttonMethod != null)
				{
					secondButton.buttonMethod();
				}
				if(secondButton.hideGui == true)
				{
					Hide();
				}
			}
		};
	}
	
    public void Show(string headline, string content)
    {
		Show(headline, content, false);
    }
	
	public void Show(string headline, string content, bool pause)
	{
		// A default NotificationButton has an empty signal, no action, empty text and hideGui set
		// to true.
		Show(headline, content, pause, new NotificationButton(), new NotificationButton());
	}
	
	public void Show(string headline, string content, bool pause, NotificationButton firstButton, NotificationButton secondButton)
	{
		onShow(this);
		
		_panel.enabled = true;
		
		this.pause = pause;
		this.content.text = content;
		this.header.text = headline;
		this.firstButton = firstButton;
		this.secondButton = secondButton;
		
		// Empty text leaves the label as it was, which may be text from an earlier Show.
		if(firstButton.buttonText != String.Empty)
		{
			okFirstButton.GetComponentInChildren<UILabel>().text = firstButton.buttonText;
		}
		if(secondButton.buttonText != String.Empty)
		{
			okSecondButton.GetComponentInChildren<UILabel>().text = secondButton.buttonText;
		}
		
		if(pause)
		{
			MainController.get.PauseGame();
		}
	}
    
    public void Hide()
    {
		onHide(this);
		
		_panel.enabled = true;
		
		if(pause)
		{
			MainController.get.UnpauseGame();
		}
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

/// <summary>
/// Holds the configuration for one button of the two-button modal.
/// </summary>
[Serializable]
public class NotificationButton {
	public Action buttonMethod;
	public string signal = String.Empty;
	public string buttonText = String.Empty;
	public bool hideGui = true;
	
	/// <summary>
	/// Relies on the field initializers for its values: empty signal and text, no action, and
	/// hideGui true.
	/// </summary>
	public NotificationButton()
	{
		new Notification(String.Empty);
	}

	/// <summary>
	/// Chains down to the full constructor with empty text, no action and hideGui true.
	/// </summary>
	public NotificationButton(string signal)
		: this(signal, String.Empty, null)
	{
	}

	public NotificationButton(string signal, string buttonText, Action buttonMethod)
		: this(signal, buttonText, buttonMethod, true)
	{
	}

	public NotificationButton(string signal, string buttonText, Action buttonMethod, bool hideGui)
	{
		this.signal = signal;
		this.buttonText = buttonText;
		this.buttonMethod = buttonMethod;
		this.hideGui = hideGui;
	}

}
