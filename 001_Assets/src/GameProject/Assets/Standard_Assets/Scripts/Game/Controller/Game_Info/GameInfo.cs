/*
 * Gives access to a single GameInfo component, loaded from Resources on the first use of get and
 * kept in a static field after that.
 */
using UnityEngine;

public class GameInfo : MonoBehaviour
{
    public void Clear()
    {
    }
	
    private static GameInfo instance = null;

    public static GameInfo get
    {
        get
        {
            if(instance == null)
            {
                instance = (GameInfo)Resources.Load ("Game Specific/EditMode/GameInfo", typeof(GameInfo));
            }

            return instance;
        }
    }
}
