/*
 * Runs a three-round trading minigame. Each round re-rolls every city's goods, loads the current
 * city's supplies as cargo, waits for an NPC conversation, then counts down a season timer while
 * the player sails between cities. Clicking a city looks up its TradeRoute and shows a travel
 * popup; a TradingGame_DoTravel signal then plays the route animation, and on arrival PerformTrade
 * scores the cargo against that city's demands. A TradingGame_DoneTrading signal reloads the cargo
 * and re-rolls that city. The flags isTravelling, trading and waitingForSeasonEnd gate clicks and
 * keep a season from ending mid-trip or mid-trade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TradingGameController : MonoBehaviour {

    public RenderTexture shipTravelTexture;

	public TradingGameCity[] cities = new TradingGameCity[0];
	public TradeRoute[] tradeRoutes = new TradeRoute[0];

	public TradingGameCityId startingCityId = TradingGameCityId.York;

	/// <summary>
	/// Season length in seconds per round; together with visualTotalNumberOfDays it also fixes the
	/// seconds-to-days scale.
	/// </summary>
	public float seasonTime = 60;
	public float planningTimeDropRate = 1;
	/// <summary>
	/// RunTradeSeason doubles this, so with the defaults a trip drains 10 timer seconds per real
	/// second, against 1 while planning.
	/// </summary>
	public float travellingTimeDropRate = 5;
	public int visualTotalNumberOfDays = 120;

	float currentScore = 0;

	int currentRound = 0;
	float seasonTimer = 0f;

	bool gameRunning = false;

	public UILabel timerLabel;
    public TradingGamePlayer player;
    public TradingGameConversationAgent npc;

	TradingGameGUIController gui;

	[HideInInspector]
	TradingGameGoodType primaryGood = TradingGameGoodType.Cloth;
	[HideInInspector]
	TradingGameGoodType secondaryGood = TradingGameGoodType.Cloth;

	void OnGUI()
	{

	}

	/// <summary>
	/// Each frame the label shows the round and the remaining season time in days, and the HUD gets
	/// the score rounded to an int.
	/// </summary>
	void Update () {
		timerLabel.text = string.Format(Local.STR["Trading_SeasonTimerLabel"],currentRound.ToString(),ConvertSecondsToSeasonalDays(seasonTimer));
		gui.SetScore(Mathf.RoundToInt(currentScore));
	}

	/// <summary>
	/// The Signal handler is subscribed only while enabled; OnDisable removes it again.
	/// </summary>
	void OnEnable(){
		MainController.get.signalEvent += Signal;
	}

	void OnDisable(){
		MainController.get.signalEvent -= Signal;
		if(timerLabel != null)
			timerLabel.enabled = false;
	}

	/// <summary>
	/// Trading_EndSeason loads the beach scene only once RunGame has cleared gameRunning.
	/// </summary>
	void Signal(string s){
		if(s == "TradingGame_DoTravel")
			GoToCity();
		if(s == "TradingGame_DoneTrading")
		{
			Debug.Log((Time.frameCount));
			DoneTrading();
		}
		if(s == "Trading_EndSeason"){
			if(!gameRunning)
				MainController.get.SendSignal("s_Load_EnglishBeachFromTrading");
		}
	}

	/// <summary>
	/// sourceCity and gui must be set before RunGame starts, because the coroutine's first part
	/// runs at once, loading cargo from sourceCity and calling gui.
	/// </summary>
	void Start () {

		sourceCity = GetCityFromId(startingCityId);
		
		PlaceLocationMarkerOnCity(startingCityId);

		gui = HUDController.singleton.tradingGUI;
		StartCoroutine("RunGame");
		gui.Show();
	}
	public GameObject trailRendererPrefab;
    public GameObject coinPrefab;

	TradingGameCity _sourceCity;
	/// <summary>
	/// Setting the current city also publishes its id and status to InfoController, so every
	/// arrival updates them.
	/// </summary>
	TradingGameCity sourceCity{get{return _sourceCity;}
		set{
			_sourceCity = value;
			InfoController.get.SetVariable("TradingGameVar_CurrentCityId",_sourceCity.id.ToString());
			InfoController.get.SetVariable("TradingGameVar_CurrentCityStatusId",_sourceCity.status.ToString());
		}}
	TradingGameCity destinationCity;

	/// <summary>
	/// Plays three rounds: gameRunning stays true while currentRound is below 3, so rounds 1 and 2
	/// end with the end-of-season popup and round 3 with the end-of-game popup.
	/// </summary>
	IEnumerator RunGame(){
		gameRunning = true;
		
		do{
			currentRound ++;

			RandomizeAllCityGoods();
			LoadGoodsOntoShip();

            // Score at round start, so ShowEndOfSeasonPopup can report this round's gain.
            previousSeasonPoints = currentScore;

            timerLabel.enabled = false;
            
            gui.HideCargoPopup();
			gui.EnableCargoButton(false);

			player.Talk(npc.name);
			yield return new WaitForSeconds(0.6f);
			// Waits at least one frame, then until the NPC conversation ends, before the season
			// clock starts.
			do{
				yield return 0;
			}while(npc.isTalkingToPlayer);

            timerLabel.enabled = true;

            gui.EnableCargoButton(true);

            seasonTimer = seasonTime;
            // With Njord the season gets 20 extra seconds, 80 with the default 60.
            if (GodsController.get.HasGod(God.Njord))
            {
                seasonTimer += 20;
            }

			// Blocks here until the timer is spent and no trip or trade is open.
			yield return StartCoroutine(RunTradeSeason());

			gui.EnableCargoButton(false);

			// For one second after the season, ClickedCity ignores clicks.
			waitingForSeasonEnd = true;
			yield return new WaitForSeconds(1);
			waitingForSeasonEnd = false;
			
			if(currentRound < 3){
				gui.HideCargoPopup();
				gui.HideTravelPopup();
				ShowEndOfSeasonPopup();
			}

			gameRunning = currentRound < 3;

			
		}while(gameRunning);

		gui.HideCargoPopup();
		gui.HideTravelPopup();
		
		ShowEndOfGamePopup();
	}

    float previousSeasonPoints = 0;

    void ShowEndOfSeasonPopup()
    {
        string header = string.Format(Local.STR["Trading_EndOfSeason_Header"], currentRound);
        // E.g. a score of 23 at round start and 50 now shows a gain of 27 and a total of 50.
        float gainedPoints = currentScore - previousSeasonPoints;
        string message = string.Format(Local.STR["Trading_EndOfSeason_Content"], Mathf.RoundToInt(gainedPoints).ToString(), Mathf.RoundToInt(currentScore).ToString());

        HUDController.singleton.modal.notification.Show(header, message, true, "Trading_EndSeason", true);
    }

	void ShowEndOfGamePopup()
	{
		string header = string.Format(Local.STR["Trading_EndOfGame_Header"],currentRound);
		string message = string.Format(Local.STR["Trading_EndOfGame_Content"],Mathf.RoundToInt(currentScore).ToString());

		HUDController.singleton.modal.notification.Show(header,message,true,"s_Load_EnglishBeachFromTrading",true);

        // Adds the final rounded score to the Stat_Score variable.
        InfoController.get.ModifyVariable("Stat_Score", Mathf.RoundToInt(currentScore));
	}

	bool waitingForSeasonEnd = false;

	/// <summary>
	/// Drains seasonTimer each frame, clamped at 0, and keeps looping past zero while a trip or
	/// trade is open, so a trip that has started always gets its trade within the season.
	/// </summary>
	IEnumerator RunTradeSeason(){
		Debug.Log("Starting trade season "+currentRound);

		isTravelling = false;

		do{
			float timeReductionRate =  isTravelling ? travellingTimeDropRate*2 : planningTimeDropRate;
			// The -= inside the call updates seasonTimer before clamping, and the clamped result
			// is then stored back.
			seasonTimer = Mathf.Clamp(seasonTimer -= timeReductionRate * Time.deltaTime,0, Mathf.Infinity);
			
			yield return 0;
		}while(seasonTimer > 0 || isTravelling || trading);
	}
	bool trading = false;

	bool isTravelling = false;
	/// <summary>
	/// Ignores clicks on the current city and while a trip, a trade or the season end is underway.
	/// A city with no route to the current one is logged and ignored; otherwise the destination is
	/// stored, its goods and travel days go to InfoController and the travel popup opens.
	/// </summary>
	public void ClickedCity(TradingGameCity city){
		if(city != sourceCity && !isTravelling && !trading && !waitingForSeasonEnd)
		{
			destinationCity = city;
			
			TradeRoute route = GetTradeRoute(sourceCity.id,destinationCity.id);
			if(route == null)
			{
				Debug.LogWarning("Route between "+sourceCity.id+" and "+destinationCity.id+" doesn't exist, so not going to do anything!");
				return;
			}
			// Doubling the route distance gives the trip's seconds, used only for the day count
			// shown; e.g. distance 5 gives 10 seconds, 20 days with the defaults. The trip itself
			// lasts as long as the path animation.
			nextDistance = route.distance * 2f;

			InfoController.get.SetVariable("TradingGameVar_TargetCityId",destinationCity.id.ToString());
			InfoController.get.SetVariable("TradingGameVar_TargetCityTravelTimeInDays",ConvertSecondsToSeasonalDays(nextDistance).ToString());
			InfoController.get.SetVariable("TradingGameVar_TargetCityDemand1Id",city.primaryDemand.ToString());
			InfoController.get.SetVariable("TradingGameVar_TargetCityDemand2Id",city.secondaryDemand.ToString());
			InfoController.get.SetVariable("TradingGameVar_TargetCitySupply1Id",city.primarySupply.ToString());
			InfoController.get.SetVariable("TradingGameVar_TargetCitySupply2Id",city.secondarySupply.ToString());
			InfoController.get.SetVariable("TradingGameVar_TargetCityRand",city.randomIntForText);

			gui.ShowTravelPopup();
		}
	}

	float lastGoToTime;
	/// <summary>
	/// Needs both a current and a clicked city; it starts a trail, plays the route clip forwards or
	/// backwards and schedules arrival after the clip's length.
	/// </summary>
	void GoToCity(){

		if(sourceCity == null || destinationCity == null)
			return;

		isTravelling = true;

		AddNewTrailRenderer();

		bool flipAnimation = false;
		AnimationClip pathAnimation = GetPathAnimationClip(sourceCity.id,destinationCity.id, out flipAnimation);

		// The Animation on LineAnimationObject is looked up once and cached.
		if(pathAnimationComponent == null)
		{
			pathAnimationComponent = GameObject.Find("LineAnimationObject").GetComponentInChildren<Animation>();
		}
		
		pathAnimationComponent.Rewind(pathAnimation.name);


		// Backward play needs speed -1 and the time set to the clip's end; after Rewind the time
		// is 0, where a reversed clip would end at once.
		if(flipAnimation)
		{
			pathAnimationComponent[pathAnimation.name].speed = -1;
			pathAnimationComponent[pathAnimation.name].time = pathAnimationComponent[pathAnimation.name].length;
		}else{
			pathAnimationComponent[pathAnimation.name].speed = 1;
		}
		
		pathAnimationComponent.Play(pathAnimation.name);
		
		StartCoroutine(DoPathingWait(pathAnimation.length));
		
		Debug.Log("Travelling between "+sourceCity.name+" to "+destinationCity.name);
		Debug.Log ("Playing "+pathAnimation.name+" "+(flipAnimation ? "backwards " : "normally ")+" and waiting for "+pathAnimation.length+" secs");

	}

	Animation pathAnimationComponent;

	/// <summary>
	/// Waits the clip length plus 0.2 seconds so the animation has finished before it is stopped
	/// and arrival runs.
	/// </summary>
	IEnumerator DoPathingWait(float time)
	{
		Debug.Log("start wait");
		yield return new WaitForSeconds(time+0.2f);
		Debug.Log("wait done");
		pathAnimationComponent.Stop();
		ArrivedAtDestinationCity();
	}

	/// <summary>
	/// Public so LineObjectHandler can call it too. Setting trading keeps the season open and
	/// blocks clicks until DoneTrading clears it.
	/// </summary>
	public void ArrivedAtDestinationCity(){
		trading = true;
		isTravelling = false;
		sourceCity = destinationCity;

		PlaceLocationMarkerOnCity(sourceCity.id);

		PerformTrade();
	}

	/// <summary>
	/// Scores the cargo against the arrived city's demands: primary cargo earns 10 plus the status
	/// bonus per matching demand, secondary cargo 4 plus half the bonus. E.g. at a Wealthy city
	/// (bonus 6), primary cargo matching primaryDemand and secondary matching secondaryDemand give
	/// 16 + 7 = 23 points and two matches.
	/// </summary>
	void PerformTrade(){

		float gainedPoints = 0;
		int tradeResult = 0;

		//Primary good, primary demand
		if(primaryGood == sourceCity.primaryDemand){
			tradeResult ++;
			gainedPoints += 10 + sourceCity.GetStatusModifier();
		}
		
		//Primary good, secondary demand
		if(primaryGood == sourceCity.secondaryDemand){
			tradeResult ++;
			gainedPoints += 10 + sourceCity.GetStatusModifier();
		}
		
		//Secondary primary good
		if(secondaryGood == sourceCity.primaryDemand){
			tradeResult ++;
			gainedPoints += 4 + (sourceCity.GetStatusModifier()*0.5f);
		}
		
		//Secondary secondary good
		if(secondaryGood == sourceCity.secondaryDemand){
			tradeResult ++;
			gainedPoints += 4 + (sourceCity.GetStatusModifier()*0.5f);
		}
		
		currentScore += gainedPoints;

		string cityName = Local.STR["Trading_CityName_"+sourceCity.id.ToString()];
		string primaryGoodName = Local.STR["Trading_GoodName_"+primaryGood.ToString()];
		string secondaryGoodName = Local.STR["Trading_GoodName_"+secondaryGood.ToString()];
		string primarySupply = Local.STR["Trading_GoodName_"+sourceCity.primarySupply.ToString()];
		string secondarySupply = Local.STR["Trading_GoodName_"+sourceCity.secondarySupply.ToString()];
		string gainedPointsText = Mathf.RoundToInt(gainedPoints).ToString();
		string distance = ConvertSecondsToSeasonalDays(nextDistance).ToString();


		string targetString = string.Empty;

		// Two or more matches choose the good-trade text, one the average text, none the poor
		// text.
		if(tradeResult >= 2)
		{
			targetString = Local.STR["Trading_TradeResults_Content_GoodTrade"];
		}else if(tradeResult >= 1)
		{
			targetString = Local.STR["Trading_TradeResults_Content_AverageTrade"];
		}else
		{
			targetString = Local.STR["Trading_TradeResults_Content_PoorTrade"];
		}

		// The arguments fill the template's {0} to {6} in this order: city, both cargo goods, both
		// supplies, points, trip days.
		targetString = string.Format(targetString,
		                             cityName, 
		                             primaryGoodName, 
		                             secondaryGoodName,
		                             primarySupply,
		                             secondarySupply,
		                             gainedPointsText,
		                             distance);

		gui.HideCargoPopup();

		Debug.Log("show trade result");
		// The popup is given TradingGame_DoneTrading, the signal that Signal maps to DoneTrading.
		HUDController.singleton.modal.notification.Show(Local.STR["Trading_TradeResults_Header"],targetString,true,"TradingGame_DoneTrading",true);
	}

	float nextDistance;

	/// <summary>
	/// Cargo is loaded before the city is re-rolled, so the ship takes the supplies the trade text
	/// just named; clearing trading last reopens clicks and lets the season end.
	/// </summary>
	void DoneTrading(){
		Debug.Log("done trading");
		LoadGoodsOntoShip();
		RandomizeSourceCityGoods();
		DestroyOldTrailRenderer();
		trading = false;
	}

	void RandomizeSourceCityGoods(){
		for(int i = 0; i < cities.Length; i++)
		{
			if(cities[i].id == sourceCity.id)
				cities[i].RandomizeMyGoods();
		}
	}

	void RandomizeAllCityGoodsExceptCity(TradingGameCityId id){
		for(int i = 0; i < cities.Length; i++)
		{
			if(cities[i].id != id)
				cities[i].RandomizeMyGoods();
		}
	}

	void RandomizeAllCityGoods(){
		for(int i = 0; i < cities.Length; i++)
		{
			cities[i].RandomizeMyGoods();
		}
	}

	TradingGameCity GetCityFromId(TradingGameCityId id){
		for(int i = 0; i < cities.Length; i++)
		{
			if(cities[i].id == id)
			{
				return cities[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Matches a route stored in either direction; if several match, the last one in the array
	/// wins, and null means there is no route.
	/// </summary>
	TradeRoute GetTradeRoute(TradingGameCityId id1, TradingGameCityId id2){
		TradeRoute match = null;
		for(int i = 0; i < tradeRoutes.Length; i++)
		{
			TradeRoute route = tradeRoutes[i];
			
			if(route.cityA == id1 && route.cityB == id2)
				match = route;
			
			if(route.cityA == id2 && route.cityB == id1)
				match = route;
			
			if(route.cityB == id1 && route.cityA == id2)
				match = route;
			
			if(route.cityA == id2 && route.cityB == id1)
				match = route;
		}
		return match;
	}

	/// <summary>
	/// Every route stores one clip, aToB; a trip starting at cityB gets flipAnimation set, so
	/// GoToCity plays that clip backwards.
	/// </summary>
	AnimationClip GetPathAnimationClip(TradingGameCityId source, TradingGameCityId destination, out bool flipAnimation){
		TradeRoute route = GetTradeRoute(source,destination);
		Debug.Log(route.name);
		if(source == route.cityA){
			flipAnimation = false;
			return route.aToB;
		}else{
			flipAnimation = true;
			return route.aToB;
		}
	}

	/// <summary>
	/// Cargo is the current city's two supplies; their Trading_Item_ keys go to the HUD.
	/// </summary>
	void LoadGoodsOntoShip(){
		
		primaryGood = sourceCity.primarySupply;
		secondaryGood = sourceCity.secondarySupply;

		InfoController.get.SetVariable("TradingGameVar_CurrentPrimaryGoodId",primaryGood.ToString());
		InfoController.get.SetVariable("TradingGameVar_CurrentSecondaryGoodId",secondaryGood.ToString());

		string primaryGoodString = "Trading_Item_"+primaryGood.ToString();
		string secondaryGoodString = "Trading_Item_"+secondaryGood.ToString();

		gui.SetGoods(primaryGoodString,secondaryGoodString);
	}

	/// <summary>
	/// Removes the trail added for the last trip, the first TrailRenderer found under
	/// LineAnimationObject.
	/// </summary>
	void DestroyOldTrailRenderer(){
		GameObject obj = GameObject.Find("LineAnimationObject");

		if(obj.GetComponentInChildren<TrailRenderer>() != null){
			Destroy(obj.GetComponentInChildren<TrailRenderer>().gameObject);
		}

	}

	/// <summary>
	/// Each trip gets a fresh trail parented to LineAnimationObject, so it follows the animated
	/// path.
	/// </summary>
	void AddNewTrailRenderer(){
		GameObject obj = GameObject.Find("LineAnimationObject");

		GameObject newObj = Instantiate(trailRendererPrefab,obj.transform.position,obj.transform.rotation) as GameObject;
		newObj.transform.parent = obj.transform;
	}

	public GameObject currentLocationMarkerPrefab;
	GameObject locationMarker;

	/// <summary>
	/// The marker is created once at a far position, then moved to each city with a small z offset.
	/// </summary>
	void PlaceLocationMarkerOnCity(TradingGameCityId id){
		TradingGameCity city = GetCityFromId(id);

		if(locationMarker == null){
			locationMarker = Instantiate(currentLocationMarkerPrefab,new Vector3(1000,1000,1000),Quaternion.identity) as GameObject;
		}

		locationMarker.transform.position = city.gameObject.transform.position +new Vector3(0,0,-0.05f);
	}

	/// <summary>
	/// With the defaults, 60 seconds over 120 days gives 0.5 seconds per day, so 10 seconds round
	/// to 20 days.
	/// </summary>
	int ConvertSecondsToSeasonalDays(float seconds){
		float secondsPerDay = seasonTime/visualTotalNumberOfDays;
		
		return Mathf.RoundToInt(seconds/secondsPerDay);
	}
}
