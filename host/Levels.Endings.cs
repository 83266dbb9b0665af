// The builders of the endings and credits (J33) levels, and the interface's part of the HUD (J29-J31):
// the modals, the stats and inventory panels, the options wheel and its panels, the help panel, the
// achievement toast and the intro title, with the child names and inspector values their
// controllers look up.
using System.Linq;
using UnityEngine;

public static partial class Levels
{
	// The chapter endings (Ending_Chapter_1..4) and the final endings (Ending_Aesir, Ending_Christianity):
	// an NGUI panel with the labels the ending fills, a continue button (chapters) and an exit button.
	static void Ending()
	{
		Common();
		new GameObject("IngameGUI").AddComponent<GameGUI>();
		GameObject root = new GameObject("EndingGUI");
		// The UI camera's culling mask below is 1 << 8, so it draws only layer 8; Child copies its
		// parent's layer, so every widget built under this root lands on that layer too.
		root.layer = 8;
		root.AddComponent<UIRoot>();
		GameObject cam = Child(root, "UICamera");
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.cullingMask = 1 << 8;
		cam.AddComponent<UICamera>();
		GameObject panel = Child(root, "Panel");
		panel.AddComponent<UIPanel>();
		// Only levels whose name starts with Ending_Chapter get the chapter labels and the
		// continue button; every other level, the final endings included, takes the else branch.
		bool chapter = Application.loadedLevelName.StartsWith("Ending_Chapter");
		UISprite aesir = Sprite(panel, "ReligionAesir", "Religion_Aesir");
		UISprite christianity = Sprite(panel, "ReligionChristianity", "Religion_Christianity");
		// These six labels and the two religion sprites go to whichever SetLabels component the
		// branch below adds, so both kinds of ending share one layout.
		UILabel pointsHeader = Label(panel, "PointsHeader", string.Empty);
		UILabel pointsValue = Label(panel, "PointsValue", string.Empty);
		UILabel coinsValue = Label(panel, "CoinsValue", string.Empty);
		UILabel trophiesValue = Label(panel, "TrophiesValue", string.Empty);
		UILabel hammersValue = Label(panel, "HammersValue", string.Empty);
		UILabel religionValue = Label(panel, "ReligionValue", string.Empty);
		if (chapter)
		{
			ChapterEndingSetLabels labels = panel.AddComponent<ChapterEndingSetLabels>();
			labels.religionAesir = aesir;
			labels.religionChristianity = christianity;
			labels.pointsHeader = pointsHeader;
			labels.pointsValue = pointsValue;
			labels.coinsValue = coinsValue;
			labels.trophiesValue = trophiesValue;
			labels.hammersValue = hammersValue;
			labels.religionValue = religionValue;
			labels.endingHeader = Label(panel, "EndingHeader", string.Empty);
			labels.endingText = Label(panel, "EndingText", string.Empty);
			// Each of these four signal names must equal one that the loop below registers on the
			// director.
			ChapterEndingContinueButton next = Button(panel, "ContinueButton", "Continue").gameObject.AddComponent<ChapterEndingContinueButton>();
			next.endChapterOneSignal = "s_Load_Village";
			next.endChapterTwoSignal = "s_Load_VillageNight";
			next.endChapterThreeSignal = "s_Load_Prison_Break";
			next.endChapterFourSignal = "s_Load_Dannevirke";
			// Each signal loads the level the next chapter starts in.
			Agent director = new GameObject("Director").AddComponent<Agent>();
			// Each signal is built as s_Load_ plus the level name, so Prison_Break gives
			// s_Load_Prison_Break, the endChapterThreeSignal above; this list and those four
			// fields must stay in step.
			foreach (string level in new[] { "Village", "VillageNight", "Prison_Break", "Dannevirke" })
				LoadLevelOn(director, "s_Load_" + level, level);
		}
		else
		{
			EndingSetLabels labels = panel.AddComponent<EndingSetLabels>();
			labels.religionAesir = aesir;
			labels.religionChristianity = christianity;
			labels.pointsHeader = pointsHeader;
			labels.pointsValue = pointsValue;
			labels.coinsValue = coinsValue;
			labels.trophiesValue = trophiesValue;
			labels.hammersValue = hammersValue;
			labels.religionValue = religionValue;
		}
		// The exit button is added after the branch, so chapter and final endings both get it.
		Button(panel, "ExitButton", "Exit").gameObject.AddComponent<EndingExitButton>();
	}

