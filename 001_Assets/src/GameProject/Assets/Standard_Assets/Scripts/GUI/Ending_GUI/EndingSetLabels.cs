/*
 * Fills the final ending screen in Start with totals for the whole game: score, trophies out of
 * all achievements, hammers out of 9, coins summed over seven scenes out of 180, and the chosen
 * religion. It then sends "Achievement_Story_5".
 */
using UnityEngine;


public class EndingSetLabels : MonoBehaviour
{
    //Religion symbols
    public UISprite religionAesir;
    public UISprite religionChristianity;
    
    //Labels
    public UILabel pointsHeader;
    public UILabel pointsValue;
    public UILabel coinsValue;
    public UILabel trophiesValue;
    public UILabel hammersValue;
    public UILabel religionValue;
	
	
    void Start()
    {
        pointsHeader.text = Local.STR["Ending_PointsLabel"];
        pointsValue.text = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Stat_Score")).ToString();
		
        int numberOfTrophiesEarned = Mathf.RoundToInt(InfoController.get.GetVariable<float>("NumAchievements"));
        int maxNumberOfTrophies = AchievementsController.get.GetTotalNumberOfAchievements();
		
        trophiesValue.text = string.Format(Local.STR["Ending_TrophiesLabel"], numberOfTrophiesEarned, maxNumberOfTrophies);
        // Hammers and coins use fixed denominators here, 9 and 180, not the per-chapter totals of
        // the chapter screen.
        hammersValue.text = Mathf.RoundToInt(InfoController.get.GetVariable<float>("TotalGatheredHammerCount")).ToString()+"/9";
        coinsValue.text = GetTotalCoinsOverAllScenes().ToString()+"/"+180.ToString();
		
        // Same religion rule as the chapter screen: Christian shows its own icon and label, and
        // anything else shows Aesir.
        bool hasChristian = GodsController.get.HasGod(God.Christian);
		
        religionAesir.enabled = !hasChristian;
        religionChristianity.enabled = hasChristian;
        religionValue.text = hasChristian ? Local.STR["Religion_Christianity"] : Local.STR["Religion_Aesir"];
        MainController.get.SendSignal("Achievement_Story_5");
    }
	
	
    /// <summary>
    /// Each scene's coin variable is rounded before summing; for example 30, 25, 40, 10, 35, 15 and
    /// 5 add up to 160, shown as "160/180".
    /// </summary>
    int GetTotalCoinsOverAllScenes()
    {
        int dannevirke = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Dannevirke"));
        int englishBeach = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_EnglishBeach"));
        int lindisfarne = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Lindisfarne"));
        int prisonBreak = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_PrisonBreak"));
        int village = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Village"));
        int villageNight = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_VillageNight"));
        int villageWinter = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_VillageWinter"));

        return dannevirke + englishBeach + lindisfarne + prisonBreak + village + villageNight + villageWinter;
    }
}
