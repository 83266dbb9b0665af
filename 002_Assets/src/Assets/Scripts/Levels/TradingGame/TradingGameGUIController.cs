/*
 * Runs the trading mini-game's GUI: a cargo bar with a score and two good icons, a cargo popup
 * about the current city, and a travel popup about a target city. Popup text comes from
 * InfoController variables, which are joined into localization keys. The travel yes button sends a
 * TradingGame_DoTravel signal to MainController. Several child references are looked up lazily on
 * first use, so methods work before any popup has been opened. Opening either popup closes the
 * other, and allowMouseClicks reports false while either one is enabled.
 */
using UnityEngine;

public class TradingGameGUIController : MonoBehaviour
{
    private UIPanel cargoPanel;
	
	//cargo
	private UILabel scoreLabel;
    private UISprite primaryGoodIcon;
    private UISprite secondaryGoodIcon;

    public UILabel timerLabel;
	
	//popup view
    private UIPanel cargoPopup;
	public UILabel cargoPopupCityLabel;
	public UILabel cargoPopupInformationHeader;
	public UILabel cargoPopupTextContentLabel;
	public UILabel cargoPopupCityStatusLabel;
	
	public UILabel cargoPopupPrimaryCargoHeader;
	public UILabel cargoPopupSecondaryCargoHeader;
	public UISprite cargoPopupPrimaryCargoIcon;
	public UISprite cargoPopupSecondaryCargoIcon;
	public UILabel cargoPopupPrimaryCargoLabel;
	public UILabel cargoPopupSecondaryCargoLabel;
	
	public UIImageButton closeButton;
	
	//city info popup view
	public UIPanel cityPopupPanel;
	public UILabel cityPopupHeader;
	public UILabel cityPopupTravelTimeLabel;
	public UILabel cityPopupCityInfoLabel;
	
	public UILabel cityPopupTravelPromptLabel;
	public UIButton travelYesButton;
	public UIButton travelNoButton;

	public UILabel cityPopupDemandHeader;
	public UILabel cityPopupSupplyHeader; 
	public UILabel cityPopupDemand1Label;
	public UILabel cityPopupDemand2Label;
	public UILabel cityPopupSupply1Label;
	public UILabel cityPopupSupply2Label;
 	public UISprite cityPopupDemand1Image;
	public UISprite cityPopupDemand2Image;
	public UISprite cityPopupSupply1Image;
	public UISprite cityPopupSupply2Image;
    public UILabel cityPopupInformationHeader;
	
	/// <summary>
	/// Blocks repeated travel signals. The yes button sets it, and only ShowTravelPopup clears it
	/// when it fills the popup again.
	/// </summary>
	bool buttonProcessing = false;

    public bool allowMouseClicks
    {
        get{
            // A cargo popup that has never been looked up counts as closed.
            bool cargoPopup = ( this.cargoPopup != null ) && ( this.cargoPopup.enabled );
            bool cityPopup = ( this.cityPopupPanel != null ) && ( this.cityPopupPanel.enabled );
            return !cargoPopup && !cityPopup;
        }
    }

    void Awake()
    {
        cargoPanel = transform.FindChild("CargoAnchor/Panel").GetComponent<UIPanel>();
		
		//localization....
		cargoPopupInformationHeader.text = Local.STR["Trading_CargoPopup_UsefulInfoHeader"];
		cargoPopupPrimaryCargoHeader.text = Local.STR["Trading_PrimaryCargoHeader"];
		cargoPopupSecondaryCargoHeader.text = Local.STR["Trading_SecondaryCargoHeader"];
		
		cityPopupTravelPromptLabel.text = Local.STR["Trading_CityPopup_TravelConfirmation"];
		cityPopupDemandHeader.text = Local.STR["Trading_CityPopup_DemandHeader"]; 
		cityPopupSupplyHeader.text = Local.STR["Trading_CityPopup_SupplyHeader"];
		travelYesButton.GetComponentInChildren<UILabel>().text = Local.STR["Trading_CityPopup_Yes_GoToCity"];
		travelNoButton.GetComponentInChildren<UILabel>().text = Local.STR["Trading_CityPopup_No_GoToCity"];
		
        // This header is optional and is only localized when it has been assigned.
        if (cityPopupInformationHeader != null)
        {
            cityPopupInformationHeader.text = Local.STR["Trading_CargoPopup_UsefulInfoHeader"];
        }
        
		travelYesButton.onPress = (pressed) =>
		{
			// The signal is sent once per popup showing, but the popup is hidden on every call of
			// this handler, including calls with pressed false or while a signal is already
			// processing.
			if (pressed && !buttonProcessing)
			{
				Debug.Log("start travel");
                MainController.get.SendSignal("TradingGame_DoTravel");
                buttonProcessing = true;
			}
			
			
			HideTravelPopup();

		};

		travelNoButton.onPress = (pressed) =>
		{
			HideTravelPopup();
		};
			
		// Outside the scene named Trading_Mini_Game, the cargo bar and the city popup are
		// deactivated.
		if( Application.loadedLevelName != "Trading_Mini_Game" )
		{
			cargoPanel.gameObject.SetActive( false );
			cityPopupPanel.gameObject.SetActive( false );
		}
		
	}
	
