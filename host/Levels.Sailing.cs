// The builders of the sailing game (J34) and the sailing prototype (J35) levels.
using UnityEngine;

public static partial class Levels
{
	// The sailing game: the ship, the three routes (their start, food pickups and end), the
	// clickable sea (layer 21), the land (layer 22), the game's controller and the HUD's facade.
	static void SailingMiniGame()
	{
		// Common must run first because it creates the "CameraController" rig found below. HUD
		// must come before the ship, because the ship's setup looks up the SailingGUI objects that
		// SailingHUD adds to the HUD.
		Common();
		GameObject hud = HUD();
		// The camera looks down on the ship from behind (SailingCameraBehavior keeps it there).
		GameObject.Find("CameraController").transform.rotation = Quaternion.Euler(60f, 0f, 0f);

		// At the origin, which is the Start of the first route, SeelandJutland.
		GameObject ship = new GameObject("ShipController");
		ship.transform.position = new Vector3(0f, 0f, 0f);
		// Direction 2 is the z axis, so the capsule lies along the ship's forward axis: 2 units
		// long and 1 unit wide.
		CapsuleCollider hull = ship.AddComponent<CapsuleCollider>();
		hull.radius = 0.5f;
		hull.height = 2f;
		hull.direction = 2;
		// Without gravity the ship stays at sea level, and freezeRotation keeps collisions with
		// land from spinning it.
		Rigidbody body = ship.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.freezeRotation = true;
		new GameObject("ShipModel").transform.parent = ship.transform;
		new GameObject("ShipModelMirrored").transform.parent = ship.transform;
		GameObject wake = new GameObject("WakeFoam");
		wake.transform.parent = ship.transform;
		wake.AddComponent<ParticleSystem>();
		SailingGameShipController shipController = ship.AddComponent<SailingGameShipController>();
		// The clips are blank and carry only a name and a length.
		shipController.SailingClip = new[] { new AudioClip { name = "Sailing1", length = 4f }, new AudioClip { name = "Sailing2", length = 4f } };
		shipController.BackgroundSoundClip = new AudioClip { name = "BoatBackground", length = 30f };
		shipController.HitLandClip = new AudioClip { name = "HitLand", length = 1f };
		shipController.PickedUpFoodClip = new AudioClip { name = "PickedUpFood", length = 1f };
		// This path must match the names SailingHUD gives its children. If one is renamed, Find
		// returns null and the next line throws.
		Transform modal = hud.transform.Find("SailingGUI/SailingModal");
		shipController.DisableIfObjectIsActiveList = new[] { modal.Find("Message").gameObject, modal.Find("Maps").gameObject };

		// Each route: the ship's start, two food pickups on the way, the destination's "End".
		GameObject routes = new GameObject("SailingRoutes");
		// Array order is the route index the game controller sees. Each route runs 32 units from
		// its start.
		GameObject[] sailingRoutes = new[]
		{
			SailingRoute(routes, "SeelandJutland", Vector3.zero, Vector3.forward),
			SailingRoute(routes, "JutlandEngland", new Vector3(100f, 0f, 0f), Vector3.right),
			SailingRoute(routes, "EnglandSeeland", new Vector3(0f, 0f, 100f), Vector3.back),
		};
		// Each land box sits beside its own route. Jutland's box spans x 3 to 9 and z 9 to 19,
		// while SeelandJutland runs along x 0 from z 0 to 32.
		SailingLand("Jutland", new Vector3(6f, 0f, 14f), new Vector3(6f, 2f, 10f));
		SailingLand("England", new Vector3(106f, 0f, 6f), new Vector3(10f, 2f, 6f));
		SailingLand("Seeland", new Vector3(-6f, 0f, 86f), new Vector3(6f, 2f, 10f));

		// Scale 400 times a 1 by 0.01 by 1 box gives a flat collider from -200 to 200 on x and z.
		// Every route point, the farthest at x 132, lies on it.
		GameObject sea = new GameObject("Sea");
		sea.layer = 21;
		sea.transform.localScale = new Vector3(400f, 1f, 400f);
		sea.AddComponent<BoxCollider>().size = new Vector3(1f, 0.01f, 1f);
		sea.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse")) { name = "Sea" };
		sea.AddComponent<SailingGameSea>().OffsetSpeed = 0.01f;

		// Routes are inactive here. The pickup prefab comes from Resources at this path.
		SailingGameController game = new GameObject("SailingGameController").AddComponent<SailingGameController>();
		game.SailingRoutes = sailingRoutes;
		game.foodPickupPrefab = (GameObject)Resources.Load("SailingGame/FoodPickup");

		new GameObject("SailingGameGUIControllerFacade").AddComponent<SailingGameGUIControllerFacade>();

		// Proceeding from a route's end sails on to its destination's level.
		Agent director = new GameObject("Director").AddComponent<Agent>();
		// One agent holds all three states, each named after the signal that loads its level.
		LoadLevelOn(director, "s_Load_DannevirkeFromSailing", "Dannevirke");
		LoadLevelOn(director, "s_Load_EnglishBeachFromSailing", "English_Beach");
		LoadLevelOn(director, "s_Load_VillageWinterFromSailing", "VillageWinter");
	}