	// The credits: the credits text scrolling over a background, back to the menu on a click or key.
	static void Credits()
	{
		Common();
		CreditsScreen credits = new GameObject("Credits").AddComponent<CreditsScreen>();
		// Resources.Load returns null when nothing is at Interface/Credits, and the as cast gives
		// null for an asset that is not a TextAsset; either way credits.credits ends up null.
		credits.credits = Resources.Load("Interface/Credits", typeof(TextAsset)) as TextAsset;
		// A blank 1024 by 768 texture, identified only by its name.
		credits.background = new Texture2D(1024, 768) { name = "CreditsBackground" };
	}

	static partial void InterfaceHUD(GameObject hud)
	{
		// The anchor points panels move between.
		GameObject metrics = Child(hud, "HUDMetrics");
		// The anchors sit at fixed offsets from HUDMetrics: 320 right of centre, 320 left of
		// centre and 300 up.
		Child(metrics, "RightCenter").transform.localPosition = new Vector3(320f, 0f, 0f);
		Child(metrics, "LeftCenter").transform.localPosition = new Vector3(-320f, 0f, 0f);
		Child(metrics, "TopCenter").transform.localPosition = new Vector3(0f, 300f, 0f);

		// The panels shown while playing, hidden while _HideGUI is set.
		GameObject ingamePanels = Child(hud, "IngamePanels");
		ingamePanels.AddComponent<UIPanel>();
		ingamePanels.AddComponent<HideGUIDoingCutscenes>();
		// Stats and inventory sit under IngamePanels, so they share its UIPanel and its
		// HideGUIDoingCutscenes.
		StatsPanel(ingamePanels);
		InventoryPanel(ingamePanels);
		GameObject wheel = Child(ingamePanels, "OptionsWheel");
		// The wheel needs a BoxCollider to receive clicks; the same object is handed to
		// OptionsPanel, so its OptionsPanelController can reach it.
		wheel.AddComponent<BoxCollider>();
		wheel.AddComponent<UISprite>().spriteName = "OptionsWheel";
		wheel.AddComponent<OptionsWheelController>();

		// Options and help are children of hud, not of IngamePanels, so they sit outside the
		// hierarchy that HideGUIDoingCutscenes is on.
		OptionsPanel(hud, wheel);
		HelpPanel(hud);

		// The achievement toast.
		GameObject achievement = Child(hud, "AchievementsPanel");
		// The toast's panel starts disabled; its three widgets are handed to the controller as
		// fields.
		achievement.AddComponent<UIPanel>().enabled = false;
		AchievementsPanelController toast = achievement.AddComponent<AchievementsPanelController>();
		toast.headline = Label(achievement, "Headline", string.Empty);
		toast.description = Label(achievement, "Description", string.Empty);
		toast.symbol = Sprite(achievement, "Symbol", string.Empty);

		// The intro title of Lindisfarne, faded in on s_Intro_Part1.
		GameObject intro = Child(hud, "PanelIntroTitel");
		// The title starts fully transparent, and its fade from 0 to 1 over 1.5 seconds starts
		// disabled; OverlayEffectsController receives both the object and the tween.
		intro.AddComponent<UIPanel>().alpha = 0f;
		TweenAlpha introTween = intro.AddComponent<TweenAlpha>();
		introTween.from = 0f;
		introTween.to = 1f;
		introTween.duration = 1.5f;
		introTween.enabled = false;
		Label(intro, "Title", "The Plague");
		OverlayEffectsController overlays = Child(hud, "OverlayEffects").AddComponent<OverlayEffectsController>();
		overlays.introTitel = intro;
		overlays.introAlphaTween = introTween;
		// The title object starts inactive; the controller keeps its reference either way.
		intro.SetActive(false);

		// The modals, moved in and out together.
		GameObject modalParent = Child(hud, "ModalParent");
		// Every modal below is a child of ModalParent, so this one tween slides them all together
		// from 60 up to rest in 0.2 seconds; it stays disabled until played.
		TweenPosition slide = modalParent.AddComponent<TweenPosition>();
		slide.from = new Vector3(0f, 60f, 0f);
		slide.to = Vector3.zero;
		slide.duration = 0.2f;
		slide.enabled = false;
		NotificationModal(modalParent);
		NotificationModalTwo(modalParent);
		LookAtModal(modalParent);
		ReligionModals(modalParent);
		FightSkillsModals(modalParent);
		// The info popup is built under hud, outside ModalParent, so the slide does not move it;
		// it is built before CharacterSheet because the sheet's controller takes it.
		CharacterSheetInfoPopup info = InfoPopup(hud);
		CharacterSheet(modalParent, info);

	}

