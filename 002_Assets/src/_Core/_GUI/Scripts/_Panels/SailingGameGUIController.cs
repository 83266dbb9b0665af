/*
 * Timer and bread display for the sailing game. Awake finds the timer panel and label, wires the
 * map button to the modal's ToggleMap and hides the timer until Show is called.
 */
using UnityEngine;

public class SailingGameGUIController : MonoBehaviour 
{
	public SailingGameModalController modal;	

	private UIPanel timerPanel;
	private UILabel timeLabel;
	
	public UISprite bread;
	
	public void SetTime(string val){
		timeLabel.text = val;        
	}	
	
	/// <summary>
	/// Maps 0 to 10 seconds onto the sprite fill. For example, 5 gives 0.5, and 12 is clamped to 10
	/// and gives a full fill.
	/// </summary>
	public void SetBread(float secs){
		var clampedVal = Mathf.Clamp(secs, 0, 10);
		bread.fillAmount = clampedVal / 10;		
	}

	public string GetTime()
	{
		return timeLabel.text;
	}

	private void Awake(){
		modal = GetComponentInChildren<SailingGameModalController>();
		timerPanel = transform.FindChild("TimerAnchor/Panel").GetComponent<UIPanel>();
		timeLabel = timerPanel.transform.FindChild("Label").GetComponent<UILabel>();
		
        Transform t = transform.FindChild("TimerAnchor/Panel/BtnMap"); 
        var btn = t.GetComponent<UIImageButton>();
		// Added with +=, so any existing press handler on the map button is kept.
		btn.onPress += ()=>{
			modal.ToggleMap();
		};

		timerPanel.gameObject.SetActive(false);
	}
	
    public void Show()
    {
        timerPanel.gameObject.SetActive(true);
        timerPanel.enabled = true;
    }   
    
    public void Hide()
    {
        Debug.LogError("Not implemented");
    }
}
