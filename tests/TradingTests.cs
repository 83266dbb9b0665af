// The trading game (J36), level Trading_Mini_Game, run from its start behind the licence gate.
// Each season starts once the trader's greeting is closed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the level through Load, drives it by clicks and widget presses while Engine.Run
/// advances game time, and reads results from the screen, the engine log and InfoController
/// variables.
/// </summary>
public class TradingTests : GameTest
{
	/// <summary>
	/// Set by Load; tests change season length, routes and cities directly through it.
	/// </summary>
	TradingGameController controller;

	/// <summary>
	/// Season length is written before any frame runs, so the first season already uses it; the
	/// extra 1.5 seconds after the greeting closes let the season begin.
	/// </summary>
	void Load(float seasonTime = 60f)
	{
		Engine.LoadLevel("Trading_Mini_Game");
		controller = UnityEngine.Object.FindObjectOfType<TradingGameController>();
		controller.seasonTime = seasonTime;
		Engine.Run(3f);
		// The trader's greeting of the season; closing it starts the season.
		Assert.Contains("A new season has come", Screen());
		Engine.PressGUI("[Close]");
		Engine.Run(1.5f);
	}

	static TradingGameCity City(string name)
	{
		// A name not in the level throws here rather than returning null.
		return GameObject.Find(name).GetComponent<TradingGameCity>();
	}

