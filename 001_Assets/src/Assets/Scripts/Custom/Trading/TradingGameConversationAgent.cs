/*
 * A trading-game conversation agent that keeps its puppet at a fixed world position. After the
 * base start, a coroutine waits for the puppet to exist and then places it. When a conversation
 * stops, the agent waits for the slide to finish, puts both its own puppet and the trading
 * player's puppet back in place, and clears the talking flag.
 */
using System.Collections;
using UnityEngine;

public class TradingGameConversationAgent : SlideConversationAgent
{

    public Vector3 worldPosition = new Vector3(0f, 0f, -50f);

    bool _isTalkingToPlayer = false;

    public bool isTalkingToPlayer
    {
        get { return _isTalkingToPlayer; }
        set { _isTalkingToPlayer = value; }
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(Position());
    }

    IEnumerator Position()
    {
        // Polls once per frame until puppet is non-null.
        while (puppet == null)
        {
            yield return 0;
        }

        this.puppet.position = worldPosition;
    }

    #region Overrides
    protected override void DoStartConversation()
    {
        isTalkingToPlayer = true;
        base.DoStartConversation();
    }

    protected override void DoStopConversation()
    {
        base.DoStopConversation();
        StartCoroutine("ShortWait");
    }

    protected IEnumerator ShortWait()
    {
        // Waits 0.1 seconds past slideDuration before resetting positions.
        yield return new WaitForSeconds(slideDuration + 0.1f);
        this.puppet.position = worldPosition;
        // Requires an object named exactly TradingGamePlayer that carries a TradingGamePlayer
        // component.
        StartCoroutine(
            GameObject.Find("TradingGamePlayer")
            .GetComponent<TradingGamePlayer>()
            .Position()
            );
        isTalkingToPlayer = false;
    }
    #endregion


}
