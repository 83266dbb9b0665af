/*
 * Fills the chapter-ending screen once in Start with the chapter's localized header and text, the
 * score, trophies earned out of all achievements, hammers, this chapter's coins against a fixed
 * total, and the religion icon and label. Most values are InfoController float variables rounded
 * to int; the trophy total comes from AchievementsController and the religion from GodsController.
 * The chapter's story achievement signal is sent last.
 */
using UnityEngine;


public class ChapterEndingSetLabels : MonoBehaviour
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
    public UILabel endingHeader;
    public UILabel endingText;
	
	
    void Start()
    {
        // Chapter is stored as a float, so rounding turns 2.0 into 2, which then builds keys such
        // as "ChapterEnding_2_Header".
        int chapter = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Chapter"));
		
        string header = Local.STR["ChapterEnding_"+chapter+"_Header"];
        string text = Local.STR["ChapterEnding_"+chapter+"_Text"];
		
        endingHeader.text = header;
        endingText.text = text;
		
        pointsHeader.text = Local.STR["Ending_PointsLabel"];
        pointsValue.text = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Stat_Score")).ToString();
  		
        int numberOfTrophiesEarned = Mathf.RoundToInt(InfoController.get.GetVariable<float>("NumAchievements"));
        int maxNumberOfTrophies = AchievementsController.get.GetTotalNumberOfAchievements();
		
        // Ending_TrophiesLabel is used as a format string, with the earned count filling {0} and
        // the total filling {1}.
        trophiesValue.text = string.Format(Local.STR["Ending_TrophiesLabel"], numberOfTrophiesEarned, maxNumberOfTrophies);
        hammersValue.text = Mathf.RoundToInt(InfoController.get.GetVariable<float>("TotalGatheredHammerCount")).ToString();
        coinsValue.text = GetCollectedChapterCoins(chapter).ToString()+"/"+GetTotalChapterCoins(chapter).ToString();
  		
        // Only the Christian choice is checked; any other state shows the Aesir icon and label,
        // and exactly one of the two sprites is enabled.
        bool hasChristian = GodsController.get.HasGod(God.Christian);
  		
        religionAesir.enabled = !hasChristian;
        religionChristianity.enabled = hasChristian;
        religionValue.text = hasChristian ? Local.STR["Religion_Christianity"] : Local.STR["Religion_Aesir"];
        // Sent after all labels are set; chapter 3, for example, sends "Achievement_Story_3".
        MainController.get.SendSignal("Achievement_Story_"+chapter);
    }
	
	
    /// <summary>
    /// Maps chapters 1 to 5 to their Coins_ChN variable; any other chapter gives 0.
    /// </summary>
    int GetCollectedChapterCoins(int chapter)
    {
        switch(chapter)
        {
            case 1:
            return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Ch1"));
			
            case 2:
            return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Ch2"));
			
            case 3:
            return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Ch3"));
			
            case 4:
            return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Ch4"));
			
            case 5:
            return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Ch5"));
        }
		
        return 0;
    }
	
	
    /// <summary>
    /// Fixed per-chapter coin totals used as the denominator: 12 coins collected in chapter 3 shows
    /// "12/45", and an unknown chapter shows "0/0".
    /// </summary>
    int GetTotalChapterCoins(int chapter)
    {
        switch(chapter)
        {
            case 1:
            return 45;
            case 2:
            return 60;
            case 3:
                return 45;
            case 4:
            return 15;
            case 5:
            return 15;
        }
		
        return 0;
    }


    //Not in use
    string  GetChapterQuote(int chapter)
    {
        switch(chapter)
        {
            case 1:
            return Local.STR["Ending_Chapter1_Quote"];
            
            case 2:
            return Local.STR["Ending_Chapter2_Quote"];
            
            case 3:
            return Local.STR["Ending_Chapter3_Quote"]; 
            
            case 4:
            return Local.STR["Ending_Chapter4_Quote"]; 
        }
		
        return string.Empty;
    }
}