	// A click on a city once a note closed before has faded (clicks a test makes within the
	// double-click time of the wall clock are taken at once).
	static void ClickCity(string name)
	{
		Engine.Run(0.3f);
		// Engine.Click takes screen pixels, so the city's world position is projected first.
		Vector3 s = Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);
		Engine.Click(s.x, s.y);
		// Gives the click time to be handled and its dialogue to open before the caller reads the
		// screen.
		Engine.Run(0.4f);
	}

	// Makes the city demand the goods the ship carries, so that the trade there is a good one.
	static void DemandCargo(TradingGameCity city)
	{
		// The cargo ids are stored as strings and parsed back into the enum; Enum.Parse throws on
		// a name that is not a member.
		city.primaryDemand = (TradingGameGoodType)Enum.Parse(typeof(TradingGameGoodType), InfoController.get.GetVariable<string>("TradingGameVar_CurrentPrimaryGoodId"));
		city.secondaryDemand = (TradingGameGoodType)Enum.Parse(typeof(TradingGameGoodType), InfoController.get.GetVariable<string>("TradingGameVar_CurrentSecondaryGoodId"));
	}

	[Fact]
	public void ThreeSeasonsOfTradesScoreAndTheLastNoteSailsToTheEnglishBeach()
	{
		// Five-second seasons end inside the six-second runs below.
		Load(5f);
		List<string> signals = new List<string>();
		// Collected from here on, so the signal sent when the last note closes can be checked at
		// the end.
		MainController.get.signalEvent += signals.Add;
		Assert.Contains("Season 1: ", Screen());
		ClickCity("Hedeby");
		Assert.Contains("Do you want to sail there?", Screen());
		// The dialogue names Hedeby's own demand, read before DemandCargo replaces it.
		Assert.Contains(Local.STR["Trading_GoodName_" + City("Hedeby").primaryDemand], Screen());
		DemandCargo(City("Hedeby"));
		Assert.True(Engine.PressWidget("Yes"));
		Engine.Run(3.5f);
		Assert.Contains("Trade results", Screen());
		Assert.Contains("A good trade! Hedeby wanted", Screen());
		Assert.True(Engine.PressWidget("OK"));
		// The cargo label reads 23 after this trade, the figure the final score must reach.
		Assert.Equal("23", HUDController.singleton.tradingGUI.transform.Find("CargoAnchor/Panel/Label").GetComponent<UILabel>().text);
		Assert.Equal("Hedeby", InfoController.get.GetVariable<string>("TradingGameVar_CurrentCityId"));
		// After seasons 1 and 2 end, the ship sails to Kaupang in season 2 and to York in season
		// 3.
		for (int season = 1; season <= 2; season++)
		{
			Engine.Run(6f);
			Assert.Contains("The end of season " + season, Screen());
			Assert.True(Engine.PressWidget("OK"));
			Engine.Run(3f);
			Assert.Contains("A new season has come", Screen());
			// The trader greets at once in every season, and its days (120 a season) wait for the greeting.
			Assert.DoesNotContain("Season " + (season + 1) + ":", Screen());
			Engine.PressGUI("[Close]");
			Engine.Run(1.5f);
			Assert.Matches("Season " + (season + 1) + ": 9[0-9] days left", Screen());
			ClickCity(season == 1 ? "Kaupang" : "York");
			Assert.True(Engine.PressWidget("Yes"));
			Engine.Run(5f);
			Assert.Contains("Trade results", Screen());
			Assert.True(Engine.PressWidget("OK"));
		}
		Engine.Run(6f);
		Assert.Contains("The trading is over after 3 seasons", Screen());
		float score = InfoController.get.GetVariable<float>("Stat_Score");
		Assert.True(score >= 23);
		Assert.Contains("Your final score is " + score + " points.", Screen());
		Assert.True(Engine.PressWidget("OK"));
		// Closing the final note sends the load signal and leaves the trading level.
		Assert.Contains("s_Load_EnglishBeachFromTrading", signals);
		Assert.Equal("English_Beach", Application.loadedLevelName);
		Assert.DoesNotContain(Errors(), e => e.Contains("Trading"));
	}

	[Fact]
	public void ClicksOnTheShipsCityOrOutsideAnyCityOpenNothingAndNoSendsNoShip()
	{
		Load();
		// The ship starts in York, so a click on York, and one at a screen corner away from every
		// city, opens nothing.
		ClickCity("York");
		Engine.Click(5f, 5f);
		Engine.Run(0.4f);
		Assert.DoesNotContain("Do you want to sail there?", Screen());
		ClickCity("Paris");
		Assert.True(Engine.PressWidget("No"));
		Assert.DoesNotContain("Do you want to sail there?", Screen());
		Engine.Run(5f);
		Assert.Equal("York", InfoController.get.GetVariable<string>("TradingGameVar_CurrentCityId"));
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Travelling"));
	}

	[Fact]
	public void RoutesAreFoundBothWaysAndAnUnsetRouteMatchesNoTrip()
	{
		// A 200-second season cannot end during these trips.
		Load(200f);
		// A route with nothing set is appended; each trip below must still find its own named
		// route.
		controller.tradeRoutes = controller.tradeRoutes.Concat(new[] { new TradeRoute() }).ToArray();
		ClickCity("Hedeby");
		Engine.PressWidget("Yes");
		Engine.Run(3.5f);
		Engine.PressWidget("OK");
		Assert.Contains("Playing York_Hedeby normally  and waiting for 3 secs", Engine.Log);
		ClickCity("Paris");
		Engine.PressWidget("Yes");
		// Only Paris_Hedeby exists, so sailing from Hedeby to Paris plays it backwards.
		Assert.Contains("Playing Paris_Hedeby backwards  and waiting for 4 secs", Engine.Log);
		Engine.Run(4.5f);
		Engine.PressWidget("OK");
		ClickCity("York");
		// Four days go with the two-second wait logged for York_Paris below.
		Assert.Contains("Journey: 4 days", Screen());
		Engine.PressWidget("Yes");
		Assert.Contains("Playing York_Paris backwards  and waiting for 2 secs", Engine.Log);
		Engine.Run(3f);
		Engine.PressWidget("OK");
		// With York_Kaupang gone, a click on Kaupang from York only logs the missing route.
		controller.tradeRoutes = controller.tradeRoutes.Where(r => r.name != "York_Kaupang").ToArray();
		ClickCity("Kaupang");
		Assert.Contains(Engine.Log, l => l.Contains("Route between York and Kaupang doesn't exist, so not going to do anything!"));
		Assert.DoesNotContain("Do you want to sail there?", Screen());
	}

	[Fact]
	public void TradePointsFollowTheDemandsAndTheCitysStatus()
	{
		Load(200f);
		TradingGameCity paris = City("Paris");
		DemandCargo(paris);
		// Cloth replaces the demand for the second cargo.
		paris.secondaryDemand = TradingGameGoodType.Cloth;
		ClickCity("Paris");
		Engine.PressWidget("Yes");
		// The York to Paris trip waits two seconds, so results are up by 2.5.
		Engine.Run(2.5f);
		// Prosperous: 10 + 10 for the main cargo; the second cargo is not wanted.
		Assert.Contains("An average trade. Paris wanted only part of your", Screen());
		Assert.Contains("You gain 20 points after 4 days at sea.", Screen());
		Engine.PressWidget("OK");
		TradingGameCity hedeby = City("Hedeby");
		// Hedeby wants nothing the ship carries.
		hedeby.primaryDemand = hedeby.secondaryDemand = TradingGameGoodType.Cloth;
		ClickCity("Hedeby");
		Engine.PressWidget("Yes");
		Engine.Run(5.5f);
		Assert.Contains("A poor trade. Hedeby wanted neither", Screen());
		TradingGameCity kaupang = City("Kaupang");
		// Each status is set in turn: Outpost 0, Station 4, Wealthy 6, Prosperous 10, the 10 added
		// for Paris above.
		Assert.Equal(new[] { 0f, 4f, 6f, 10f }, new[] { TradingGameCityStatus.Outpost, TradingGameCityStatus.Station, TradingGameCityStatus.Wealthy, TradingGameCityStatus.Prosperous }.Select(s => { kaupang.status = s; return kaupang.GetStatusModifier(); }));
	}

	[Fact]
	public void EachCityGetsTwoDifferentDemandsAndSuppliesOfItsOwnLists()
	{
		Load();
		foreach (TradingGameCity city in controller.cities)
		{
			Assert.NotEqual(city.primaryDemand, city.secondaryDemand);
			Assert.NotEqual(city.primarySupply, city.secondarySupply);
			Assert.Contains(city.primaryDemand, city.GetCityDemands(city.id));
			Assert.Contains(city.secondarySupply, city.GetCitySupplies(city.id));
		}
	}

	[Fact]
	public void NjordGivesTwentySecondsMoreEachSeason()
	{
		// Chosen before the level loads so the first season already has the extra time.
		GodsController.get.SetGod(God.Njord);
		Load();
		// 60 + 20 seconds less the second or so since the greeting closed (the days stand still
		// while it is open), at two days a second.
		Assert.Contains("Season 1: 158 days left", Screen());
	}
}
