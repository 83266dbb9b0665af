/*
 * Shows a localized tooltip while the mouse is over the object, unless a priority GUI block is
 * waiting for the user.
 */
using UnityEngine;

public class TooltipOnMouseOver : MonoBehaviour
{
	public string tooltipString = string.Empty;

	private bool drawTooltip = false;

	void OnMouseEnter()
	{
		drawTooltip = !GUIController.get.waitingForUser && tooltipString != string.Empty;
	}

	void OnMouseExit()
	{
		drawTooltip = false;
	}

	void OnGUI()
	{
		if(drawTooltip)
		{
			GUIUtilities.DrawTooltip(Local.STR[tooltipString], Styles.get.tooltip);
		}
	}
}
