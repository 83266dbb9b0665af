/*
 * Action that loads another level, optionally behind a randomly chosen background texture. The
 * constructor resolves two special level names from InfoController variables, and Init can resolve
 * a third form at run time. Init then sends an exit signal for the current level, starts the load
 * through LevelLoader and finishes at once. Storage flattens the texture array into numbered keys.
 */
using System.Collections;
using UnityEngine;

public class LoadLevelAction : AgentAction
{
	/// <summary>
	/// Holds the name as resolved by the constructor; the storage setter restores it without
	/// resolving again.
	/// </summary>
	private string   level               = string.Empty;
	private string[] backgroundTextures  = new string[0];
	
	public LoadLevelAction() : this(string.Empty)
	{
	}
	
	public LoadLevelAction(string level) : this(level,new string[0])
	{
	}
	
	public LoadLevelAction(string level, string[] backgroundTextures)
	{
		string levelResolved = level;
		if (levelResolved == "Ending_Chapter")
		{
			// Example: a Chapter value of 2.6 rounds to 3, giving "Ending_Chapter_3"; the variable
			// is read when the action is built, not when it runs.
			int chapter = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Chapter"));
			levelResolved += "_" + chapter;
		}
		else if (levelResolved == "Ending")
		{
			// "Ending" picks the Christianity ending only when God_Christian_Selected is set.
			if (!InfoController.get.IsVariableSet("God_Christian_Selected"))
			{
				levelResolved = "Ending_Aesir";
			}
			else
			{
				levelResolved = "Ending_Christianity";
			}
		}
		
		
		
		this.level = levelResolved;
		this.backgroundTextures = backgroundTextures;
	}
	
	public override void Init (Agent agent)
	{
		base.Init(agent);
		
		// Sent before the load starts; a current level "Level1" gives "s_Level1Exit".
		MainController.get.SendSignal("s_" + Application.loadedLevelName + "Exit");
		
		string levelName = level;
		if (level.StartsWith("@"))
		{
			// A leading "@" names an InfoController variable that holds the level: "@Next" reads
			// variable "Next".
			levelName = InfoController.get.GetVariable<string>(level.Substring(1,level.Length-1));
		}
		
		// Random.Range with int arguments excludes the maximum, so the index stays inside the
		// array; an empty array gives an empty name.
		string randomized = backgroundTextures.Length > 0 ? backgroundTextures[Random.Range(0,backgroundTextures.Length)] : string.Empty;
		// The plain load is used when no texture was picked or AssetController doesn't know the
		// name.
		Texture2D background = AssetController.get.HasTexture2D(randomized) ? AssetController.get.GetTexture2DByName(randomized) : null;
		if (background)
		{
			LevelLoader.get.Load(levelName,background);
		}
		else {
			LevelLoader.get.Load(levelName);
		}
		
		isDone = true;
	}
	
	public override void Done (Agent agent)
	{
		base.Done(agent);
	}

    public override string ToString()
    {
        return string.Format("LoadLevelAction: Level: {0}, Using background(s): {1}",this.level,backgroundTextures.Length > 0);
    }

    public override string storageID
    {
        get { return this.GetType().ToString(); }
    }

    public override Hashtable storageData
    {
        get {
            Hashtable table = base.storageData;
            table["level"] = this.level;
            // The length goes in first so the setter knows how many numbered keys to read: two
            // textures give backgroundTexture0 and backgroundTexture1.
            table["backgroundTexturesLength"] = this.backgroundTextures.Length;
            for(int i = 0; i < this.backgroundTextures.Length; i++)
            {
                table["backgroundTexture" + i] = this.backgroundTextures[i];
            }
            return table;
        }
        set {
            base.storageData = value;
            this.level = (string)value["level"];
            int length = (int)value["backgroundTexturesLength"];
            this.backgroundTextures = new string[length];
            for(int i = 0; i < length; i++)
            {
                this.backgroundTextures[i] = (string)value["backgroundTexture" + i];
            }
        }
    }

    public override Hashtable storageDataDefaults
    {
        get {
            Hashtable table = base.storageDataDefaults;
            table["level"] = string.Empty;
            // No numbered keys are needed, since a length of 0 reads none.
            table["backgroundTexturesLength"] = 0;
            return table;
        }
    }

}
