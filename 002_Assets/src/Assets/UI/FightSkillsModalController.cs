/*
 * Offers a choice between two fight skills and pauses the game while it is shown.
 * ShowFightSkillChoice stores each skill's number, fills the labels and sprites, and saves both
 * icon names as PromptChoice1 and PromptChoice2 for the confirmation modal before calling Show.
 * Pressing a skill opens the confirmation for it unless that modal's panel is already enabled.
 * Confirming there calls Hide on this modal, which unpauses the game.
 */
using UnityEngine;

public class FightSkillsModalController : MonoBehaviour, IUIModal
{
    public ModalController.Transition onShow = _ => { };
    public ModalController.Transition onHide = _ => { };

    public UIPanel panel
    {
        get
        {
            return _panel;
        }
    }
    private UIPanel _panel;

    public UILabel popupHeader;

    public UILabel skill1Header;
    public UILabel skill1Text;

    public UILabel skill2Header;
    public UILabel skill2Text;

    public UISprite skill1Sprite;
    public UISprite skill2Sprite;

    public UIButton skill1Button;
    public UIButton skill2Button;

    public FightSkillsModalConfirmationController confirmationModal;

    private int s1Int;
    private int s2Int;

    void Awake()
    {
        _panel = GetComponent<UIPanel>();

        skill1Button.onPress = pressed =>
        {
            // The confirmation's panel property stays null until its Awake runs, so in that case
            // the component is fetched directly.
            UIPanel p = confirmationModal.panel;
            if (p == null)
            {
                p = confirmationModal.GetComponent<UIPanel>();
            }

            // Keeps a second press from reopening the confirmation while it is already showing.
            if (!p.enabled)
            {
                // Passing 1 makes the confirmation use PromptChoice1 as its icon.
                confirmationModal.Show(s1Int, skill1Header.text, 1);                
            }
        };

        skill2Button.onPress = pressed =>
        {
            UIPanel p = confirmationModal.panel;
            if (p == null)
            {
                p = confirmationModal.GetComponent<UIPanel>();
            }

            if (!p.enabled)
            {
                confirmationModal.Show(s2Int, skill2Header.text, 2);
            }
        };
        
        popupHeader.text = Local.STR["GUI_FightingSkills_Header"];
    }

    public void Show()
    {
        confirmationModal.enabled = true;
        onShow(this);
        _panel.enabled = true;
        MainController.get.PauseGame();        
    }    

    public void Hide()
    {
        confirmationModal.enabled = false;
        onHide(this);
        MainController.get.UnpauseGame();
    }

    public void ShowFightSkillChoice(int skill1Int, string s1Header, string s1Text, string s1IconName, int skill2Int, string s2Header, string s2Text, string s2IconName)
    {
        s1Int = skill1Int;
        skill1Header.text = s1Header;
        skill1Text.text = s1Text;
        skill1Sprite.spriteName = s1IconName;

        s2Int = skill2Int;
        skill2Header.text = s2Header;
        skill2Text.text = s2Text;
        skill2Sprite.spriteName = s2IconName;

        InfoController.get.SetVariable("PromptChoice1", s1IconName);
        InfoController.get.SetVariable("PromptChoice2", s2IconName);

        Show();
    }

    GameObject IUIModal.gameObject
    {
        get { return this.gameObject; }
    }
}
