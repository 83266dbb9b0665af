// The HUD, as the scenes hold it: an NGUI root with the HUDController, its camera, and the panels
// of each part of the game, each built by the builder file of that part.
using UnityEngine;

public static partial class Levels
{
	public static GameObject HUD()
	{
		GameObject hud = new GameObject("HUD");
		hud.layer = 8;
		hud.AddComponent<UIRoot>();
		GameObject cam = new GameObject("UICamera");
		cam.layer = 8;
		cam.transform.parent = hud.transform;
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.cullingMask = 1 << 8;
		camera.depth = 10;
		cam.AddComponent<UICamera>();
		MenuHUD(hud);
		InterfaceHUD(hud);
		ExplorationHUD(hud);
		SailingHUD(hud);
		TradingHUD(hud);
		FightingHUD(hud);
		HUDController controller = hud.AddComponent<HUDController>();
		controller.characterSheetObject = Part<CharacterSheetModalController>(hud);
		controller.optionsPanelObject = Part<OptionsPanelController>(hud);
		controller.notificationObject = Part<NotificationModalController>(hud);
		controller.religionObject = Part<ReligionModalController>(hud);
		controller.fightSkillObject = Part<FightSkillsModalController>(hud);
		controller.lookAtObject = Part<LookAtModalController>(hud);
		return hud;
	}

	// The panel of the HUD that holds that controller.
	static GameObject Part<T>(GameObject hud) where T : Component
	{
		T[] parts = hud.GetComponentsInChildren<T>(true);
		return parts.Length > 0 ? parts[0].gameObject : null;
	}

	static partial void MenuHUD(GameObject hud);
	static partial void InterfaceHUD(GameObject hud);
	static partial void ExplorationHUD(GameObject hud);
	static partial void SailingHUD(GameObject hud);
	static partial void TradingHUD(GameObject hud);
	static partial void FightingHUD(GameObject hud);
}
