// The builders of the menu (J06-J09) levels.
using UnityEngine;

public static partial class Levels
{
	// The main menu: the menu's in-game GUI, the HUD with the main menu's buttons, and the agent
	// whose timeline starts a new game: its state "s_Load_Lindisfarne" loads Lindisfarne (the
	// beta's "s_Load_VillageFromLindi" the Village).
	static void Menu()
	{
		Common();
		new GameObject("IngameGUI").AddComponent<MenuGUI>();
		HUD();

		Agent director = new GameObject("MenuDirector").AddComponent<Agent>();
		LoadLevelOn(director, "s_Load_Lindisfarne", "Lindisfarne");
		LoadLevelOn(director, "s_Load_VillageFromLindi", "Village");
	}

	// The main menu's NGUI parts, in the menu's HUD: the play, load and quit buttons (wired to the
	// MainMenuController by UIButtonMessage), the load panel with three save slots and its close
	// button, the yes/no popup, and the login and version panel. Both panels start disabled.
	static partial void MenuHUD(GameObject hud)
	{
		if (Application.loadedLevelName != "Menu")
			return;

		GameObject menu = Child(hud, "MainMenu");
		menu.AddComponent<UIPanel>();
		MainMenuController controller = menu.AddComponent<MainMenuController>();
		controller.playButton = MenuImageButton(menu, "BtnPlay", "StartNewGamePrompt");
		controller.loadButton = MenuImageButton(menu, "BtnLoad", "ToggleLoadMenu");
		controller.quitButton = MenuImageButton(menu, "BtnQuit", "QuitApplication");

		GameObject load = Child(menu, "LoadPanel");
		controller.loadPanel = load.AddComponent<UIPanel>();
		controller.loadPanel.enabled = false;
		controller.loadGameHeader = Child(load, "Header").AddComponent<UILabel>();
		for (int i = 1; i <= 3; i++)
		{
			GameObject slot = MenuTextButton(load, "BtnSaveSlot" + i);
			slot.AddComponent<UIButton>();
		}
		GameObject close = Child(load, "BtnClose");
		close.AddComponent<UISprite>();
		close.AddComponent<BoxCollider>();
		controller.closeButton = close.AddComponent<UIImageButton>();

		GameObject popup = Child(menu, "Popup");
		controller.popupPanel = popup.AddComponent<UIPanel>();
		controller.popupPanel.enabled = false;
		Child(popup, "Action").AddComponent<UILabel>();
		MenuTextButton(popup, "BtnYes");
		MenuTextButton(popup, "BtnNo");

		GameObject login = Child(hud, "LoginAndVersioning");
		login.AddComponent<UIPanel>();
		login.AddComponent<LoginAndVersionHandling>();
	}


	// An image button that sends the function name to the menu when clicked.
	static UIImageButton MenuImageButton(GameObject menu, string name, string functionName)
	{
		GameObject go = Child(menu, name);
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider>();
		UIImageButton button = go.AddComponent<UIImageButton>();
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = menu;
		message.functionName = functionName;
		return button;
	}

	// A text button of a panel, with its label; disabled (no collider) until its panel opens.
	static GameObject MenuTextButton(GameObject panel, string name)
	{
		GameObject go = Child(panel, name);
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider>().enabled = false;
		go.AddComponent<UIButton>();
		Child(go, "Label").AddComponent<UILabel>();
		return go;
	}
}
