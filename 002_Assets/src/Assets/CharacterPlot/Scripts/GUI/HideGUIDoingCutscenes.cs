/*
 * Sets the alpha of this object's panel from the "_HideGUI" variable. Two frames after enabling,
 * it applies the current value and subscribes to later changes, and it unsubscribes when disabled.
 */
using UnityEngine;
using System.Collections;

public class HideGUIDoingCutscenes : MonoBehaviour
{
	private UIPanel uiPanelScript;
	
	void OnEnable() 
	{
		uiPanelScript = gameObject.GetComponent<UIPanel>();
		StartCoroutine(WaitForInfoController());
	}
	
	IEnumerator WaitForInfoController()
	{
		yield return 0;
		yield return 0;
		
		if (InfoController.get.IsVariableSet("_HideGUI")) 
		{
			uiPanelScript.alpha = 0f;
		}
		else 
		{
			uiPanelScript.alpha = 1f;
		}
		
		InfoController.get.SubscribeToVariable("_HideGUI", ToggleGUI);
	}
	
	void OnDisable()
	{
		InfoController.get.UnsubscribeFromVariable("_HideGUI", ToggleGUI);
	}
	
	private void ToggleGUI(float before, float after) 
	{
		// Only an exact value of 1 hides the panel; any other value makes it fully visible.
		if (after == 1f) 
		{
			uiPanelScript.alpha = 0f;
		}
		else 
		{
			uiPanelScript.alpha = 1f;
		}
	}
}
