/*
 * Loads the InspectionController asset from Resources on the first use of get and caches it.
 * GetItem walks the inspector-set items in order and returns the first one with a matching id, or
 * null if none matches.
 */
using UnityEngine;

public class InspectionController : MonoBehaviour
{
    private static InspectionController instance = null;
	
    public InspectionItem[] inspectionItems = new InspectionItem[0];
	
    //Helper function to get the inspection item with the correct id
    public InspectionItem GetItem(InspectionID id)
    {
        // If two items share an id, the earliest entry is returned.
        for(int i = 0; i < inspectionItems.Length; ++i)
        {
            if(inspectionItems[i].id == id)
            {
                return inspectionItems[i];
            }
        }
		
        return null;
    }
	
    public static InspectionController get
    {
        get
        {
            if(instance == null)
            {
                instance = (InspectionController)Resources.Load ("Standard/EditMode/InspectionController", typeof(InspectionController));
            }

            return instance;
        }
    }
}