	void Start()
	{
	}
	
	/// <summary>
	/// Resets the bar for a new round: the panel is turned on, the cargo button is made unclickable
	/// and the score is set to 0.
	/// </summary>
	public void Show()
	{
		cargoPanel.enabled = true;
		EnableCargoButton( false );
		SetScore(0);
	}
	
	public void HideCargoPopup()
	{
		// Looks up the popup lazily, because it can be hidden before ToggleCargo has ever found
		// it.
		if (cargoPopup == null)
		cargoPopup = transform.FindChild("ModalAnchor/CargoHold").GetComponent< UIPanel >();
		
		cargoPopup.enabled = false;
	}
	
	public void SetScore( int score )
	{
        if (scoreLabel == null)
        {
            scoreLabel			= cargoPanel.transform.FindChild("Label").GetComponent<UILabel>();
        }
		
        scoreLabel.text = score.ToString();
	}
	
	public void SetGoods( string primaryImageName, string secondaryImageName )
	{
        if (primaryGoodIcon == null)
        {
		    primaryGoodIcon	= cargoPanel.transform.FindChild("Goods1").GetComponent < UISprite >();
        }
        if (secondaryGoodIcon == null)
        {
		    secondaryGoodIcon	= cargoPanel.transform.FindChild("Goods2").GetComponent < UISprite >();
        }

        // The Weapons and Tin ids are drawn with the Slaves and SilverOre sprites. The same
        // remapping is repeated wherever a good icon is set in this class.
        if (primaryImageName == "Trading_Item_Weapons")
        {
            primaryImageName = "Trading_Item_Slaves";
        }
        if (primaryImageName == "Trading_Item_Tin")
        {
            primaryImageName = "Trading_Item_SilverOre";
        }
        if (secondaryImageName == "Trading_Item_Weapons")
        {
            secondaryImageName = "Trading_Item_Slaves";
        }
        if (secondaryImageName == "Trading_Item_Tin")
        {
            secondaryImageName = "Trading_Item_SilverOre";
        }

		primaryGoodIcon.spriteName = primaryImageName;
		secondaryGoodIcon.spriteName = secondaryImageName;
		primaryGoodIcon.enabled = true;
		secondaryGoodIcon.enabled = true;
	}
	
	 /// <summary>
	 /// Reassigns the image button's handler on every call, replacing any earlier one; enable only
	 /// switches the collider that receives clicks.
	 /// </summary>
	 public void EnableCargoButton (bool enable) {
        cargoPanel.transform.FindChild("Image Button").GetComponent<BoxCollider>().enabled = enable;
        cargoPanel.transform.FindChild("Image Button").GetComponent<UIImageButton>().onPress = () => {
            ToggleCargo();
        };
    }
	
	void ToggleCargo()
	{
		if (cargoPopup == null)
		cargoPopup = transform.FindChild("ModalAnchor/CargoHold").GetComponent< UIPanel >();
		
		// Content is refreshed only when the popup opens, so it shows the variable values from
		// that moment. The travel popup is closed first.
		if (cargoPopup.enabled == false)
        {
            HideTravelPopup();
			SetupCargoPopup();
        }
		
        cargoPopup.enabled = !cargoPopup.enabled;
	}
	
	void SetupCargoPopup()
	{
		// The ids read here are joined into localization keys; for example, a city id X gives
		// Trading_CityName_X and Trading_CityInfo_X.
		string cityId = InfoController.get.GetVariable<string>("TradingGameVar_CurrentCityId");
        string statusId = InfoController.get.GetVariable<string>("TradingGameVar_CurrentCityStatusId");

        string cityName = Local.STR["Trading_CityName_" + cityId];
		cargoPopupCityLabel.text = string.Format( Local.STR["Trading_CargoPopup_CurrentCity"], cityName ); 

        string cityTextContent = Local.STR["Trading_CityInfo_" + cityId];
		cargoPopupTextContentLabel.text = cityTextContent;

        string cityStatusInfo = Local.STR["Trading_CityStatus_" + statusId];
        cargoPopupCityStatusLabel.text = string.Format(Local.STR["Trading_CargoPopup_CityStatusLabel"], cityStatusInfo);

		string primaryGoodName = Local.STR["Trading_GoodName_" + InfoController.get.GetVariable< string >("TradingGameVar_CurrentPrimaryGoodId")];
		string secondaryGoodName = Local.STR["Trading_GoodName_" + InfoController.get.GetVariable< string >("TradingGameVar_CurrentSecondaryGoodId")];
			
		string primaryIcon = "Trading_Item_" + InfoController.get.GetVariable< string >("TradingGameVar_CurrentPrimaryGoodId");
		string secondaryIcon = "Trading_Item_" + InfoController.get.GetVariable< string >("TradingGameVar_CurrentSecondaryGoodId");

        if (primaryIcon == "Trading_Item_Weapons")
        {
            primaryIcon = "Trading_Item_Slaves";
        }
        if (primaryIcon == "Trading_Item_Tin")
        {
            primaryIcon = "Trading_Item_SilverOre";
        }
        if (secondaryIcon == "Trading_Item_Weapons")
        {
            secondaryIcon = "Trading_Item_Slaves";
        }
        if (secondaryIcon == "Trading_Item_Tin")
        {
            secondaryIcon = "Trading_Item_SilverOre";
        }
			
		cargoPopupPrimaryCargoLabel.text = primaryGoodName;
		cargoPopupSecondaryCargoLabel.text = secondaryGoodName;
		cargoPopupPrimaryCargoIcon.spriteName = primaryIcon;
		cargoPopupSecondaryCargoIcon.spriteName = secondaryIcon;
		
		// Reassigned on each setup. The handler only closes the popup, so a press while it is
		// already closed does nothing.
		closeButton.onPress = delegate {
			if (cargoPopup.enabled)
			{
				ToggleCargo();
			}
		};
	}
	
