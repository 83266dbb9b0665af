/*
 * Confirms a fight skill picked in FightSkillsModalController. Show sets the header and takes the
 * icon from the PromptChoice1 or PromptChoice2 variable stored by that controller, then enables
 * the panel and the collider. Yes stores the chosen skill number as FightSkillChoice and hides
 * both modals; No hides only this one.
 */
using UnityEngine;

public class FightSkillsModalConfirmationController : MonoBehaviour, IUIModal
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

    public UIButton yesButton;
    public UIButton noButton;
    public UILabel headerLabel;
    public FightSkillsModalController fightSkillsModalController;

    public UISprite icon;

    private Collider _collider;

    private int skillInt;

    void Awake()
    {
        yesButton.GetComponentInChildren<UILabel>().text = Local.STR["Yes"];
        noButton.GetComponentInChildren<UILabel>().text = Local.STR["No"];

        _panel = GetComponent<UIPanel>();

        // Both buttons act only on press-down, when pressed is true.
        yesButton.onPress = (pressed) =>
        {
            if (pressed)
            {
                InfoController.get.SetVariable("FightSkillChoice", skillInt);
                fightSkillsModalController.Hide();
                Hide();
            }
        };

        noButton.onPress = (pressed) =>
        {
            if (pressed)
            {
                Hide();
            }
        };

        // The collider is switched on and off together with the panel.
        _collider = GetComponentInChildren<BoxCollider>();
    }

    public void Show(int skillInt, string skillHeader, int index)
    {
        headerLabel.text = string.Format(Local.STR["GUI_FightSkill_Confirmation_PopupHeader"], skillHeader);

        this.skillInt = skillInt;
        // An index of 1 selects the first prompt icon; any other value selects the second.
        icon.spriteName = (string)((index == 1) ? InfoController.get.GetVariable("PromptChoice1") : InfoController.get.GetVariable("PromptChoice2"));

        onShow(this);
        _panel.enabled = true;

        _collider.enabled = true;
    }

    public void Hide()
    {
        _panel.enabled = false;

        _collider.enabled = false;
        gameObject.SetActive(false);
    }

    GameObject IUIModal.gameObject
    {
        get { return this.gameObject; }
    }
}
