/*
 * A trigger box that stays alive until the variable it names equals variableValue, then removes
 * itself. If that already holds at start, it is destroyed at once; otherwise a coroutine checks
 * once per frame. Enter, stay and exit events fire it only when the event matches triggerType, no
 * level is loading, and the collider carries a Puppet whose agent is a GamePlayer.
 */
using System.Collections;
using UnityEngine;

public class ListenerTriggerBox : TriggerBox
{
    public int variableValue = 1;

    #region Overrides
    public override void Start()
    {
        base.Start();
        if (IsReady())
        {
            Destroy(gameObject);
        }
        else
        {
            StartCoroutine(DoListening());
        }
    }

    bool IsReady()
    {
        // The float variable is rounded before the comparison, so with variableValue 1 a stored
        // 0.6 or 1.4 counts as ready.
        return Mathf.RoundToInt(InfoController.get.GetVariable<float>(variable)) == variableValue;
    }

    protected IEnumerator DoListening()
    {
        bool ready = false;
        // Yields before the first check, so the earliest removal happens on the next frame.
        do
        {
            yield return 0;
            ready = IsReady();
        }
        while (!ready);

        Destroy(gameObject);
    }
    #endregion

    #region TRIGGERS

    void OnTriggerEnter(Collider other)
    {
        if (!MainController.get.isLoading)
        {
            Puppet p = other.gameObject.GetComponentInChildren<Puppet>();
            if (triggerType == AREA_TRIGGER_TYPE.ENTER)
            {
                if (p != null && p.agent is GamePlayer)
                {
                    Fire();
                }
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (!MainController.get.isLoading)
        {
            Puppet p = other.gameObject.GetComponentInChildren<Puppet>();
            if (triggerType == AREA_TRIGGER_TYPE.STAY)
            {
                if (p != null && p.agent is GamePlayer)
                {
                    Fire();
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!MainController.get.isLoading)
        {
            Puppet p = other.gameObject.GetComponentInChildren<Puppet>();
            if (triggerType == AREA_TRIGGER_TYPE.EXIT)
            {
                if (p != null && p.agent is GamePlayer)
                {
                    Fire();
                }
            }
        }
    }
    #endregion
}