	public void ShowTravelPopup()
	{
		//close cargo popup if open
		if (cargoPopup != null && cargoPopup.enabled)
		{
			cargoPopup.enabled = false;
		}
		cityPopupPanel.enabled = true;
		
		// These values come from the TargetCity variables, not from the current-city variables
		// used by the cargo popup.
		string cityId = InfoController.get.GetVariable<string>("TradingGameVar_TargetCityId");
		string cityNameNice = Local.STR["Trading_CityName_" + cityId];
		cityPopupHeader.text = cityNameNice;

		// Read as a string and inserted into the journey time format unchanged.
		string travelTime = InfoController.get.GetVariable<string>("TradingGameVar_TargetCityTravelTimeInDays");
		cityPopupTravelTimeLabel.text = string.Format(Local.STR["Trading_CityPopup_JourneyTime"], travelTime);


		string demand1 = InfoController.get.GetVariable<string>("TradingGameVar_TargetCityDemand1Id");
		string nice_demand1 = Local.STR["Trading_GoodName_" + demand1];
		string icon_demand1 = "Trading_Item_" + demand1;
        if (icon_demand1 == "Trading_Item_Weapons")
        {
            icon_demand1 = "Trading_Item_Slaves";
        }
        if (icon_demand1 == "Trading_Item_Tin")
        {
            icon_demand1 = "Trading_Item_SilverOre";
        }

		cityPopupDemand1Label.text = nice_demand1;
		cityPopupDemand1Image.spriteName = icon_demand1;
		
		string demand2 = InfoController.get.GetVariable<string>("TradingGameVar_TargetCityDemand2Id");
		string nice_demand2 = Local.STR["Trading_GoodName_" + demand2];
		string icon_demand2 = "Trading_Item_" + demand2;
        if (icon_demand2 == "Trading_Item_Weapons")
        {
            icon_demand2 = "Trading_Item_Slaves";
        }
        if (icon_demand2 == "Trading_Item_Tin")
        {
            icon_demand2 = "Trading_Item_SilverOre";
        }
		
		cityPopupDemand2Label.text = nice_demand2;
		cityPopupDemand2Image.spriteName = icon_demand2;


		string supply1 = InfoController.get.GetVariable<string>("TradingGameVar_TargetCitySupply1Id");
		string nice_supply1 = Local.STR["Trading_GoodName_" + supply1];
		string icon_supply1 = "Trading_Item_" + supply1;
        if (icon_supply1 == "Trading_Item_Weapons")
        {
            icon_supply1 = "Trading_Item_Slaves";
        }
        if (icon_supply1 == "Trading_Item_Tin")
        {
            icon_supply1 = "Trading_Item_SilverOre";
        }
		
		cityPopupSupply1Label.text = nice_supply1;
		cityPopupSupply1Image.spriteName = icon_supply1;

		string supply2 = InfoController.get.GetVariable<string>("TradingGameVar_TargetCitySupply2Id");
		string nice_supply2 = Local.STR["Trading_GoodName_" + supply2];
		string icon_supply2 = "Trading_Item_" + supply2;
        if (icon_supply2 == "Trading_Item_Weapons")
        {
            icon_supply2 = "Trading_Item_Slaves";
        }
        if (icon_supply2 == "Trading_Item_Tin")
        {
            icon_supply2 = "Trading_Item_SilverOre";
        }
		
		cityPopupSupply2Label.text = nice_supply2;
		cityPopupSupply2Image.spriteName = icon_supply2;

		//set city info text
		int textIndex = Mathf.RoundToInt( InfoController.get.GetVariable< float >("TradingGameVar_TargetCityRand") );
		string cityDescriptionFormat = Local.STR["Trading_CityPopup_CityDescriptionText_V" + (textIndex)];
		cityPopupCityInfoLabel.text = string.Format( cityDescriptionFormat, cityNameNice, nice_demand1, nice_demand2 );
		// Re-arms the yes button for this showing.
		buttonProcessing = false;



	}
	public void HideTravelPopup()
	{
		cityPopupPanel.enabled = false;
	}
}
