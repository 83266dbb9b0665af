/*
 * Mouse controller for the menu scene that ignores every click and cursor hit, returning false and
 * doing nothing on misses. It only draws the base cursor, and skips even that on iOS and Android.
 */
using UnityEngine;


public class MenuMouseController : MouseController
{
    protected override bool ProcessHit (RaycastHit hit, Click click)
    {

        return false;
    }
	
    protected override void ProcessMiss (Click click)
    {
    }
	
    protected override void DrawCursor (CursorInfo cursorInfo)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android)
        {
            return;
        }
		
        base.DrawCursor (cursorInfo);
    }
	
	
    protected override bool ProcessCursorHit (RaycastHit hit)
    {

		
        return false;
    }
	
	
    protected override void ProcessCursorMiss (Ray ray)
    {
    }
}
