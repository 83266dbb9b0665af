/*
 * Slides an achievement panel down into its resting position and back, and plays an entrance
 * animation on its icon and text when it is shown. Awake stores the panel's resting position and
 * the original scales of the headline, description and icon. It sets the start position to the
 * same spot but with y at 100. Show fills in the texts and sprite and then runs ToggleTween
 * forward, while Hide runs the same tween reversed. Only the forward direction calls SymbolTween,
 * which fades and grows the icon and stretches the labels from a flat height to their stored
 * scale.
 */
using UnityEngine;
using System;

public class AchievementsPanelController : MonoBehaviour
{
    private UIPanel panel;
    public UILabel headline;
    public UILabel description;
    public UISprite symbol;

    /// <summary>
    /// Resting local position captured in Awake; the slide ends here when the panel is shown.
    /// </summary>
    private Vector3 targetPosition;
    private Vector3 startPosition;
    private Vector3 symbolScale;
    private Vector3 headlineScale;
    private Vector3 descriptionScale;

    private void Awake ()
    {
        panel = GetComponent<UIPanel>();

        headlineScale = headline.transform.localScale;
        descriptionScale = description.transform.localScale;

        targetPosition = transform.localPosition;
        startPosition = targetPosition;
        // Only y changes, so the panel slides vertically from local y 100 to its resting y while x
        // and z stay the same.
        startPosition.y = 100f;

        symbolScale = symbol.transform.localScale;
    }

    public void Show(string header, string description, string imageName)
    {
        headline.text = header;
        this.description.text = description;
        symbol.spriteName = imageName;

        ToggleTween(false);
    }

    public void Hide()
    {
        ToggleTween(true);
    }

    private void ToggleTween(bool reversed)
    {
        // The panel is enabled before the tween so it stays visible while sliding in either
        // direction; onComplete sets its final state.
        panel.enabled = true;

        if (!reversed)
        {
            SymbolTween(0.1f);
        }

        // With reversed true, the same 0.2 s interpolation runs backwards and moves the panel from
        // targetPosition to startPosition.
        Tweening.Tween(this, 0.2f, Tweening.Type.BackEaseOut,
                       delegate(TweenState t)
                           {
                               transform.localPosition = t.FromTo(startPosition, targetPosition);
                           }, new TweenConfig { reversed = reversed, onComplete = delegate
                                                                                      {
                                                                                          // After a show (reversed false) the panel stays
                                                                                          // enabled; after a hide it is switched off.
                                                                                          GetComponent<UIPanel>().enabled = !reversed;
                                                                                      } });
    }

    /// <summary>
    /// The icon fade lasts 0.1 s and the scale and rotation tween lasts 0.5 s, and both wait the
    /// same delay, which ToggleTween passes as 0.1 s.
    /// </summary>
    private void SymbolTween(float delay)
    {
        Tweening.Tween(this, 0.1f, Tweening.Type.ExpoEaseInOut,
                       delegate(TweenState t)
                       {
                           symbol.alpha = t.FromTo(0, 1);
                       }, new TweenConfig { delay = delay });

        Vector3 startScale = symbolScale;
        startScale *= 0.6f;

        Vector3 headlineFrom = headlineScale;
        // Both labels start squashed to a y scale of 0.001 and stretch back to their stored scale
        // as they fade in.
        headlineFrom.y = 0.001f;
        Vector3 descriptionFrom = descriptionScale;
        descriptionFrom.y = 0.001f;

        Tweening.Tween(this, 0.5f, Tweening.Type.BackEaseOut,
                       delegate(TweenState t)
                       {
                           headline.transform.localScale = t.FromTo(headlineFrom, headlineScale);
                           headline.alpha = t.FromTo(0, 1);

                           description.transform.localScale = t.FromTo(descriptionFrom, descriptionScale);
                           description.alpha = t.FromTo(0, 1);

                           // The icon grows from 60% of its stored scale while spinning from -180
                           // degrees to upright.
                           symbol.transform.localScale = t.FromTo(startScale, symbolScale);
                           symbol.transform.rotation = Quaternion.Euler(0, 0, t.FromTo(-180f, 0));
                       }, new TweenConfig { delay = delay });
    }

    void Start ()
    {

    }

    void Update ()
    {

    }
}
