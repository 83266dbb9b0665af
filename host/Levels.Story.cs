// The builders of the story levels (Lindisfarne, Village) levels: the player, the ground, the
// mouse controller, the in-game GUI, a character, trigger boxes, coins and hammers, as the scenes
// hold them; and the exploration parts of the HUD (context menu, quest bar).
using UnityEngine;

public static partial class Levels
{
	static void Lindisfarne()
	{
		Common();
		StoryScene();

		Agent monk = Character("FatMonk", TemplateID.Sigrid);
		((GameConversationAgent)monk).inspectionID = InspectionID.FATMONK;
		((GameConversationAgent)monk).isAnachronistic = false;
		monk.scene = Scene.Lindisfarne;
		// Its timeline places it where it stands when the level has loaded.
		monk.AddState("s__LindisfarneLoad");
		((TimelineInitComponent)monk.GetState("s__LindisfarneLoad").actions[0]).position = new Vector3(4f, 0f, 4f);
		// Its conversation: the localized script of that name.
		monk.conversationScript = new TextAsset() { name = "FatMonk" };

		GameObject coins = new GameObject("Coins Lindisfarne");
		Coin(coins, "Coin_Lindisfarne_1", new Vector3(-3f, 0f, 2f));
		Coin(coins, "Coin_Lindisfarne_2", new Vector3(-5f, 0f, 2f));
		GameObject hammers = new GameObject("Hammers Lindisfarne");
		Hammer(hammers, "Hammer_Lindisfarne_1", new Vector3(3f, 0f, -3f));
		Hammer(hammers, "Hammer_Lindisfarne_2", new Vector3(5f, 0f, -3f));
		Hammer(hammers, "Hammer_Lindisfarne_3", new Vector3(7f, 0f, -3f));

		// Walking into the gate tells the story the player has reached it (once).
		TriggerBox gate = Box<TriggerBox>("Gate", new Vector3(0f, 0f, 8f), new Vector3(4f, 2f, 1f));
		gate.triggerType = AREA_TRIGGER_TYPE.ENTER;
		gate.state = "ReachedGate";

		// The monastery bell rings when clicked.
		TriggerBox bell = Box<TriggerBox>("Bell", new Vector3(6f, 0f, 2f), new Vector3(1f, 2f, 1f));
		bell.triggerType = AREA_TRIGGER_TYPE.CLICK;
		bell.state = "RangBell";

		// A cross that can be looked at, picked up and exposed as out of its time.
		InteractionPickupTriggerBox cross = Box<InteractionPickupTriggerBox>("Cross", new Vector3(-4f, 0f, -4f), new Vector3(1f, 1f, 1f));
		cross.triggerType = AREA_TRIGGER_TYPE.CLICK;
		cross.state = "PickedUpCross";
		cross.interactionType = InteractionType.LookAndPickup;
		cross.inspectionID = InspectionID.MONKS;
		cross.isAnachronistic = true;
		cross.chronoSuccessVariable = "CrossExposed";
		cross.chronoSuccessValue = 1;
		cross.gameObject.layer = 11;

		// A rope and a hook lying about, to be picked up.
		Item("Rope", new Vector3(-6f, 0f, 4f));
		Item("Hook", new Vector3(-8f, 0f, 4f));
	}