	// A route, inactive until the game starts it: from its start along a heading.
	static GameObject SailingRoute(GameObject routes, string name, Vector3 start, Vector3 heading)
	{
		// The route's children are added before it is made inactive, so all of them start inactive
		// in the hierarchy.
		GameObject route = new GameObject(name);
		route.transform.parent = routes.transform;
		Transform startPoint = new GameObject("Start").transform;
		startPoint.parent = route.transform;
		startPoint.position = start;
		// Start faces along the heading, so a ship placed there points down the route.
		startPoint.rotation = Quaternion.LookRotation(heading);
		// Pickups are empty objects, of which only the position is set. For JutlandEngland they
		// land at (108,0,0) and (120,0,0).
		foreach (float distance in new[] { 8f, 20f })
		{
			GameObject food = new GameObject("FoodPickup");
			food.transform.parent = route.transform;
			food.transform.position = start + heading * distance;
		}
		GameObject end = new GameObject("End");
		end.transform.parent = route.transform;
		// For EnglandSeeland, which starts at (0,0,100) heading back, the end is at (0,0,68).
		end.transform.position = start + heading * 32f;
		// As a trigger the end reports the ship passing rather than stopping it. Once rotated, its
		// 8-unit width lies across the course.
		end.AddComponent<BoxCollider>().size = new Vector3(8f, 2f, 2f);
		end.GetComponent<BoxCollider>().isTrigger = true;
		end.transform.rotation = Quaternion.LookRotation(heading);
		route.SetActive(false);
		return route;
	}

	/// <summary>
	/// Land has a collider on layer 22 and no renderer. At y 0 its 2-unit-high box spans y -1 to 1.
	/// </summary>
	static void SailingLand(string name, Vector3 position, Vector3 size)
	{
		GameObject land = new GameObject(name);
		land.layer = 22;
		land.transform.position = position;
		land.AddComponent<BoxCollider>().size = size;
	}

