/*
 * A collectible coin that counts once per save. Firing sets a fired flag named after the object,
 * plays the sound and the pickup animation, updates the scene, chapter and score counters in
 * InfoController, refreshes the HUD and the character sheet, and destroys the coin after a delay.
 * The same flag makes canFire false and removes the coin on later loads, both at Start and again
 * two frames later. Switch tables map level names and chapter numbers to counter variables and
 * totals, and the sum over all scenes drives the coin achievement signals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoinTriggerBox : TriggerBox
{
    public string pickupAnimation = string.Empty;
    /// <summary>
    /// Seconds the coin stays after firing before it is destroyed.
    /// </summary>
    public float timeUntilDestroy = 2f;
    public AudioClip sound;

    public string soundName = "_coins_CoinFlipTossRing_S08FO";

    #region Overrides
    public override bool canFire
    {
        get
        {
            // The key depends on the object name, so two coins with the same name share one flag
            // and only the first pickup counts.
            var fired = InfoController.get.IsVariableSet("trigger_" + name + "_fired");
            return !fired;
        }
    }

    public override void Start()
    {
        oneShot = true;
        if (InfoController.get.IsVariableSet("trigger_" + name + "_fired"))
        {
            Destroy(gameObject);
        }

        // Checks again two frames later, so a fired flag that is set after Start still removes the
        // coin.
        StartCoroutine(WaitForInfoController());
    }

    IEnumerator WaitForInfoController()
    {
        yield return 0;
        yield return 0;
        if (InfoController.get.IsVariableSet("trigger_" + name + "_fired"))
        {
            Destroy(gameObject);
        }
    }
    #endregion

    #region Gathering Coins
    void IncrementCoinCount()
    {
        int totalSceneCoins = -1;
        int collectedSceneCoins = 0;
        // The increment must come before the read so the HUD shows the new count: picking up a
        // coin in Lindisfarne_Church with Coins_Lindisfarne at 4 shows 5 of 45.
        IncrementSceneSpecificCoins(Application.loadedLevelName);
        totalSceneCoins = GetTotalSceneCoins(Application.loadedLevelName);
        collectedSceneCoins = GetCollectedSceneCoins(Application.loadedLevelName);

        HUDController.singleton.inventoryPanel.SetCoin(collectedSceneCoins.ToString(), totalSceneCoins.ToString(), true);

        // Score
        int totalPlayerMultiplier = (GodsController.get.HasGod(God.Frey)) ? 2 : 1;
        InfoController.get.ModifyVariable("Stat_Score", 1f * totalPlayerMultiplier);

        // The chapter is stored as a float and rounded, so 2.0 gives chapter 2 and increments
        // Coins_Ch2.
        int chapter = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Chapter"));

        // The trading mini game has no chapter counter. Its scene also matches no scene counter,
        // so the HUD shows 0 of 0 there while the score still rises.
        if (Application.loadedLevelName != "Trading_Mini_Game")
        {
            IncrementChapterSpecificCoins(chapter);
        }

        #region COIN ACHIEVEMENTS
        int totalCoins = GetTotalCoinsOverAllScenes();

        // These are equality checks, so each signal goes out only on the pickup that brings the
        // seven-counter sum to that exact value.
        if (totalCoins == 18)
        {
            MainController.get.SendSignal("Achievement_Coin10");
        }
        else if (totalCoins == 45)
        {
            MainController.get.SendSignal("Achievement_Coin25");
        }
        else if (totalCoins == 90)
        {
            MainController.get.SendSignal("Achievement_Coin50");
        }
        else if (totalCoins == 180)
        {
            MainController.get.SendSignal("Achievement_Coin100");
        }
        #endregion

        // Update character sheet
        HUDController.singleton.characterSheetObject.GetComponent<CharacterSheetModalController>().UpdateCoinLabel();
    }

    /// <summary>
    /// Called from the trading-game cursor hover, where canFire stops repeated hovers from counting
    /// the coin twice.
    /// </summary>
    public void Fire()
    {
        if (canFire)
        {
            DoFire();
        }
    }

    protected override void DoFire()
    {
        // Set first, so canFire is already false before any counting and a second Fire in the same
        // frame does nothing.
        InfoController.get.SetVariable("trigger_" + name + "_fired");

        if (this.soundName != string.Empty)
        {
            AudioController.get.PlaySound(soundName);
        }

        IncrementCoinCount();

        // The animation is optional; without one the coin just waits out the delay and disappears.
        var a = gameObject.GetComponentInChildren<Animation>();
        if (a)
        {
            // Plays once instead of looping.
            a.wrapMode = WrapMode.Once;
            a.Play(pickupAnimation);
        }

        StartCoroutine(WaitToDestroy());
    }

    IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds(timeUntilDestroy);
        Destroy(gameObject);
    }

    void OnDrawGizmos()
    {
        // Draws the box collider in the scene view as a filled cube and a wire cube, placed at its
        // world-space center and rotated with the object.
        BoxCollider b = (BoxCollider)GetComponent(typeof(BoxCollider));
        if (b)
        {
            GizmoUtilities.DrawCube(transform.TransformPoint(b.center), b.size, transform.rotation, Color.black, 0.4f);
            GizmoUtilities.DrawWireCube(transform.TransformPoint(b.center), b.size, transform.rotation, Color.black, 0.8f);
        }
    }

    // Increment scene coin counter from fresh new pickup
    void IncrementSceneSpecificCoins(string scene)
    {
        // Sub-scenes share their parent's counter: Lindisfarne_Church adds to Coins_Lindisfarne
        // and Village_ChiefsHut adds to Coins_Village. A scene with no matching case changes no
        // counter.
        string coinVariable = "";

        switch (scene)
        {

            case "Dannevirke":
                coinVariable = "Coins_Dannevirke";
                break;
            case "English_Beach":
                coinVariable = "Coins_EnglishBeach";
                break;
            case "Lindisfarne":
                coinVariable = "Coins_Lindisfarne";
                break;
            case "Lindisfarne_Church":
                coinVariable = "Coins_Lindisfarne";
                break;
            case "Prison_Break":
                coinVariable = "Coins_PrisonBreak";
                break;
            case "Village":
                coinVariable = "Coins_Village";
                break;
            case "Village_ChiefsHut":
                coinVariable = "Coins_Village";
                break;
            case "VillageNight":
                coinVariable = "Coins_VillageNight";
                break;
            case "VillageWinter":
                coinVariable = "Coins_VillageWinter";
                break;
            default:
                break;
        }
        if (coinVariable != string.Empty)
        {
            InfoController.get.ModifyVariable(coinVariable, 1f);
        }
    }

    // Increment chapter coin counter from fresh new pickup
    void IncrementChapterSpecificCoins(int chapter)
    {
        string coinVariable = "";

        // A chapter outside 1 to 5 logs a warning and changes no counter.
        switch (chapter)
        {

            case 1:
                coinVariable = "Coins_Ch1";
                break;
            case 2:
                coinVariable = "Coins_Ch2";
                break;
            case 3:
                coinVariable = "Coins_Ch3";
                break;
            case 4:
                coinVariable = "Coins_Ch4";
                break;
            case 5:
                coinVariable = "Coins_Ch5";
                break;
            default:
                Debug.LogWarning("unhandled chapter for coins " + chapter);
                break;
        }

        if (coinVariable != string.Empty)
        {
            InfoController.get.ModifyVariable(coinVariable, 1f);
        }
    }

    // Declare total coin available in each scene
    int GetTotalSceneCoins(string scene)
    {
        // Fixed per-scene totals used as the HUD denominator. Sub-scenes report their parent
        // scene's total, and unlisted scenes report 0.
        switch (scene)
        {
            case "Dannevirke":
                return 25;
            case "English_Beach":
                return 15;
            case "Lindisfarne":
                return 45;
            case "Lindisfarne_Church":
                return 45;
            case "Prison_Break":
                return 20;
            case "Village":
                return 35;
            case "Village_ChiefsHut":
                return 35;
            case "VillageNight":
                return 25;
            case "VillageWinter":
                return 15;
            default:
                return 0;
        }
    }

    int GetTotalChapterCoins(int chapter)
    {
        switch (chapter)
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
            default:
                return 0;
        }

    }

    // Fetch total coins from variable
    int GetCollectedSceneCoins(string scene)
    {
        // Reads the counter that IncrementSceneSpecificCoins writes, rounded from its stored
        // float, so both switches must list the same scene-to-variable pairs.
        switch (scene)
        {
            case "Dannevirke":
                return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Dannevirke"));
            case "English_Beach":
                return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_EnglishBeach"));
            case "Lindisfarne":
                return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Lindisfarne"));
            case "Lindisfarne_Church":
                return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Lindisfarne"));
            case "Prison_Break":
                return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_PrisonBreak"));
            case "Village":
                return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Village"));
            case "Village_ChiefsHut":
                return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Village"));
            case "VillageNight":
                return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_VillageNight"));
            case "VillageWinter":
                return Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_VillageWinter"));
            default:
                return 0;
        }
    }

    // Fetch total coins from variable
    int GetCollectedChapterCoins(int chapter)
    {
        switch (chapter)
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
            default:
                return 0;
        }
    }

    int GetTotalCoinsOverAllScenes()
    {
        // Sums the seven scene counters. Sub-scenes are already folded into their parents and
        // chapter counters are left out, so no coin is counted twice.
        int dannevirke = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Dannevirke"));
        int englishBeach = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_EnglishBeach"));
        int lindisfarne = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Lindisfarne"));
        int prisonBreak = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_PrisonBreak"));
        int village = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_Village"));
        int villageNight = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_VillageNight"));
        int villageWinter = Mathf.RoundToInt(InfoController.get.GetVariable<float>("Coins_VillageWinter"));
        return (dannevirke + englishBeach + lindisfarne + prisonBreak + village + villageNight + villageWinter);
    }
    #endregion
}
