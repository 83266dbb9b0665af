using UnityEngine;

/// <summary>
/// What the Look modal shows of a thing: its localized header and description, and a model.
/// </summary>
[System.Serializable]
public class InspectionItem
{
    //These fields are set manually
    public InspectionID id;
    /// <summary>
    /// Both localized texts are looked up by this name plus a fixed suffix. For example, "Axe"
    /// reads the keys "Axe_Inspection_Header" and "Axe_Inspection_Description".
    /// </summary>
    public string name = string.Empty;
    public GameObject obj;

    public string header
    {
        get
        {
            return Local.STR[name + "_Inspection_Header"];
        }
    }

    public string description
    {
        get
        {
            return Local.STR[name + "_Inspection_Description"];
        }
    }
}
