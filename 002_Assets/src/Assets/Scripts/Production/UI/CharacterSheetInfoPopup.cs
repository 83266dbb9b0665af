/*
 * Shows a modal popup with a header, description and icon, and tells listeners through onShow and
 * onHide. Show enables the panel and its child box collider and starts a coroutine that hides the
 * popup on the first click or touch. Hide stops that coroutine and disables both.
 */
using UnityEngine;
using System.Collections;

public class CharacterSheetInfoPopup : MonoBehaviour, IUIModal {
	UIPanel _panel;
	Collider _collider;
	
	public UILabel headerLabel, descriptionLabel;
	public UISprite image;
	int skillInt = 0;
	
	public ModalController.Transition onShow = delegate(IUIModal s) {};
	public ModalController.Transition onHide = delegate(IUIModal s) {};
	
	public UIPanel panel {
		get {
			return this._panel;
		}
	}
	
	void Awake()
	{
		_panel = GetComponent<UIPanel>();
		_collider = GetComponentInChildren<BoxCollider>();
	}
	
	public void Show(string header, string description, string iconName) {
		
		headerLabel.text = header;
		descriptionLabel.text = description;
		image.spriteName = iconName;
		
		this.onShow(this);
		_panel.enabled = true;
		_collider.enabled = true;
		StartCoroutine("HideOnInput");
	}
	IEnumerator HideOnInput()
	{
		// Without this wait, a press still held from opening the popup would hide it on the next
		// frame.
		yield return new WaitForSeconds(1f);
		while(true)
		{
			if(  Input.GetMouseButton(0)  || Input.touchCount > 0) {
				Hide();
				yield break;
			} 
			yield return 0;
		} 
	}
	public void Hide() {
		// Stopping by name only works because Show started the coroutine by the same name.
		StopCoroutine("HideOnInput");
		this.onHide(this);
		_panel.enabled = false;
		_collider.enabled = false;
	}
	
	
	GameObject IUIModal.gameObject {
		get {
			return this.gameObject;
		}
	}
}
