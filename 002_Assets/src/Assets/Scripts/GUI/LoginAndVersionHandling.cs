using UnityEngine;

/// <summary>
/// The main menu's login and version panel (the "LoginAndVersioning" object). There is no account to sign in to:
/// the panel shows the version and its options, and gets out of the way while the load game menu is open.
/// </summary>
public class LoginAndVersionHandling : MonoBehaviour
{
	/// <summary>
	/// True while the load game menu is open (a saved game is being chosen or loaded); the login options stay hidden meanwhile.
	/// The menu sets it back to false when its load menu is closed.
	/// </summary>
	public bool loading = false;

	public UIPanel panel;

	private MainMenuController mainMenu;

	void Awake()
	{
		if (panel == null)
			panel = GetComponentInParent<UIPanel>();
	}

	void Start()
	{
		mainMenu = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
		ShowLoginOptions();
	}

	void Update()
	{
		if (mainMenu == null || mainMenu.loadPanel == null)
			return;

		// The load game menu opened: hide until it is closed again
		if (!loading && mainMenu.loadPanel.enabled)
		{
			loading = true;
			HideLoginOptions();
		}
		// It was closed by its toggle rather than its close button, and no game is being loaded (that disables the load button)
		else if (loading && !mainMenu.loadPanel.enabled && mainMenu.loadButton != null && mainMenu.loadButton.isEnabled)
		{
			loading = false;
			ShowLoginOptions();
		}
	}

	/// <summary>
	/// Shows the panel with its buttons enabled, unless the load game menu is in use.
	/// </summary>
	public void ShowLoginOptions()
	{
		if (!loading && panel != null)
			NGUIHacks.SetEnabledStateOnPanelAndButtons(panel, true);
	}

	void HideLoginOptions()
	{
		if (panel != null)
			NGUIHacks.SetEnabledStateOnPanelAndButtons(panel, false);
	}
}
