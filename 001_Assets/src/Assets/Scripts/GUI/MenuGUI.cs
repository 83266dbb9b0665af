/*
 * IngameGUI subclass for the menu that registers a menu GUI block on demand and closes it. The
 * null handle guards make repeated ShowMenu or HideMenu calls harmless, and the block's draw
 * callback renders nothing.
 */
using UnityEngine;

public class MenuGUI : IngameGUI
{
	#region Members
	
	protected GUIController.GUIBlock menuBlock;
	
	#endregion	
	#region Public Properties
	
	
	public static MenuGUI get { get { return IngameGUI.instance as MenuGUI; } }
	
	#endregion
	#region MonoBehaviour Methods
	#endregion	
	#region Public Methods
	#endregion	
	#region Overrides
	
	protected override void Init()
	{
		base.Init();
	}
	public override void Clear()
	{
		base.Clear();
	}
	#endregion
	#region Methods
	
	public void ShowMenu()
	{
		if (menuBlock == null)
			{
			// Depth 20 against the game block's 19; the false argument is passed through to
			// GUIController.ShowBlock.
			menuBlock = GUIController.get.ShowBlock(DrawMenu, false);
			menuBlock.depth = 20;
			
			
		}
	}
	
	public void HideMenu()
	{
		if (menuBlock != null && GUIController.exist)
			{
			GUIController.get.CloseBlock(menuBlock);
			menuBlock = null;
			
			
		}
	}
	
	#endregion	
	#region GUI
	
	protected void DrawMenu(GUIController.GUIBlock block)
	{
	}
	#endregion
}