	// The sailing prototype: its config (even odds of a storm each second), three maps (start,
	// pickups, land, destination), the game logic, input, storms, the ocean and the ship; the HUD's
	// facade with its partner.
	static void SailingPrototype()
	{
		// HUD here also gets SailingHUD, whose builder has no level check.
		Common();
		HUD();
		// A single placeholder route holding only a Start. The same object fills all three slots
		// of the array.
		GameObject route = new GameObject("Route");
		new GameObject("Start").transform.parent = route.transform;
		route.SetActive(false);
		new GameObject("SailingGameController").AddComponent<SailingGameController>().SailingRoutes = new[] { route, route, route };
		new GameObject("SailingGameGUIControllerFacade").AddComponent<SailingGameGUIControllerFacade>();
		// Each min/max pair below is set with min no greater than max: spawn distance 2 to 6,
		// speed variance 0.5 to 1.5, wind 5 to 10.
		Config config = new GameObject("Config").AddComponent<Config>();
		config.shipMovementSpeed = 3f;
		config.shipMovementAcceleration = 3f;
		config.shipRotationAcceleration = 1.5f;
		config.cameraDistance = 21;
		config.cameraZenith = 0.5236f;
		config.cameraAzimuth = Mathf.PI;
		config.speedModiferBoost = 0.5f;
		config.speedModiferExpiration = 3f;
		config.timeModiferSlowdown = 0.5f;
		config.timeModiferExpiration = 3f;
		config.minTimeBeforeChangeInWinDirection = 5f;
		config.chanceOfNewStormPrSecond = 0.5f;
		config.stormDistanceToShipAtSpawnMin = 2f;
		config.stormDistanceToShipAtSpawnMax = 6f;
		config.stormSpeedVarianceMin = 0.5f;
		config.stormSpeedVarianceMax = 1.5f;
		config.windSpeedMin = 5f;
		config.windSpeedMax = 10f;
		// Map origins match the route starts of the sailing game.
		config.seelandToJutland = SailingMap("SeelandToJutland", Vector3.zero);
		config.jutlandToEngland = SailingMap("JutlandToEngland", new Vector3(100f, 0f, 0f));
		config.englandToSeeland = SailingMap("EnglandToSeeland", new Vector3(0f, 0f, 100f));
		new GameObject("GameLogic").AddComponent<GameLogic>();
		new GameObject("IO").AddComponent<IO>();
		new GameObject("StormController").AddComponent<StormController>().stormPrototype = (GameObject)Resources.Load("Sail/Thunderstorm");
		// Here the sea is on layer 4, while the maps' Land props use layer 21.
		GameObject sea = new GameObject("Sea");
		sea.layer = 4;
		sea.transform.localScale = new Vector3(400f, 1f, 400f);
		sea.AddComponent<BoxCollider>().size = new Vector3(1f, 0.01f, 1f);
		sea.AddComponent<MeshRenderer>();
		OceanShaderController ocean = sea.AddComponent<OceanShaderController>();
		ocean.objectSpaceVertexDistance = 1f;
		ocean.frequencyB = 1f;
		ocean.amplitudeB = 0.1f;
		new GameObject("Dummy");
		// Capsule keeps its default size here, and rotation is not frozen as it is in the sailing
		// game.
		GameObject ship = new GameObject("ShipController");
		ship.AddComponent<CapsuleCollider>().direction = 2;
		ship.AddComponent<Rigidbody>().useGravity = false;
		GameObject model = new GameObject("ShipModel");
		model.transform.parent = ship.transform;
		GameObject wake = new GameObject("Wake");
		wake.transform.parent = ship.transform;
		wake.AddComponent<ParticleSystem>();
		wake.AddComponent<ShipWakeController>();
		// The controller gets the model child as its ship and the sea object as its ocean.
		ShipController controller = ship.AddComponent<ShipController>();
		controller.ship = model;
		controller.ocean = sea;
		new GameObject("SailingMiniGameController").AddComponent<SailingMiniGameController>();
	}

	/// <summary>
	/// Props sit at offsets from the origin. For origin (100,0,0): SpeedPickup at (100,0,6),
	/// TimePickup at (100,0,12), Land at (108,0,10), Destination at (100,0,30).
	/// </summary>
	static GameObject SailingMap(string name, Vector3 origin)
	{
		GameObject map = new GameObject(name);
		SailingProp(map, "Start", PropController.Type.Start, origin, Vector3.zero, false, 0);
		SailingProp(map, "SpeedPickup", PropController.Type.SpeedPickup, origin + new Vector3(0f, 0f, 6f), Vector3.one * 2f, true, 0);
		SailingProp(map, "TimePickup", PropController.Type.TimePickup, origin + new Vector3(0f, 0f, 12f), Vector3.one * 2f, true, 0);
		SailingProp(map, "Land", PropController.Type.Land, origin + new Vector3(8f, 0f, 10f), new Vector3(6f, 2f, 8f), false, 21);
		SailingProp(map, "Destination", PropController.Type.Destination, origin + new Vector3(0f, 0f, 30f), new Vector3(8f, 2f, 2f), true, 0);
		map.SetActive(false);
		return map;
	}

