/*
 * Tracks the player's god choices as InfoController variables named "God_<name>_Selected", where
 * the name comes from the GodChoice entry whose god matches. HasGod reads that variable and SetGod
 * sets it. Choosing the Christian god for the first time clears the six Norse god variables first.
 * GodChoice holds an image and builds its localized text keys from its name.
 */
using UnityEngine;


public class GodsController : MonoBehaviour
{
    private static GodsController instance = null;
		

    //All the individual gods, fields must be set in inspector
    public GodChoice[] godChoices = new GodChoice[0];
	
	
    public static GodsController get
    {
        get
        {
            if(instance == null)
            {
                instance = (GodsController)Resources.Load ("Standard/EditMode/GodsController", typeof(GodsController));
            }

            return instance;
        }
    }
	
	
    public GodChoice GetGodChoice(God god)
    {
        for(int i = 0; i < godChoices.Length; ++i) 
        {
            if (god == godChoices[i].god) 
            {
                return godChoices[i];	
            }
        }

        return null;
    }

    /// <summary>
    /// For example, a choice named "Thor" checks the variable "God_Thor_Selected".
    /// </summary>
    public bool HasGod(God god)
    {
        GodChoice element = GetGodChoice(god);

        string elementName = string.Empty;

        if(element != null) 
        {	
            elementName = element.name;
        }

        return InfoController.get.IsVariableSet("God_"+elementName+"_Selected");
    }


    public void SetGod(God god)
    {
        GodChoice element = GetGodChoice(god);

        string elementName = string.Empty;

        if(element != null) 
        {	
            elementName = element.name;
        }

        // The Norse variables are cleared only when the Christian variable was not yet set, so
        // calling SetGod(Christian) again keeps any Norse gods chosen since.
        if(!InfoController.get.IsVariableSet("God_"+elementName+"_Selected"))
        {
            if(god == God.Christian)
            {
                SetupChristianGod();
            }
        }

        // Set on every call, whether or not it was already set.
        InfoController.get.SetVariable("God_"+elementName+"_Selected");
    }
	
	
    void SetupChristianGod()
    {
        InfoController.get.ClearVariable("God_Njord_Selected");
        InfoController.get.ClearVariable("God_Tyr_Selected");
        InfoController.get.ClearVariable("God_Freya_Selected");
        InfoController.get.ClearVariable("God_Thor_Selected");
        InfoController.get.ClearVariable("God_Frey_Selected");
        InfoController.get.ClearVariable("God_Frigg_Selected");
    }
}


[System.Serializable]
public class GodChoice
{
    //These fields are set manually
    public Texture2D image;
    public string name = string.Empty;
	
    public God god = God.Njord;
	
    /// <summary>
    /// Each text key is the configured name plus a suffix, such as "Thor_Choice_Header".
    /// </summary>
    public string header
    {
        get
        {
            return Local.STR[name+"_Choice_Header"];		
        }
    }
	
    public string description
    {
        get
        {
            return Local.STR[name+"_Choice_Description"];		
        }
    }
	
    public string shortDescription
    {
        get
        {
            return Local.STR[name+"_Info_ShortDescription"];		
        }
    }
}
