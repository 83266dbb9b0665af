/*
 * Keeps the HUD coin counter in step with the loaded scene. On start, or when asked, it reads how
 * many coins are already collected and the scene's fixed total, and shows them as
 * "collected/total", or blank where the scene has no coins. SetCoin writes the label directly and
 * spins the 3D coin model one full turn, ignoring new spins while one is running. Loading a level
 * resets the gathered-this-scene variable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

public class InventoryPanelController : MonoBehaviour 
{

	UILabel coinLabel;
	GameObject coin;
	bool coinAnimating = false;

	public UIImageButton characterSheetButton;

	void OnLevelWasLoaded()
	{
		InfoController.get.SetVariable("CoinsGatheredThisScene", 0);
	}
	
	void Awake()
	{
		
	}
	// Use this for initialization
	void Start () {
		StartCoroutine(Setup());
	
	}

	public void SetupCoins()
	{
		StartCoroutine(Setup());
	}

	IEnumerator Setup(){
		// The two frame waits put off the lookups below; if the named objects still don't exist by
		// then, Find returns null and GetComponent throws.
		yield return 0;
		yield return 0;
		coinLabel = GameObject.Find("CoinLabel").GetComponent<UILabel>();
		coin = GameObject.Find("UICoinModel");
		coinAnimating = false;

		// For example, in Village with Coins_Village at 12.4, the label reads 12/35; an unlisted
		// scene gets a total of 0 and an empty label.
		int maxCoins = -1;
		int coinsAlreadyCollected = 0;
		coinsAlreadyCollected = GetCollectedSceneCoins(Application.loadedLevelName);
		maxCoins = GetTotalSceneCoins(Application.loadedLevelName);
		if(maxCoins> 0) 
			coinLabel.text = coinsAlreadyCollected +"/"+maxCoins;
		else
			coinLabel.text = string.Empty;
		
		// This assigns the handler rather than adding it, so repeated SetupCoins calls still leave
		// only one handler.
		characterSheetButton.onPress = delegate(){
			HUDController.singleton.modal.characterSheet.Toggle();
		};
	}

	public void SetCoin(string count, string total, bool animate = true)
	{
		// The label is looked up on every call, so the text updates even before Setup runs; the
		// spin still needs Setup to have found the coin model.
		coinLabel = GameObject.Find("CoinLabel").GetComponent<UILabel>();
		coinLabel.text = count+"/"+total;
		if(coin != null && animate && !coinAnimating) {
			Quaternion from_rotation = coin.transform.rotation;
			Vector3 from = from_rotation.eulerAngles;
			Vector3 to = from;
			// Adding 360 to the yaw gives one full turn; for example, from y = 90 the tween runs
			// to 450 over one second.
			to.y += 360;
			coinAnimating = true;
			Tweening.Tween(this, 
						   1.0f, 
						   Tweening.Type.ExpoEaseInOut, 
						   delegate(TweenState tweener){
								
								coin.transform.rotation = tweener.FromToRotation(from,to);
							}, 
						   new TweenConfig { 
								onComplete = delegate { 
														coinAnimating = false; 
													  }
						   });
		}
	}

	/// <summary>
	/// Coin totals are fixed per scene name; the church and chief's hut scenes share the totals of
	/// Lindisfarne and Village.
	/// </summary>
	int GetTotalSceneCoins(string scene)
	{
		switch(scene)
		{
		case "Dannevirke":
			return 25;
		case "English_Beach":
			return 15;
		case "Lindisfarne":
			return 45;
		case "Lindisfarne_Church":
			return 45;
		case "Prison_Break":
			return 20;
		case "Village":
			return 35;
		case "Village_ChiefsHut":
			return 35;
		case "VillageNight":
			return 25;
		case "VillageWinter":
			return 15;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Rounds the stored float count, so 12.6 becomes 13; sub-scenes read their parent scene's
	/// variable, and unknown scenes count 0.
	/// </summary>
	int GetCollectedSceneCoins(string scene)
	{
		switch(scene)
		{
		case "Dannevirke":
			return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Dannevirke"));
		case "English_Beach":
			return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_EnglishBeach"));
		case "Lindisfarne":
			return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Lindisfarne"));
		case "Lindisfarne_Church":
			return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Lindisfarne"));
		case "Prison_Break":
			return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_PrisonBreak"));
		case "Village":
			return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Village"));
		case "Village_ChiefsHut":
			return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Village"));
		case "VillageNight":
			return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_VillageNight"));
		case "VillageWinter":
			return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_VillageWinter"));
		default:
			return 0;
		}
	}
}