	static void SailingProp(GameObject map, string name, PropController.Type type, Vector3 position, Vector3 size, bool trigger, int layer)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		go.transform.parent = map.transform;
		go.transform.position = position;
		// Only Start passes a zero size, so it gets neither a collider nor a renderer.
		if (size != Vector3.zero)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			go.AddComponent<MeshRenderer>();
		}
		go.AddComponent<PropController>().type = type;
	}

	// The sailing HUD: the time and bread panel with its map button, and the route modal with
	// its maps and its message (intro: start; outro: retry, proceed and the time; failure: retry).
	static partial void SailingHUD(GameObject hud)
	{
		// No level check: every HUD built by HUD() carries this GUI.
		GameObject gui = Child(hud, "SailingGUI");
		// NGUI's pixel units at the UI root's scale (2 / screen height).
		gui.transform.localScale = Vector3.one * (2f / 720f);
		GameObject panel = Child(Child(gui, "TimerAnchor"), "Panel");
		panel.AddComponent<UIPanel>();
		Child(panel, "Label").AddComponent<UILabel>();
		GameObject mapButton = Child(panel, "BtnMap");
		mapButton.AddComponent<BoxCollider>();
		// The button's normal sprite is the same sprite the UISprite shows.
		mapButton.AddComponent<UISprite>().spriteName = "MapButton";
		mapButton.AddComponent<UIImageButton>().normalSprite = "MapButton";
		UISprite bread = Child(panel, "Bread").AddComponent<UISprite>();
		bread.spriteName = "Bread";
		// What the modifiers picked up in the sailing prototype do, and for how long.
		Child(panel, "Modifiers").AddComponent<UILabel>();
		Child(panel, "ModifiersExpiration").AddComponent<UILabel>();

		GameObject modal = Child(gui, "SailingModal");
		UIPanel modalPanel = modal.AddComponent<UIPanel>();
		// Alpha 0 and a disabled panel keep the modal hidden until something shows it.
		modalPanel.alpha = 0f;
		modalPanel.enabled = false;
		GameObject maps = Child(modal, "Maps");
		GameObject close = Child(maps, "CloseButton");
		close.AddComponent<BoxCollider>();
		close.AddComponent<UISprite>().spriteName = "Close";
		close.AddComponent<UIImageButton>().normalSprite = "Close";
		// These sprite names match the names the prototype gives its maps. Each map starts
		// inactive.
		foreach (string map in new[] { "SeelandToJutland", "JutlandToEngland", "EnglandToSeeland" })
		{
			GameObject m = Child(maps, map);
			m.AddComponent<UISprite>().spriteName = map;
			m.SetActive(false);
		}
		GameObject message = Child(modal, "Message");
		Child(message, "Label").AddComponent<UILabel>();
		// BtnRetry exists under both ButtonConfigA and Failure, so telling the two apart takes the
		// parent's name.
		GameObject configA = Child(message, "ButtonConfigA");
		Button(configA, "BtnRetry", string.Empty);
		Button(configA, "BtnProceed", string.Empty);
		// TimeSpentLabel goes on the same object as the label.
		Child(configA, "TimeSpent").AddComponent<UILabel>().gameObject.AddComponent<TimeSpentLabel>();
		Button(Child(message, "ButtonConfigB"), "BtnStart", string.Empty);
		Button(Child(message, "Failure"), "BtnRetry", string.Empty);
		// The modal controller is added after all of the modal's children exist.
		modal.AddComponent<SailingGameModalController>();

		// The bread sprite created above is handed to the GUI controller, which is added last.
		gui.AddComponent<SailingGameGUIController>().bread = bread;
	}
}