	static void StatsPanel(GameObject parent)
	{
		GameObject stats = Child(parent, "StatsPanel");
		stats.AddComponent<StatsPanelController>();
		Label(stats, "ScoreLabel", "0");
		GameObject bar = Child(stats, "PowersBarPanel");
		// NGUI reads clipRange as centre x, centre y, width and height, so the bar is clipped to a
		// 40 by 1 area around the panel's centre.
		bar.AddComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 40f, 1f);
		Sprite(bar, "PowersBar", "PowersBar");
		GameObject light = Child(stats, "ItemIconLight");
		// The light moves from x -300 to x 300 and stays disabled until played.
		TweenPosition lightTween = light.AddComponent<TweenPosition>();
		lightTween.from = new Vector3(-300f, 0f, 0f);
		lightTween.to = new Vector3(300f, 0f, 0f);
		lightTween.enabled = false;
		GameObject hammer = Child(stats, "StatsThorsHammer_model");
		hammer.AddComponent<MeshRenderer>();
		hammer.AddComponent<LensFlare>();
		// A full turn about the vertical axis, left disabled until played.
		TweenRotation spin = hammer.AddComponent<TweenRotation>();
		spin.to = new Vector3(0f, 360f, 0f);
		spin.enabled = false;
	}

	static void InventoryPanel(GameObject parent)
	{
		GameObject inventory = Child(parent, "InventoryPanel");
		InventoryPanelController controller = inventory.AddComponent<InventoryPanelController>();
		Label(inventory, "CoinLabel", string.Empty);
		Child(inventory, "UICoinModel").AddComponent<MeshRenderer>();
		controller.characterSheetButton = ImageButton(inventory, "CharacterSheetButton", "Character_Sheet_Button");
		// ImageButton adds the BoxCollider; here it is resized to 80 by 80 with no depth.
		controller.characterSheetButton.GetComponent<BoxCollider>().size = new Vector3(80f, 80f, 0f);
		// Places the inventory 560 right, 300 down and 200 deep relative to its parent.
		inventory.transform.localPosition = new Vector3(560f, -300f, 200f);
	}

	static GameObject OptionsPanel(GameObject hud, GameObject wheel)
	{
		// Three panels make up the options: centre buttons with a confirm modal, a save and load
		// panel at x -420, and a trophy panel at x 420; the controllers are wired across them at
		// the end.
		GameObject options = Child(hud, "OptionsPanel");
		options.AddComponent<UIPanel>();

		GameObject center = Child(options, "CenterPanel");
		center.AddComponent<UIPanel>();
		Button(center, "BtnHelp", string.Empty);
		Button(center, "BtnLoadSave", string.Empty);
		// Mute and quality buttons carry one sprite per state as children: two for mute, three for
		// quality.
		GameObject mute = Button(center, "BtnMute", string.Empty).gameObject;
		Sprite(mute, "MuteOn", "Mute_On");
		Sprite(mute, "MuteOff", "Mute_Off");
		GameObject quality = Button(center, "BtnQuality", string.Empty).gameObject;
		Sprite(quality, "Low", "Quality_Low");
		Sprite(quality, "Medium", "Quality_Medium");
		Sprite(quality, "High", "Quality_High");
		Button(center, "BtnQuit", string.Empty);
		Button(center, "BtnTrophies", string.Empty);
		// The yes/no modal is nested in the centre panel and has its own UIPanel.
		GameObject modal = Child(center, "Modal");
		modal.AddComponent<UIPanel>();
		Label(modal, "Action", string.Empty);
		Button(modal, "BtnYes", string.Empty);
		Button(modal, "BtnNo", string.Empty);
		ImageButton(center, "CloseButton", "Character_Sheet_Close_Normal");
		CenterPanelController centerPanel = center.AddComponent<CenterPanelController>();

		GameObject left = Child(options, "LeftPanel");
		left.AddComponent<UIPanel>();
		left.transform.localPosition = new Vector3(-420f, 0f, 0f);
		Button(left, "BtnLoad", string.Empty);
		Button(left, "BtnSave", string.Empty);
		// The slots are named one-based: BtnSaveSlot1 to BtnSaveSlot3.
		for (int i = 1; i <= 3; i++)
		{
			UIButton slot = Button(left, "BtnSaveSlot" + i, string.Empty);
			slot.gameObject.AddComponent<UIButton>();
		}
		GameObject popup = Child(left, "Popup");
		UIPanel popupPanel = popup.AddComponent<UIPanel>();
		// The popup's panel starts disabled and is handed to LeftPanelController.
		popupPanel.enabled = false;
		Label(popup, "Action", string.Empty);
		Button(popup, "BtnYes", string.Empty);
		Button(popup, "BtnNo", string.Empty);
		left.AddComponent<LeftPanelController>().popupPanel = popupPanel;

		GameObject right = Child(options, "RightPanel");
		right.AddComponent<UIPanel>();
		right.transform.localPosition = new Vector3(420f, 0f, 0f);
		GameObject trophies = Child(right, "Trophies");
		UIPanel trophyPanel = trophies.AddComponent<UIPanel>();
		trophyPanel.enabled = false;
		// The header sits directly under RightPanel, outside Trophies.
		UILabel trophiesHeader = Label(right, "Header", string.Empty);
		UIGrid grid = Child(trophies, "Grid").AddComponent<UIGrid>();
		// Trophies are stacked vertically, 60 units per cell.
		grid.cellHeight = 60f;
		grid.arrangement = UIGrid.Arrangement.Vertical;
		RightPanelController rightPanel = right.AddComponent<RightPanelController>();
		rightPanel.trophyPanel = trophyPanel;
		rightPanel.headerLabel = trophiesHeader;
		rightPanel.trophiesGridParent = grid;
		// Resources.Load returns null if no asset is at Interface/Trophy.
		rightPanel.trophyPrefab = Resources.Load("Interface/Trophy") as GameObject;

		// The centre controller's trophyPanel field holds the RightPanelController, which links
		// the centre and right panels.
		centerPanel.trophyPanel = rightPanel;
		options.AddComponent<OptionsPanelController>().optionsWheel = wheel;
		return options;
	}

	static void HelpPanel(GameObject hud)
	{
		GameObject help = Child(hud, "HelpPanel");
		help.AddComponent<UIPanel>().enabled = false;
		help.AddComponent<HelpPanel>();
		// Six labels, a header and a text each for camera, chrono and weapons, looked up by these
		// names.
		foreach (string name in new[] { "CameraHeader", "CameraText", "ChronoHeader", "ChronoText", "WeaponsHeader", "WeaponsText" })
			Label(help, name, string.Empty);
		// The close button starts with its collider off, so it takes no clicks until something
		// turns the collider back on.
		ImageButton(help, "CloseButton", "Character_Sheet_Close_Normal").collider.enabled = false;
	}

	static GameObject NotificationModal(GameObject parent)
	{
		GameObject go = Child(parent, "NotificationModal");
		go.AddComponent<UIPanel>();
		NotificationModalController c = go.AddComponent<NotificationModalController>();
		c.header = Label(go, "Header", string.Empty);
		c.content = Label(go, "Content", string.Empty);
		c.okButton = Button(go, "OkButton", "OK");
		return go;
	}

	static void NotificationModalTwo(GameObject parent)
	{
		GameObject go = Child(parent, "NotificationModalTwo");
		go.AddComponent<UIPanel>();
		NotificationModalTwoController c = go.AddComponent<NotificationModalTwoController>();
		c.header = Label(go, "Header", string.Empty);
		c.content = Label(go, "Content", string.Empty);
		// Two buttons here: OkFirstButton labelled OK and OkSecondButton labelled Cancel.
		c.okFirstButton = Button(go, "OkFirstButton", "OK");
		c.okSecondButton = Button(go, "OkSecondButton", "Cancel");
	}

	static GameObject LookAtModal(GameObject parent)
	{
		GameObject go = Child(parent, "LookAtModal");
		go.AddComponent<UIPanel>();
		LookAtModalController c = go.AddComponent<LookAtModalController>();
		c.header = Label(go, "Header", string.Empty);
		c.content = Label(go, "Content", string.Empty);
		c.okButton = Button(go, "OkButton", "OK");
		c.objectPivot = Child(go, "ObjectPivot");
		// The pivot is scaled 100 times on every axis.
		c.objectPivot.transform.localScale = new Vector3(100f, 100f, 100f);
		return go;
	}

	static GameObject ReligionModals(GameObject parent)
	{
		GameObject go = Child(parent, "ReligionModal");
		go.AddComponent<UIPanel>();
		ReligionModalController c = go.AddComponent<ReligionModalController>();
		c.popupHeader = Label(go, "PopupHeader", string.Empty);
		c.power1Header = Label(go, "Power1Header", string.Empty);
		c.power1Text = Label(go, "Power1Text", string.Empty);
		c.power2Header = Label(go, "Power2Header", string.Empty);
		c.power2Text = Label(go, "Power2Text", string.Empty);
		c.power1Sprite = Sprite(go, "Power1Sprite", string.Empty);
		c.power2Sprite = Sprite(go, "Power2Sprite", string.Empty);
		c.god1Button = Button(go, "God1Button", string.Empty);
		c.god2Button = Button(go, "God2Button", string.Empty);

		// The confirmation is a sibling under the same parent, not a child of the modal, and its
		// panel starts disabled; the two controllers then hold references to each other.
		GameObject confirm = Child(parent, "ReligionModalConfirmation");
		confirm.AddComponent<UIPanel>().enabled = false;
		ReligionModalConfirmationController cc = confirm.AddComponent<ReligionModalConfirmationController>();
		cc.yesButton = Button(confirm, "YesButton", string.Empty);
		cc.noButton = Button(confirm, "NoButton", string.Empty);
		cc.headerLabel = Label(confirm, "Header", string.Empty);
		cc.icon = Sprite(confirm, "Icon", string.Empty);
		cc.religionModalController = c;
		c.confirmationModal = cc;
		return go;
	}

	static GameObject FightSkillsModals(GameObject parent)
	{
		GameObject go = Child(parent, "FightSkillsModal");
		go.AddComponent<UIPanel>();
		FightSkillsModalController c = go.AddComponent<FightSkillsModalController>();
		c.popupHeader = Label(go, "PopupHeader", string.Empty);
		c.skill1Header = Label(go, "Skill1Header", string.Empty);
		c.skill1Text = Label(go, "Skill1Text", string.Empty);
		c.skill2Header = Label(go, "Skill2Header", string.Empty);
		c.skill2Text = Label(go, "Skill2Text", string.Empty);
		c.skill1Sprite = Sprite(go, "Skill1Sprite", string.Empty);
		c.skill2Sprite = Sprite(go, "Skill2Sprite", string.Empty);
		c.skill1Button = Button(go, "Skill1Button", string.Empty);
		c.skill2Button = Button(go, "Skill2Button", string.Empty);

		// Same layout as the religion pair: a disabled sibling confirmation and a two-way link
		// between the two controllers.
		GameObject confirm = Child(parent, "FightSkillsModalConfirmation");
		confirm.AddComponent<UIPanel>().enabled = false;
		FightSkillsModalConfirmationController cc = confirm.AddComponent<FightSkillsModalConfirmationController>();
		cc.yesButton = Button(confirm, "YesButton", string.Empty);
		cc.noButton = Button(confirm, "NoButton", string.Empty);
		cc.headerLabel = Label(confirm, "Header", string.Empty);
		cc.icon = Sprite(confirm, "Icon", string.Empty);
		cc.fightSkillsModalController = c;
		c.confirmationModal = cc;
		return go;
	}

	static CharacterSheetInfoPopup InfoPopup(GameObject hud)
	{
		GameObject go = Child(hud, "CharacterSheetInfoPopup");
		go.AddComponent<UIPanel>().enabled = false;
		CharacterSheetInfoPopup popup = go.AddComponent<CharacterSheetInfoPopup>();
		popup.headerLabel = Label(go, "Header", string.Empty);
		popup.descriptionLabel = Label(go, "Description", string.Empty);
		popup.image = Sprite(go, "Image", string.Empty);
		// The background gets a collider that starts disabled.
		Child(go, "Background").AddComponent<BoxCollider>().enabled = false;
		return popup;
	}

	static GameObject CharacterSheet(GameObject parent, CharacterSheetInfoPopup info)
	{
		GameObject go = Child(parent, "CharacterSheet");
		go.AddComponent<UIPanel>();
		CharacterSheetModalController c = go.AddComponent<CharacterSheetModalController>();
		c.infoPopup = info;
		// The slots are named GodPower1 to 3, FightSkill1 to 3 and Inventory1 to 4; only the
		// inventory slots get a Count label.
		c.gpButtons = SlotButtons(go, "GodPower", 3, false);
		c.fsButtons = SlotButtons(go, "FightSkill", 3, false);
		c.inventoryButtons = SlotButtons(go, "Inventory", 4, true);
		// One texture per God name, in enum order and named God_ plus the name, so the array index
		// equals the name's position in the enum.
		c.godPowerImages = Textures("God_", System.Enum.GetNames(typeof(God)));
		// Skip(2) drops Quick and Heavy, so index 0 is Njord and a skill's value minus 2 is its
		// index; for example Tyr, value 3, gives index 1, Skill_Tyr.
		c.fightSkillImages = Textures("Skill_", System.Enum.GetNames(typeof(FightSkill)).Skip(2).ToArray());
		// Separate blank 64 by 64 textures, named for Sigrid's god, skill and gift icons.
		c.sigridTyrGodIcon = new Texture2D(64, 64) { name = "Sigrid_God_Tyr" };
		c.sigridFreyaGodIcon = new Texture2D(64, 64) { name = "Sigrid_God_Freya" };
		c.sigridAxeSkillIcon = new Texture2D(64, 64) { name = "Sigrid_Skill_Axe" };
		c.sigridHeavySkillIcon = new Texture2D(64, 64) { name = "Sigrid_Skill_Heavy" };
		c.sigridGiftIcon = new Texture2D(64, 64) { name = "Sigrid_Gift" };
		c.erik = Model(go, "Erik");
		c.erikAdult = Model(go, "ErikAdult");
		c.sigrid = Model(go, "Sigrid");
		Label(go, "CoinLabel", "0");
		// The coin object's renderer starts disabled.
		Child(go, "CoinObject").AddComponent<MeshRenderer>().enabled = false;
		c.closeBtn = ImageButton(go, "CloseButton", "Character_Sheet_Close_Normal");
		return go;
	}

	static UIButton[] SlotButtons(GameObject parent, string name, int count, bool withCount)
	{
		// One button per slot; a count of 0 gives an empty array.
		UIButton[] buttons = new UIButton[count];
		for (int i = 0; i < count; i++)
		{
			// Names start at 1: name GodPower with count 3 gives GodPower1, GodPower2 and
			// GodPower3.
			GameObject slot = Child(parent, name + (i + 1));
			slot.AddComponent<BoxCollider>();
			Sprite(slot, "Background", string.Empty);
			if (withCount)
				Label(slot, "Count", string.Empty);
			// The UIButton is added after the slot's children and stored at the zero-based index
			// i.
			buttons[i] = slot.AddComponent<UIButton>();
		}
		return buttons;
	}

	// The images in the order of their enum, from its first value shown.
	static Texture2D[] Textures(string prefix, string[] names)
	{
		// Blank 64 by 64 textures, one per name; an empty list gives an empty array.
		Texture2D[] textures = new Texture2D[names.Length];
		for (int i = 0; i < names.Length; i++)
			textures[i] = new Texture2D(64, 64) { name = prefix + names[i] };
		return textures;
	}

	static GameObject Model(GameObject parent, string name)
	{
		GameObject model = Child(parent, name);
		// Each model gets a Body child that carries a SkinnedMeshRenderer.
		Child(model, "Body").AddComponent<SkinnedMeshRenderer>();
		return model;
	}

	// NGUI building blocks: a child object, a label, a sprite, a button with its label, an image button.

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// Copying the parent's layer keeps the whole tree on the root's layer, which is the one
		// the ending's UI camera culls to.
		go.layer = parent.layer;
		go.transform.parent = parent.transform;
		return go;
	}

	static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Child(parent, name).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UISprite Sprite(GameObject parent, string name, string spriteName)
	{
		UISprite sprite = Child(parent, name).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	static UIButton Button(GameObject parent, string name, string text)
	{
		GameObject go = Child(parent, name);
		// The BoxCollider lets NGUI clicks reach the button; the background always uses the Button
		// sprite, and the label takes the given text.
		go.AddComponent<BoxCollider>();
		Sprite(go, "Background", "Button");
		Label(go, "Label", text);
		// UIButton is added after the children and returned so the caller can wire it.
		return go.AddComponent<UIButton>();
	}

	static UIImageButton ImageButton(GameObject parent, string name, string spriteName)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>();
		UIImageButton button = go.AddComponent<UIImageButton>();
		// The background sprite is the button's target, and all four states use the same sprite,
		// so its look does not change on hover, press or disable.
		button.target = Sprite(go, "Background", spriteName);
		button.normalSprite = spriteName;
		button.hoverSprite = spriteName;
		button.pressedSprite = spriteName;
		button.disabledSprite = spriteName;
		return button;
	}
}
