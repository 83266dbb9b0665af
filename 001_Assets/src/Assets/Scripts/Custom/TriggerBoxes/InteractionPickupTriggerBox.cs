/*
 * A proximity trigger that removes itself if its fired flag is already set, checking at start and
 * again two frames later. Firing runs the base behavior, plays the optional clip and, after
 * delayUntilDestroy seconds, destroys the object only when its name contains Hammer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InteractionPickupTriggerBox : ProximityTriggerBox
{
    public InteractionType interactionType;
    public string chronoSuccessVariable = string.Empty;
    public InspectionID inspectionID;
    public bool isAnachronistic;
    public float delayUntilDestroy;
    public int chronoSuccessValue = 0;
    public AudioClip sound;

    #region Overrides
    public override void Start()
    {
        base.Start();

        if (InfoController.get.IsVariableSet("trigger_" + name + "_fired"))
        {
            Destroy(gameObject);
        }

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

    /// <summary>
    /// True only for LookAndPickup; LookOnly gives false.
    /// </summary>
    public bool isPickupable
    {
        get { return interactionType == InteractionType.LookAndPickup; }
    }

    protected override void DoFire()
    {
        base.DoFire();
        if (sound != null)
        {
            AudioController.get.PlaySound(sound);
        }
        StartCoroutine(DoDestroy());
    }

    IEnumerator DoDestroy()
    {
        yield return new WaitForSeconds(delayUntilDestroy);
        // Objects without Hammer in their name stay in the scene after firing.
        if (gameObject.name.Contains("Hammer"))
        {
            Destroy(gameObject);
        }
    }
    #endregion
}