	static void Village()
	{
		Common();
		StoryScene();

		// Sigrid, by the well, and her conversation (conditions, variables, goto and once).
		Agent sigrid = Character("Sigrid", TemplateID.Sigrid);
		sigrid.scene = Scene.Village;
		sigrid.AddState("s__VillageLoad");
		((TimelineInitComponent)sigrid.GetState("s__VillageLoad").actions[0]).position = new Vector3(-4f, 0f, 6f);
		sigrid.conversationScript = new TextAsset() { name = "Sigrid_Conversation" };
		sigrid.startConversationState = "SigridTalk";
		sigrid.stopConversationState = "SigridDone";

		Coin(new GameObject("Coins Village"), "Coin_Village_1", new Vector3(-3f, 0f, 2f));
		GameObject hammers = new GameObject("Hammers Village");
		Hammer(hammers, "Hammer_Village_1", new Vector3(3f, 0f, -3f));

		// The chief's hammer, handed over by picking it up; gone once taken.
		InteractionPickupTriggerBox chiefsHammer = Box<InteractionPickupTriggerBox>("Hammer_Village_Chief", new Vector3(-4f, 0f, -4f), new Vector3(0.6f, 0.6f, 0.6f));
		chiefsHammer.transform.parent = hammers.transform;
		chiefsHammer.triggerType = AREA_TRIGGER_TYPE.CLICK;
		chiefsHammer.state = "PickedUpHammer";
		chiefsHammer.interactionType = InteractionType.LookAndPickup;
		chiefsHammer.gameObject.layer = 11;
		chiefsHammer.gameObject.AddComponent<HammerInitiator>();

		// The well tells the story the player came by, until the well has run dry.
		ListenerTriggerBox well = Box<ListenerTriggerBox>("Well", new Vector3(0f, 0f, 8f), new Vector3(4f, 2f, 1f));
		well.triggerType = AREA_TRIGGER_TYPE.ENTER;
		well.state = "AtWell";
		well.variable = "WellDry";
		well.oneShot = false;

		// The finish flag of the sneaking game.
		SneakingGameTriggerBox flag = Box<SneakingGameTriggerBox>("FinishFlag", new Vector3(8f, 0f, 0f), new Vector3(2f, 2f, 2f));
		flag.triggerType = AREA_TRIGGER_TYPE.PLAYER;
		flag.state = "SneakingFinished";

		// The door of the chief's hut.
		GameObject door = new GameObject("ToChiefsHut");
		door.transform.position = new Vector3(-8f, 1f, 0f);
		BoxCollider doorBox = door.AddComponent<BoxCollider>();
		doorBox.size = new Vector3(2f, 2f, 2f);
		doorBox.isTrigger = true;
		door.AddComponent<TriggerBoxTeleport>().scene = Scene.Village_ChiefsHut;
	}

	// What every story scene holds for exploring: the HUD, the in-game GUI, the mouse controller
	// with its cursors, the ground and the player; the camera looks down on the ground.
	static void StoryScene()
	{
		Transform rig = GameObject.Find("CameraController").transform;
		rig.position = new Vector3(0f, 12f, -12f);
		rig.rotation = Quaternion.Euler(45f, 0f, 0f);

		if (!SteamManager.Initialized)
			new GameObject("SteamManager").AddComponent<SteamManager>();
		new GameObject("HammerCoinTracker").AddComponent<HammerCoinTracker>();
		HUD();
		GameGUI gui = new GameObject("IngameGUI").AddComponent<GameGUI>();
		// A chrono success's effect: a (blank) particle prefab.
		gui.chronoParticles = Resources.Load<ParticleSystem>("ChronoParticles").gameObject;

		Cursors(new GameObject("MouseController").AddComponent<PHMouseController>());

		GameObject ground = new GameObject("Ground");
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(60f, 1f, 60f);
		ground.AddComponent<Surface>().surfaceType = SurfaceType.Grass;

		// A dirt path across the ground: its own footsteps and dust.
		GameObject path = new GameObject("Surface_Dirt");
		path.transform.position = new Vector3(0f, 0f, 4f);
		path.layer = 2;
		BoxCollider pathBox = path.AddComponent<BoxCollider>();
		pathBox.size = new Vector3(60f, 0.5f, 2f);
		pathBox.isTrigger = true;
		path.AddComponent<Surface>().surfaceType = SurfaceType.Dirt;

		// A patch of sand by the shore.
		GameObject sand = new GameObject("Surface_Sand");
		sand.transform.position = new Vector3(-10f, 0f, -8f);
		sand.layer = 2;
		BoxCollider sandBox = sand.AddComponent<BoxCollider>();
		sandBox.size = new Vector3(4f, 0.5f, 4f);
		sandBox.isTrigger = true;
		sand.AddComponent<Surface>().surfaceType = SurfaceType.Sand;

		if (Player.get == null)
		{
			GameObject player = new GameObject("Player");
			GamePlayer gamePlayer = player.AddComponent<GamePlayer>();
			gamePlayer._templateID = TemplateID.Player;
			gamePlayer.name = "Player";
			gamePlayer.enableSurfaceSpecificFootsteps = true;
		}

		// The chrono goggles are ready as soon as the player puts them on.
		Agent director = new GameObject("Director").AddComponent<Agent>();
		foreach (string signal in new[] { "s_Chrono_Active", "s_Chrono_Active_Adult" })
		{
			SendSignalActionComponent ready = director.gameObject.AddComponent<SendSignalActionComponent>();
			ready.signal = "Chrono_Ready";
			OnSignal(director, signal, ready);
		}
	}

