/*
 * Holds one trading-game city's id, prosperity status and the two goods it demands and the two it
 * supplies. RandomizeMyGoods draws those four goods from the fixed per-city tables in
 * GetCityDemands and GetCitySupplies, so the controller can re-roll a city between trades.
 * GetStatusModifier turns the status into the score bonus the controller adds when cargo matches a
 * demand. SpawnCoins places zero to two coin prefabs on a ring around the city, using points from
 * GetNPointsOnCircleOn2D.
 */
using UnityEngine;
using System.Collections.Generic;

public class TradingGameCity : MonoBehaviour {

	/// <summary>
	/// The controller looks cities up and matches trade routes by this value, and it selects which
	/// goods tables apply.
	/// </summary>
	public TradingGameCityId id = TradingGameCityId.York;
	/// <summary>
	/// Sets the score bonus in GetStatusModifier and the coin count in SpawnCoins.
	/// </summary>
	public TradingGameCityStatus status;

	public string descriptionLookup = string.Empty;

	private TradingGameGoodType _primaryDemand = TradingGameGoodType.Cloth;
	/// <summary>
	/// The controller scores cargo against the demands: primary cargo matching a demand earns 10
	/// plus the status bonus, secondary cargo 4 plus half of it.
	/// </summary>
	public TradingGameGoodType primaryDemand{
		get{
			return _primaryDemand;
		}
		set{
			_primaryDemand = value;
		}
	}

	private TradingGameGoodType _secondaryDemand = TradingGameGoodType.Cloth;
	public TradingGameGoodType secondaryDemand{
		get{
			return _secondaryDemand;
		}
		set{
			_secondaryDemand = value;
		}
	}

	TradingGameGoodType _primarySupply = TradingGameGoodType.Cloth;
	/// <summary>
	/// Supplies become the ship's cargo: the controller loads primarySupply and secondarySupply
	/// while the ship is at this city.
	/// </summary>
	public TradingGameGoodType primarySupply{
		get{
			return _primarySupply;
		}
		set{
			_primarySupply = value;
		}
	}

	TradingGameGoodType _secondarySupply = TradingGameGoodType.Cloth;
	public TradingGameGoodType secondarySupply{
		get{
			return _secondarySupply;
		}
		set{
			_secondarySupply = value;
		}
	}

	int _randomIntForText;
	/// <summary>
	/// Set on each re-roll; the controller publishes it as TradingGameVar_TargetCityRand for the
	/// destination text.
	/// </summary>
	public int randomIntForText{
		get{
			return _randomIntForText;
		}
		set{
			_randomIntForText = value;
		}
	}

	/// <summary>
	/// Picks two different indices into each table, so the primary and secondary entries never come
	/// from the same table slot. Every city case in both tables has at least two entries, which the
	/// retry loops rely on to find a second index.
	/// </summary>
	public void RandomizeMyGoods(){
		List<TradingGameGoodType> cityDemands = GetCityDemands(id);
		List<TradingGameGoodType> citySupplies = GetCitySupplies(id);

		int rand = Random.Range(0,cityDemands.Count);
		int rand2 = rand;
		primaryDemand = cityDemands[rand];
		// Re-rolls until the second index differs from the first; with three demands and rand = 1,
		// rand2 ends as 0 or 2.
		do{
			rand2 = Random.Range(0,cityDemands.Count);
		}while(rand == rand2);
		secondaryDemand = cityDemands[rand2];

		rand = Random.Range(0,citySupplies.Count);
		rand2 = rand;
		primarySupply = citySupplies[rand];
		do{
			rand2 = Random.Range(0,citySupplies.Count);
		}while(rand == rand2);
		secondarySupply = citySupplies[rand2];

		Debug.Log(id+" now demands "+primaryDemand+" and "+secondaryDemand+", and supplies "+primarySupply+" and "+secondarySupply);

		// Random.Range with ints excludes the upper bound, so this yields 1 to 5.
		randomIntForText = Random.Range(1,6);
	}

