using UnityEngine;


public class AchievementsController : MonoBehaviour
{
    private static AchievementsController instance = null;

	
    public Achievement[] achievements = new Achievement[0];


    public static AchievementsController get
    {
        get
        {
            // Loaded from Resources on first access and reused after.
            if(instance == null)
            {
                instance = (AchievementsController)Resources.Load ("Game Specific/EditMode/AchievementsController", typeof(AchievementsController));
            }

            return instance;
        }
    }
	
	
    /// <summary>
    /// Ignores leading and trailing whitespace on both sides and returns the first match, or null.
    /// A null signal, or an entry with a null signal, throws.
    /// </summary>
    public Achievement GetAchievement(string signal)
    {
        for(int i = 0; i < achievements.Length; ++i)
        {
            if(achievements[i].signal.Trim() == signal.Trim())
            {
                return achievements[i];	
            }
        }
		
        return null;
    }
	
	
    /// <summary>
    /// Counts every configured entry, including any duplicates.
    /// </summary>
    public int GetTotalNumberOfAchievements()
    {
        return achievements.Length;
    }
}


[System.Serializable]
public class Achievement
{
    //The icon to display in HUD
    public Texture2D icon;

    //The signal which triggers the unlocking of this achievement
    public string signal = "Achievement_";

    //The fields are the translations for the header/description of the achievement
    public string headerLookup = string.Empty;
    public string descriptionLookup = string.Empty;
}
