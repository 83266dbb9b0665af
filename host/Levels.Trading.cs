// The builders of the trading game (J36) levels.
using UnityEngine;

public static partial class Levels
{
	// The trading map: the cities on a plane before the camera, the trade routes with their path
	// animations (on "LineAnimationObject"), the ship's player and the trader, the mouse controller
	// and the game's controller.
	static void TradingMiniGame()
	{
		// The trading map has no story scene, so it builds only the common rig and the HUD,
		// keeping the HUD because the season timer label is looked up under it further down.
		Common();
		// HUD runs TradingHUD among its part builders, so the TradingGameGUI branch already exists
		// when the timer label is found.
		GameObject hud = HUD();

		// All four cities sit at z = 20 and differ only in x and y, so the map is one flat layer
		// in front of the camera rig.
		GameObject map = new GameObject("Map");
		TradingGameCity york = City(map, TradingGameCityId.York, TradingGameCityStatus.Station, new Vector3(-3f, 0f, 20f));
		TradingGameCity hedeby = City(map, TradingGameCityId.Hedeby, TradingGameCityStatus.Wealthy, new Vector3(3f, 2f, 20f));
		TradingGameCity kaupang = City(map, TradingGameCityId.Kaupang, TradingGameCityStatus.Outpost, new Vector3(1f, 5f, 20f));
		TradingGameCity paris = City(map, TradingGameCityId.Paris, TradingGameCityStatus.Prosperous, new Vector3(-2f, -4f, 20f));

		// A single Animation component holds every route's clip. Route adds each clip under its
		// route name, so route names must be distinct on this component. playAutomatically is off
		// so that no path plays when the level loads.
		GameObject line = new GameObject("LineAnimationObject");
		GameObject lineModel = new GameObject("Line");
		lineModel.transform.parent = line.transform;
		Animation path = lineModel.AddComponent<Animation>();
		path.playAutomatically = false;
		// Route takes distance and then clip seconds. For example, York_Hedeby has distance 4 and
		// a 3 second path. Only the A-to-B clip is set on a route.
		TradeRoute[] routes = {
			Route(path, "York_Hedeby", TradingGameCityId.York, TradingGameCityId.Hedeby, 4f, 3f),
			Route(path, "York_Kaupang", TradingGameCityId.York, TradingGameCityId.Kaupang, 5f, 4f),
			Route(path, "York_Paris", TradingGameCityId.York, TradingGameCityId.Paris, 3f, 2f),
			Route(path, "Hedeby_Kaupang", TradingGameCityId.Hedeby, TradingGameCityId.Kaupang, 2f, 2f),
			Route(path, "Paris_Hedeby", TradingGameCityId.Paris, TradingGameCityId.Hedeby, 5f, 4f),
		};

		TradingGamePlayer player = new GameObject("TradingGamePlayer").AddComponent<TradingGamePlayer>();
		player._templateID = TemplateID.Player;
		TradingGameConversationAgent trader = new GameObject("Trader").AddComponent<TradingGameConversationAgent>();
		trader.name = "Trader";
		trader.scene = Scene.Trading_Mini_Game;
		trader.conversationScript = new TextAsset { name = "TradingGame_Trader" };
		// His timeline turns him to face the camera (which looks along +z), as his conversation
		// leaves him, so his talk point is the same in every season.
		trader.AddState("s__Trading_Mini_GameLoad");
		// AddState gives the new state a TimelineInitComponent as its first action, which is why
		// this cast works here and in OnSignal.
		TimelineInitComponent facing = (TimelineInitComponent)trader.GetState("s__Trading_Mini_GameLoad").actions[0];
		// With both flags true, the timeline forces and snaps the trader to the angle below
		// instead of keeping his own facing.
		facing.forceRotation = facing.snapToRotation = true;
		facing.rotation = Mathf.PI;
		// The trader's rotation is set now from the same angle, before GetTalkPosition is called
		// for the player. This way the talk point is taken from the pose the timeline will give
		// him.
		trader.rotation = Quaternion.LookRotation(Utilities.RadToVector3(facing.rotation), Vector3.up);
		// Its timeline places the player where the trader is talked to, so the greeting starts at once.
		player.AddState("s__Trading_Mini_GameLoad");
		((TimelineInitComponent)player.GetState("s__Trading_Mini_GameLoad").actions[0]).position = trader.GetTalkPosition();

		// The shared Cursors helper gives the trading mouse controller the same five cursor
		// children as the story scenes.
		Cursors(new GameObject("MouseController").AddComponent<TradingGameMouseController>());

		TradingGameController controller = new GameObject("TradingGameController").AddComponent<TradingGameController>();
		// The array of cities and startingCityId must agree, because York is both listed here and
		// named as the start.
		controller.cities = new[] { york, hedeby, kaupang, paris };
		controller.tradeRoutes = routes;
		controller.startingCityId = TradingGameCityId.York;
		controller.seasonTime = 60f;
		// Transform.Find returns null if any name on this path is missing, and GetComponent would
		// then throw. The path must therefore follow the names TradingHUD gives its children.
		controller.timerLabel = hud.transform.Find("TradingGameGUI/CargoAnchor/Panel/TimerLabel").GetComponent<UILabel>();
		controller.player = player;
		controller.npc = trader;
		// Resources.Load returns null for a missing asset, so a missing ShipTrail or
		// LocationMarker fails on .gameObject here.
		controller.trailRendererPrefab = Resources.Load<TrailRenderer>("TradingGame/ShipTrail").gameObject;
		controller.currentLocationMarkerPrefab = Resources.Load<Transform>("TradingGame/LocationMarker").gameObject;

		// The end of the trading sails on to the English beach.
		LoadLevelOn(new GameObject("Director").AddComponent<Agent>(), "s_Load_EnglishBeachFromTrading", "English_Beach");
	}

