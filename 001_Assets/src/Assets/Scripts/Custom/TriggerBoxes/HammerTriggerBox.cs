/*
 * A hammer pickup that fires once per save, keyed by a fired flag named after the object, and is
 * destroyed at Start if that flag is already set. Firing sets the flag, plays the optional clip,
 * advances two hammer counters, plays the optional pickup animation once, and destroys the object
 * after timeUntilDestroy seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HammerTriggerBox : TriggerBox
{
    public string pickupAnimation = string.Empty;
    public float timeUntilDestroy = 2f;
    public AudioClip sound;
    public InspectionID inspectionID;
    public bool isAnachronistic;

    #region Overrides
    public override bool canFire
    {
        get
        {
            bool fired = InfoController.get.IsVariableSet("trigger_" + name + "_fired");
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
    }
    #endregion

    #region Gathering hammer charges
    void IncrementHammerCount()
    {
        // This is only the maximum shown on the stats panel; the gathered count is not capped
        // here.
        var max = 9;
        var hammerCountCurrent = Mathf.RoundToInt(InfoController.get.GetVariable<float>("TotalGatheredHammerCount"));
        // TotalGatheredHammerCount drives the milestones below, while HammerCount is a separately
        // stored tally that also rises by one.
        var hammerCountNew = hammerCountCurrent + 1;

        var hammerCountCurrentUse = Mathf.RoundToInt(InfoController.get.GetVariable<float>("HammerCount"));
        var hammerCountNewUse = hammerCountCurrentUse + 1;

        // On the first hammer ever, shows the intro notification and sends the HammerTime
        // achievement signal.
        if (hammerCountNew == 1)
        {
            HUDController.singleton.modal.notification.Show(
                Local.STR["HammerIntro_Header"],
                Local.STR["HammerIntro_Text"]
                );

            MainController.get.SendSignal("Achievement_HammerTime");
        }

        // Every third hammer offers a religion tier: counts 3, 6 and 9 give tiers 1, 2 and 3.
        if (hammerCountNew % 3 == 0)
        {
            int tier = hammerCountNew / 3;
            GameGUI.get.ShowReligionTierChoice(tier);
        }

        // Both counters are written after the milestone checks, and those checks use the newly
        // computed value rather than the stored one.
        InfoController.get.SetVariable("HammerCount", hammerCountNewUse);
        InfoController.get.SetVariable("TotalGatheredHammerCount", hammerCountNew);

        HUDController.singleton.statsPanel.SetItem(
            hammerCountNew,
            max,
            true
        );
    }

    public void Fire()
    {
        if (canFire)
        {
            DoFire();
        }
    }

    protected override void DoFire()
    {
        // Set before counting so canFire is false for any further Fire call.
        InfoController.get.SetVariable("trigger_" + name + "_fired");

        if (sound)
        {
            AudioController.get.PlaySound(sound);
        }

        IncrementHammerCount();

        Animation a = gameObject.GetComponentInChildren<Animation>();
        if (a && pickupAnimation != string.Empty)
        {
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
        BoxCollider b = (BoxCollider)GetComponent(typeof(BoxCollider));
        if (b)
        {
            GizmoUtilities.DrawCube(transform.TransformPoint(b.center), b.size, transform.rotation, Color.black, 0.4f);
            GizmoUtilities.DrawWireCube(transform.TransformPoint(b.center), b.size, transform.rotation, Color.black, 0.8f);
        }
    }
    #endregion
}
