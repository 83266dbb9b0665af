/*
 * Lists the player's achievements on the right panel. Setup destroys the previous entries, reads
 * the count and each "Sprite|Description" entry from InfoController, and creates one prefab under
 * the grid per valid entry. It also sets the header text for none, one or many. Awake and
 * ShowTrophies both rebuild the list, and Update repositions the grid every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class RightPanelController : MonoBehaviour 
{
    public UIPanel trophyPanel;
    public UILabel headerLabel;

    public UIGrid trophiesGridParent; // E.g. scroll view grid
    public GameObject trophyPrefab;

    /// <summary>
    /// Entries created by the last Setup. They are destroyed at the start of the next Setup so
    /// entries are not duplicated.
    /// </summary>
    private List<GameObject> shownTrophies = new List<GameObject>();

    private void Awake()
    {
        Setup();
    }

    public void ShowTrophies()
    {
        Setup();
        trophyPanel.enabled = true;
    }

    private void Update()
    {
        trophiesGridParent.Reposition();
    }

    /// <summary>
    /// Setup and update trophies
    /// </summary>
    private void Setup()
    {
        foreach (GameObject trophy in shownTrophies)
        {
            GameObject.Destroy(trophy);
        }
        shownTrophies = new List<GameObject>();
        trophiesGridParent.Reposition();

        // The count is stored as a float and rounded. Zero or a negative value selects the "none"
        // header and creates no entries.
        int count = Mathf.RoundToInt(InfoController.get.GetVariable<float>("NumAchievements"));

        string headertext = string.Empty;
        if (count < 1)
        {
            headertext = Local.STR["GUI_Trophies_Header_None"];
        }
        else if (count == 1)
        {
            headertext = Local.STR["GUI_Trophies_Header_Single"];
        }
        else
        {
            headertext = string.Format(Local.STR["GUI_Trophies_Header"], count);
        }

        headerLabel.text = headertext;

        // Get trophy icon per data
        for (int i=0; i<count; i++)
        {
            // The info gallery contains a value as following
            // Sprite|Description
            string msg = InfoController.get.GetVariable<string>("Achievement" + (i+1).ToString());
            // For example, "star|Won the race" sets the sprite to star and the label text to "Won
            // the race". Entries with no bar or more than one bar are skipped, but numbering still
            // moves on to the next Achievement variable.
            string[] split = msg.Split(new char[]{'|'});

            if (split.Length != 2)
            {
                // Bad content, skip
                Debug.LogWarning("There should be only 2 parts to this achievement seperated by | !! : " + msg);
            }
            else
            {
                GameObject clone = GameObject.Instantiate(trophyPrefab, trophiesGridParent.transform.position, Quaternion.identity) as GameObject;
                // After reparenting, the scale is reset to one so the entry takes the grid's
                // scale.
                clone.transform.parent = trophiesGridParent.transform;

                UILabel trophyLabel = clone.GetComponentInChildren<UILabel>();
                trophyLabel.text = split[1];

                UISprite trophySprite = clone.GetComponentInChildren<UISprite>();
                trophySprite.spriteName = split[0];

                clone.transform.localScale = Vector3.one;

                shownTrophies.Add(clone);
            }
        }

        trophiesGridParent.Reposition();
    }

    /// <summary>
    /// Pressing this panel rotates the wheel to bring it to the front.
    /// </summary>
    private void OnPress(bool isDown)
    {
        if (isDown)
            HUDController.singleton.optionsPanel.SwitchTo(OptionsPanelController.Target.Right);
    }
}