	GameObject coinObj;
	/// <summary>
	/// Puts coins on distinct points of an 8-point ring of radius 0.8 around the city: Prosperous
	/// gets 2, Wealthy 1, any other status 0.
	/// </summary>
	public void SpawnCoins(){
		int numberOfCoins = status == TradingGameCityStatus.Prosperous ? 2 : status == TradingGameCityStatus.Wealthy ? 1 : 0;
		
		float radius = 0.8f;
		int numberOfGridPoints = 8;
		Vector3 center = gameObject.transform.position;


		Vector3[] spawnPositions = GetNPointsOnCircleOn2D(center,radius,numberOfGridPoints);

		bool[] usedSpawns = new bool[numberOfGridPoints];
		
		for(int i = 0; i < numberOfCoins; i++){

			int randSpawn = 0;
			// Retries until an unused ring point comes up; at most 2 of the 8 points are ever
			// taken, so a free one always exists.
			do{
				randSpawn = Random.Range(0,numberOfGridPoints);
			}while(usedSpawns[randSpawn] == true);

			usedSpawns[randSpawn] = true;
			
			Vector3 spawnPosition = spawnPositions[randSpawn];
			
			// The coin prefab is fetched from the controller found by name and cached for later
			// coins.
			if(coinObj == null)
			{
				TradingGameController control = GameObject.Find("TradingGameController").GetComponentInChildren<TradingGameController>();
				coinObj = control.coinPrefab;
			}
			
			GameObject newObj = Instantiate(coinObj,spawnPosition,Quaternion.identity) as GameObject;
			GameObject triggerObj = newObj.GetComponentInChildren<CoinTriggerBox>().gameObject;
			// Appending the instance ID gives each spawned trigger object a distinct name.
			triggerObj.name += triggerObj.GetInstanceID().ToString();

		}
	}

	/// <summary>
	/// Returns numPoints evenly spaced points on a circle in the XY plane, keeping center.z. The
	/// step is 2π/numPoints; for 8 points that is 45°, so point 2 sits at 90°, at (center.x,
	/// center.y + radius).
	/// </summary>
	Vector3[] GetNPointsOnCircleOn2D (Vector3 center, float radius, int numPoints)
	{
		float numberOfRadians = ((Mathf.PI * 2)/numPoints);
		Vector3[] points=new Vector3[numPoints];
		int i = -1;
		int pointsIndex = 0;
		// The pre-increment starts i at 0 and stops after numPoints - 1; pointsIndex always equals
		// i.
		while ((++i) < numPoints) {
			float angle = numberOfRadians*i;
			Vector3 point = new Vector3(center.x+(Mathf.Cos(angle))*radius,center.y+(Mathf.Sin(angle))*radius,center.z);
			points[pointsIndex]=point;
			pointsIndex++;
		}
		return points;
	}

	/// <summary>
	/// Bonus the controller adds per matched good: 10 for Prosperous, 6 Wealthy, 4 Station, 0
	/// Outpost; any other status also gives 0.
	/// </summary>
	public float GetStatusModifier(){
		switch(status){
			case TradingGameCityStatus.Outpost:
				return 0;
			case TradingGameCityStatus.Station:
				return 4;
			case TradingGameCityStatus.Wealthy:
				return 6;
			case TradingGameCityStatus.Prosperous:
				return 10;
		}
		return 0;
	}

	/// <summary>
	/// Builds a fresh list on each call, so callers may keep or change it; an id without a case
	/// gets an empty list.
	/// </summary>
	public List<TradingGameGoodType> GetCityDemands(TradingGameCityId cityId){
		List<TradingGameGoodType> list = new List<TradingGameGoodType>();
		switch(cityId){
			case TradingGameCityId.Snaefellnes:
				list.Add(TradingGameGoodType.HoneyPot);
				list.Add(TradingGameGoodType.Wine);
				list.Add(TradingGameGoodType.Jewelry);
				break;
			case TradingGameCityId.Ladogad:
				list.Add(TradingGameGoodType.Glass);
				list.Add(TradingGameGoodType.Jewelry);
				list.Add(TradingGameGoodType.Weapons);
				break;
			case TradingGameCityId.Kiev:
				list.Add(TradingGameGoodType.Glass);
				list.Add(TradingGameGoodType.Jewelry);
				list.Add(TradingGameGoodType.SilverBar);
				break;
			case TradingGameCityId.Volgograd:
				list.Add(TradingGameGoodType.Silk);
				list.Add(TradingGameGoodType.Spice);
				list.Add(TradingGameGoodType.Brocade);
				break;
			case TradingGameCityId.Birka:
				list.Add(TradingGameGoodType.Spice);
				list.Add(TradingGameGoodType.SilverBar);
				list.Add(TradingGameGoodType.Weapons);
				break;
			case TradingGameCityId.Kaupang:
				list.Add(TradingGameGoodType.Spice);
				list.Add(TradingGameGoodType.Wine);
				list.Add(TradingGameGoodType.Jewelry);
				break;
			case TradingGameCityId.Hedeby:
				list.Add(TradingGameGoodType.SilverBar);
				list.Add(TradingGameGoodType.Brocade);
				list.Add(TradingGameGoodType.Wine);
				break;
			case TradingGameCityId.Paris:
				list.Add(TradingGameGoodType.Tin);
				list.Add(TradingGameGoodType.IronOre);
				list.Add(TradingGameGoodType.Whetstone);
				break;
			case TradingGameCityId.Rome:
				list.Add(TradingGameGoodType.Fur);
				list.Add(TradingGameGoodType.Timber);
				list.Add(TradingGameGoodType.Silk);
				list.Add(TradingGameGoodType.Tin);
				break;
			case TradingGameCityId.Miklagaard:
				list.Add(TradingGameGoodType.SoapStone);
				list.Add(TradingGameGoodType.SilverOre);
				list.Add(TradingGameGoodType.Wool);
				list.Add(TradingGameGoodType.Slaves);
				list.Add(TradingGameGoodType.Timber);
                list.Add(TradingGameGoodType.Falcon);
                list.Add(TradingGameGoodType.Whetstone);
                list.Add(TradingGameGoodType.Linen);
				break;
			case TradingGameCityId.Tripoli:
				list.Add(TradingGameGoodType.Weapons);
				list.Add(TradingGameGoodType.SoapStone);
				list.Add(TradingGameGoodType.Slaves);
				list.Add(TradingGameGoodType.Whetstone);
				break;
			case TradingGameCityId.York:
				list.Add(TradingGameGoodType.Wine);
				list.Add(TradingGameGoodType.Jewelry);
				list.Add(TradingGameGoodType.Salt);
				break;
			case TradingGameCityId.Shetland_Isles:
				list.Add(TradingGameGoodType.Fur);
				list.Add(TradingGameGoodType.Spice);
				list.Add(TradingGameGoodType.Wine);
				break;
			default:
				break;
		}
		return list;
	}

