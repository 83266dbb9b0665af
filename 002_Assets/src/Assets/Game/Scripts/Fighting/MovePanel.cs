/*
 * Builds one movement button under this panel. Init clones the button prefab, and for the move
 * named "Pass" it also clones active and inactive backgrounds that are synced with the main button
 * and start inactive. The move cost is written to the first child label as a percent.
 * SetBackground toggles those backgrounds, and Enable or Disable fades every child sprite and
 * label and sets whether the buttons are enabled.
 */
using System;
using UnityEngine;

public class MovePanel : MonoBehaviour {
		
	private GameObject btnActive;
	private GameObject btnInactive;	

	private GameObject mainBtn;
	
	public void Init(GameObject btn, GameObject active, GameObject inactive, Move m, Action clickCallback) { 
		mainBtn = Instantiate(btn) as GameObject;
		mainBtn.transform.parent = transform;
		mainBtn.transform.localPosition = new Vector3(0, 27.1582f, 0);
		mainBtn.transform.localScale = Vector3.one;
		
		if(m.Name == "Pass") {
		
			btnActive = Instantiate(active) as GameObject;
			btnActive.transform.parent = transform;
			btnActive.transform.localPosition = new Vector3(0, 27.1582f, 0);
			btnActive.transform.localScale = Vector3.one;
			
			btnInactive = Instantiate(inactive) as GameObject;
			btnInactive.transform.parent = transform;
			btnInactive.transform.localPosition = new Vector3(0, 27.1582f, 0);
			btnInactive.transform.localScale = Vector3.one;
			
			// All clones share one local position, so only z separates the main button from the
			// two backgrounds.
			mainBtn.transform.localPosition = new Vector3(0, 27.1582f, -1);
		
			mainBtn.GetComponent<UIImageButton>().syncedButtons.Add(btnActive.GetComponent<UIImageButton>());
			mainBtn.GetComponent<UIImageButton>().syncedButtons.Add(btnInactive.GetComponent<UIImageButton>());
			
			SetBackground(false);
		}
		
		// Pressing the main button invokes clickCallback. It is called on each press.
		mainBtn.GetComponent<UIImageButton>().onPress = () => { clickCallback(); };
		
		// Finds the first UILabel in this panel or its children and writes text such as "20%" for
		// a cost of 20.
		GetComponentInChildren<UILabel>().text = m.Cost + "%";
	}
	
	/// <summary>
	/// Only "Pass" panels have backgrounds. On any other panel this logs an error and changes
	/// nothing.
	/// </summary>
	public void SetBackground(bool active) {
		if(btnActive == null || btnInactive == null) {
			Debug.LogError("Cannot set active state on this button");
			return;
		}
		
		btnActive.SetActive(active);
		btnInactive.SetActive(!active);
	}
	
	public void Enable() {
		UISprite[] sprites = this.gameObject.GetComponentsInChildren<UISprite>();
		UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();
		UIImageButton[] buttons = this.gameObject.GetComponentsInChildren<UIImageButton>();
		
		foreach(UISprite spr in sprites) {
			spr.alpha = 1f;
		}
		
		foreach(UILabel lb in labels) {
			lb.alpha = 1f;
		}
		
		foreach(UIImageButton bt in buttons) {
			bt.isEnabled = true;
		}
	}
	
	/// <summary>
	/// Dims sprites and labels to 0.4 alpha and disables the buttons; Enable restores alpha 1. Both
	/// act only on components present at the time of the call.
	/// </summary>
	public void Disable() {
		UISprite[] sprites = this.gameObject.GetComponentsInChildren<UISprite>();
		UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();
		UIImageButton[] buttons = this.gameObject.GetComponentsInChildren<UIImageButton>();
		
		foreach(UISprite spr in sprites) {
			spr.alpha = 0.4f;
		}
		
		foreach(UILabel lb in labels) {
			lb.alpha = 0.4f;
		}
		
		foreach(UIImageButton bt in buttons) {
			bt.isEnabled = false;
		}
	}
}