	// The mouse controller's cursors, each a child with its (blank) cursor texture.
	static void Cursors(MouseController mouse)
	{
		mouse.normalCursor = Cursor(mouse.gameObject, "CursorNormal");
		mouse.talkCursor = Cursor(mouse.gameObject, "CursorTalk");
		mouse.walkCursor = Cursor(mouse.gameObject, "CursorWalk");
		mouse.unavailableCursor = Cursor(mouse.gameObject, "CursorUnavailable");
		mouse.loadingCursor = Cursor(mouse.gameObject, "CursorLoading");
	}

	static BRASANOMouseCursor Cursor(GameObject owner, string name)
	{
		BRASANOMouseCursor cursor = Child(owner, name).AddComponent<BRASANOMouseCursor>();
		cursor.cursor = new Texture2D(32, 32) { name = name };
		return cursor;
	}

	static Agent Character(string name, TemplateID template)
	{
		GameObject go = new GameObject(name);
		GameConversationAgent agent = go.AddComponent<GameConversationAgent>();
		agent._templateID = template;
		agent.name = name;
		return agent;
	}

	static T Box<T>(string name, Vector3 position, Vector3 size) where T : TriggerBox
	{
		GameObject go = new GameObject(name);
		go.transform.position = position + Vector3.up * size.y / 2f;
		go.AddComponent<BoxCollider>().size = size;
		return go.AddComponent<T>();
	}

	static void Item(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.layer = 11;
		go.transform.position = position + Vector3.up * 0.25f;
		go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		go.AddComponent<InventorySceneItem>();
	}

	static void Coin(GameObject group, string name, Vector3 position)
	{
		CoinTriggerBox coin = Box<CoinTriggerBox>(name, position, new Vector3(0.6f, 0.6f, 0.6f));
		coin.gameObject.layer = 11;
		coin.transform.parent = group.transform;
	}

	static void Hammer(GameObject group, string name, Vector3 position)
	{
		HammerTriggerBox hammer = Box<HammerTriggerBox>(name, position, new Vector3(0.6f, 0.6f, 0.6f));
		hammer.gameObject.layer = 11;
		hammer.transform.parent = group.transform;
	}

	// The HUD parts exploring shows: the context menu (grab, talk, chrono, look) and the quest bar
	// (the stats, the achievement toast and the inventory are the interface's).
	static partial void ExplorationHUD(GameObject hud)
	{
		GameObject menu = Widget(hud, "ContextMenuPanel");
		menu.AddComponent<UIPanel>();
		ContextMenuButton(menu, "BtnGrab", "ContextMenu_Grab");
		ContextMenuButton(menu, "BtnTalk", "ContextMenu_Talk");
		ContextMenuButton(menu, "BtnAnachronism", "ContextMenu_Chrono");
		ContextMenuButton(menu, "BtnLookAt", "ContextMenu_Look");
		menu.AddComponent<ContextMenuPanelController>();

		GameObject quest = Widget(hud, "QuestbarPanel");
		quest.AddComponent<QuestbarPanelController>();
		Widget(quest, "QuestLabel").AddComponent<UILabel>();
		quest.AddComponent<TweenScale>().enabled = false;
	}

	static GameObject Widget(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.layer = parent.layer;
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static void ContextMenuButton(GameObject menu, string name, string textKey)
	{
		GameObject button = Widget(menu, name);
		button.AddComponent<BoxCollider>();
		button.AddComponent<UIButton>();
		Widget(button, "Label").AddComponent<UILabel>().text = Local.STR[textKey];
	}
}
