/*
 * A modal offering a choice between two gods. ShowReligionChoice fills both power panels, keeps
 * each god's id, saves the icon names in InfoController for the confirmation popup, and then shows
 * the modal. Pressing a god button opens the confirmation with that god's id, header text and
 * index 1 or 2. It does this only if the confirmation's panel is not already enabled. The
 * confirmation's Yes button calls Hide here.
 */
using UnityEngine;

public class ReligionModalController : MonoBehaviour, IUIModal
{
    private UIPanel _panel;
	public UILabel popupHeader;
	public UILabel power1Header;
	public UILabel power1Text;
	public UILabel power2Header;
	public UILabel power2Text;
	public UISprite power1Sprite;
	public UISprite power2Sprite;
	public UIButton god1Button;
	public UIButton god2Button;
	public ReligionModalConfirmationController confirmationModal;
	
	private int g1Int;
	private int g2Int;

    public ModalController.Transition onShow = delegate(IUIModal sender)
    {
        return;
    };
    public ModalController.Transition onHide = delegate(IUIModal sender)
    {
        return;
    };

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
		
		god1Button.onPress = delegate(bool pressed)
		{
            // The confirmation may still be inactive and may not have run Awake, in which case its
            // panel property is null. Falling back to GetComponent still gets the panel.
            UIPanel panel = confirmationModal.panel;
            if (panel == null)
            {
                panel = confirmationModal.GetComponent<UIPanel>();
            }
            // The first call shows the confirmation and enables its panel. The call for the
            // release then finds the panel enabled and does nothing, so the popup opens only once.
            if (panel.enabled == false)
            {
                confirmationModal.Show(g1Int, power1Header.text, 1);
            }
		};
		
		god2Button.onPress = delegate(bool pressed)
		{
            UIPanel panel = confirmationModal.panel;
            if (panel == null)
            {
                panel = confirmationModal.GetComponent<UIPanel>();
            }
            if (panel.enabled == false)
            {
                confirmationModal.Show(g2Int, power2Header.text, 2);
            }
		};

		popupHeader.text = Local.STR["GUI_Religion_Header"];
    }

    public void Show()
    {
		// Only the confirmation component's enabled flag is toggled here. Its panel is left as it
		// is.
		confirmationModal.enabled = true;

        onShow(this);

        _panel.enabled = true;
    }

    public void Hide()
    {
		confirmationModal.enabled = false;
        // The panel stays enabled. onHide lets the ModalController fade this modal out and
        // deactivate it.
        onHide(this);
    }
	
	public void ShowReligionChoice(int god1Int, string p1Header, string p1Text, string p1IconName, int god2Int, string p2Header, string p2Text, string p2IconName)
	{
		g1Int = god1Int;
		power1Header.text = p1Header;
		power1Text.text = p1Text;
		power1Sprite.spriteName = p1IconName;
		
		g2Int = god2Int;
		power2Header.text = p2Header;
		power2Text.text = p2Text;
		power2Sprite.spriteName = p2IconName;
		
		// The confirmation's Show reads these by index to pick its icon.
		InfoController.get.SetVariable("PromptChoice1", p1IconName);
		InfoController.get.SetVariable("PromptChoice2", p2IconName);
		
		Show();
	}

    GameObject IUIModal.gameObject
    {
        get
        {
            return gameObject;
        }
    }
}