	/// <summary>
	/// Built the same way as the demands; listed cities supply between two and seven goods, and
	/// other ids get an empty list.
	/// </summary>
	public List<TradingGameGoodType> GetCitySupplies(TradingGameCityId cityId){
		List<TradingGameGoodType> list = new List<TradingGameGoodType>();
		switch(cityId){
			case TradingGameCityId.Snaefellnes:
				list.Add(TradingGameGoodType.Wool);
				list.Add(TradingGameGoodType.Falcon);
				break;
			case TradingGameCityId.Ladogad:
				list.Add(TradingGameGoodType.Fur);
				list.Add(TradingGameGoodType.Slaves);
				break;
			case TradingGameCityId.Kiev:
				list.Add(TradingGameGoodType.Fur);
				list.Add(TradingGameGoodType.Slaves);
				list.Add(TradingGameGoodType.Wax);
				break;
			case TradingGameCityId.Volgograd:
				list.Add(TradingGameGoodType.Fur);
				list.Add(TradingGameGoodType.Slaves);
				list.Add(TradingGameGoodType.HoneyPot);
				break;
			case TradingGameCityId.Birka:
				list.Add(TradingGameGoodType.Fur);
				list.Add(TradingGameGoodType.IronOre);
				break;
			case TradingGameCityId.Kaupang:
				list.Add(TradingGameGoodType.Timber);
				list.Add(TradingGameGoodType.SoapStone);
				list.Add(TradingGameGoodType.Whetstone);
				break;
			case TradingGameCityId.Hedeby:
				list.Add(TradingGameGoodType.Fur);
                list.Add(TradingGameGoodType.Whetstone);
				break;
			case TradingGameCityId.Paris:
				list.Add(TradingGameGoodType.Weapons);
				list.Add(TradingGameGoodType.Wine);
				list.Add(TradingGameGoodType.Glass);
				list.Add(TradingGameGoodType.Cloth);
				break;
			case TradingGameCityId.Rome:
				list.Add(TradingGameGoodType.Glass);
				list.Add(TradingGameGoodType.Wine);
				list.Add(TradingGameGoodType.Salt);
				break;
			case TradingGameCityId.Miklagaard:
				list.Add(TradingGameGoodType.Silk);
				list.Add(TradingGameGoodType.Spice);
				list.Add(TradingGameGoodType.Wine);
				list.Add(TradingGameGoodType.SilverBar);
				list.Add(TradingGameGoodType.Jewelry);
				list.Add(TradingGameGoodType.Brocade);
                list.Add(TradingGameGoodType.Glass);
				break;
			case TradingGameCityId.Tripoli:
				list.Add(TradingGameGoodType.Silk);
				list.Add(TradingGameGoodType.Spice);
				list.Add(TradingGameGoodType.Wine);
				list.Add(TradingGameGoodType.Jewelry);
				list.Add(TradingGameGoodType.Brocade);
				break;
			case TradingGameCityId.York:
				list.Add(TradingGameGoodType.Tin);
				list.Add(TradingGameGoodType.SilverOre);
				list.Add(TradingGameGoodType.Linen);
				list.Add(TradingGameGoodType.HoneyPot);
				break;
			case TradingGameCityId.Shetland_Isles:
				list.Add(TradingGameGoodType.SoapStone);
				list.Add(TradingGameGoodType.Wool);
				break;
			default:
				break;
		}
		return list;
	}


}
