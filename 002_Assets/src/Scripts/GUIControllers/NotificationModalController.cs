/*
 * A single-OK notification modal with a header, body text, an optional game pause and an optional
 * signal that is sent to MainController when OK is pressed. The shorter Show overloads chain down
 * to the five-argument one. They default to no pause, an empty signal and no forcing. Unless
 * forced, Show does nothing while the HUD shows the character sheet or the options.
 */
using System;
using UnityEngine;

public class NotificationModalController : MonoBehaviour, IUIModal
{

    public UILabel header, content;
    public UIButton okButton;

	private bool pause = false;
	private string signal = String.Empty;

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

		// The signal is sent only on press-down and only when it is not empty, while Hide runs
		// whatever pressed is.
		okButton.onPress = delegate(bool pressed)
		{
			if(pressed && signal != String.Empty)
			{
				MainController.get.SendSignal(signal);
			}
			Hide();
		};
    }
    public bool showing
    {
        get
        {
			// showing is true only when the GameObject is active and the panel is enabled. Before
			// Awake sets _panel, it reports false.
			if(gameObject.activeSelf == false)
			{
				return false;
			}
			
			if(_panel != null)
			{
				return _panel.enabled;
			}
			
			return false;
        }
    }

    public void Show(string headline, string content)
    {
		Show(headline, content, false);
    }
	
	public void Show(string headline, string content, bool pause)
	{
		Show(headline, content, pause, String.Empty);
	}
	
	public void Show(string headline, string content, bool pause, string signal)
	{
		Show(headline, content, pause, signal, false);
	}
	
	public void Show(string headline, string content, bool pause, string signal, bool forceShow)
	{
		if(forceShow == false)
		{
			if(HUDController.singleton.showingCharSheet || HUDController.singleton.showingOptions)
			{
				// When it returns here, there is no onShow, no pause, and the labels keep their
				// earlier text.
				return;
			}
		}
		
		onShow(this);
		
		_panel.enabled = true;
		
		this.pause = pause;
		this.content.text = content;
		this.header.text = headline;
		// The signal is kept for the OK handler.
		this.signal = signal;
		
		if(pause)
		{
			MainController.get.PauseGame();
		}

	}
    
    public void Hide()
    {
		onHide(this);
		
		// The panel stays enabled. Hiding happens through onHide, where the ModalController fades
		// the modal and then deactivates it.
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
