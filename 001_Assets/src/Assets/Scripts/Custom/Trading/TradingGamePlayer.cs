/*
 * A trading-game player that registers itself as Player.instance on Awake and leaves the per-frame
 * puppet update empty. Position moves the puppet to a fixed world point once the puppet exists.
 * Talk starts a conversation with the named agent after half a second. SpeakCard speaks the text
 * through the animation controller and passes ListenToCard as its callback, and ListenToCard stops
 * the speech and plays the listen animation.
 */
using System.Collections;
using UnityEngine;

public class TradingGamePlayer : Player
{
    public Vector3 worldPosition = new Vector3(0f, 0f, -50f);

    protected override void Awake()
    {
        Player.instance = this;
        Init();
    }

    public IEnumerator Position()
    {
        while (puppet == null)
        {
            yield return 0;
        }

        puppet.position = worldPosition;
    }

    #region Trading Stuff

    string agentName = string.Empty;

    [ContextMenu("TalkToNPC")]
    public void Talk(string name)
    {
        this.agentName = name;
        StartCoroutine(TalkToDude());
    }

    IEnumerator TalkToDude()
    {

        yield return new WaitForSeconds(0.5f);
        TalkTo(agentName, true);

    }

    public override void UpdatePuppet()
    {
    }
    #endregion

    public void SpeakCard(string text)
    {
        if (animationController)
        {
            animationController.Speak(text, new Callback(ListenToCard));
        }
        PlayTalkAnimation();
    }

    public void StopSpeaking()
    {
        if (animationController)
        {
            animationController.StopSpeaking();
        }
    }

    public void ListenToCard()
    {
        if (animationController)
        {
            animationController.StopSpeaking();
        }
        PlayListenAnimation();
    }
}