	/// <summary>
	/// Each city object is named after its id and parented under the map. Its box collider is 1 by
	/// 1 and only 0.2 deep along z.
	/// </summary>
	static TradingGameCity City(GameObject map, TradingGameCityId id, TradingGameCityStatus status, Vector3 position)
	{
		GameObject go = new GameObject(id.ToString());
		go.transform.parent = map.transform;
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.2f);
		TradingGameCity city = go.AddComponent<TradingGameCity>();
		city.id = id;
		city.status = status;
		return city;
	}

	/// <summary>
	/// The clip is created with the route's length in seconds and registered on the shared path
	/// animation. The route keeps a reference to that same clip as aToB.
	/// </summary>
	static TradeRoute Route(Animation path, string name, TradingGameCityId a, TradingGameCityId b, float distance, float seconds)
	{
		AnimationClip clip = new AnimationClip { name = name, length = seconds };
		path.AddClip(clip, name);
		return new TradeRoute { name = name, cityA = a, cityB = b, distance = distance, aToB = clip };
	}

	// TradingGameGUIController's NGUI parts: the cargo panel (score, the two goods, the cargo
	// button, the season timer), the cargo popup and the city (travel) popup.
	static partial void TradingHUD(GameObject hud)
	{
		GameObject root = Child(hud, "TradingGameGUI");
		// Components added to an inactive object get no Awake or OnEnable until it is activated.
		// TradingGameGUIController therefore starts only after all its fields below are set.
		root.SetActive(false);
		TradingGameGUIController gui = root.AddComponent<TradingGameGUIController>();

		GameObject cargo = Child(Child(root, "CargoAnchor"), "Panel");
		// The cargo panel and both goods sprites start disabled, so nothing shows until the
		// controller turns them on.
		cargo.AddComponent<UIPanel>().enabled = false;
		Child(cargo, "Label").AddComponent<UILabel>();
		Child(cargo, "TimerLabel").AddComponent<UILabel>();
		Child(cargo, "Goods1").AddComponent<UISprite>().enabled = false;
		Child(cargo, "Goods2").AddComponent<UISprite>().enabled = false;
		GameObject cargoButton = Child(cargo, "Image Button");
		cargoButton.AddComponent<BoxCollider>();
		cargoButton.AddComponent<UIImageButton>();

		GameObject modals = Child(root, "ModalAnchor");
		GameObject hold = Child(modals, "CargoHold");
		// The cargo hold and the city popup each start with their panel disabled.
		hold.AddComponent<UIPanel>().enabled = false;
		gui.cargoPopupCityLabel = Label(hold, "CityLabel", string.Empty);
		gui.cargoPopupInformationHeader = Label(hold, "InformationHeader", string.Empty);
		gui.cargoPopupTextContentLabel = Label(hold, "TextContent", string.Empty);
		gui.cargoPopupCityStatusLabel = Label(hold, "CityStatus", string.Empty);
		gui.cargoPopupPrimaryCargoHeader = Label(hold, "PrimaryCargoHeader", string.Empty);
		gui.cargoPopupSecondaryCargoHeader = Label(hold, "SecondaryCargoHeader", string.Empty);
		gui.cargoPopupPrimaryCargoIcon = Child(hold, "PrimaryCargoIcon").AddComponent<UISprite>();
		gui.cargoPopupSecondaryCargoIcon = Child(hold, "SecondaryCargoIcon").AddComponent<UISprite>();
		gui.cargoPopupPrimaryCargoLabel = Label(hold, "PrimaryCargoLabel", string.Empty);
		gui.cargoPopupSecondaryCargoLabel = Label(hold, "SecondaryCargoLabel", string.Empty);
		GameObject close = Child(hold, "CloseButton");
		close.AddComponent<BoxCollider>();
		gui.closeButton = close.AddComponent<UIImageButton>();

		GameObject city = Child(modals, "CityPopup");
		gui.cityPopupPanel = city.AddComponent<UIPanel>();
		gui.cityPopupPanel.enabled = false;
		gui.cityPopupHeader = Label(city, "Header", string.Empty);
		gui.cityPopupTravelTimeLabel = Label(city, "TravelTime", string.Empty);
		gui.cityPopupCityInfoLabel = Label(city, "CityInfo", string.Empty);
		gui.cityPopupTravelPromptLabel = Label(city, "TravelPrompt", string.Empty);
		gui.travelYesButton = Button(city, "YesButton", string.Empty);
		gui.travelNoButton = Button(city, "NoButton", string.Empty);
		gui.cityPopupDemandHeader = Label(city, "DemandHeader", string.Empty);
		gui.cityPopupSupplyHeader = Label(city, "SupplyHeader", string.Empty);
		gui.cityPopupDemand1Label = Label(city, "Demand1", string.Empty);
		gui.cityPopupDemand2Label = Label(city, "Demand2", string.Empty);
		gui.cityPopupSupply1Label = Label(city, "Supply1", string.Empty);
		gui.cityPopupSupply2Label = Label(city, "Supply2", string.Empty);
		gui.cityPopupDemand1Image = Child(city, "Demand1Icon").AddComponent<UISprite>();
		gui.cityPopupDemand2Image = Child(city, "Demand2Icon").AddComponent<UISprite>();
		gui.cityPopupSupply1Image = Child(city, "Supply1Icon").AddComponent<UISprite>();
		gui.cityPopupSupply2Image = Child(city, "Supply2Icon").AddComponent<UISprite>();
		gui.cityPopupInformationHeader = Label(city, "InformationHeader", string.Empty);
		// Reactivating the root here is what lets TradingGameGUIController and its widgets start
		// up, now fully wired.
		root.SetActive(true);
	}
}
